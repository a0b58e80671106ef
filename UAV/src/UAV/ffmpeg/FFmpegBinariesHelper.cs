/*
 * On Windows, points FFmpeg.AutoGen at its native libraries. It searches for a UAVLibs folder,
 * starting in the current working directory and moving up through each parent directory. The first
 * match found becomes ffmpeg.RootPath. If no folder matches, nothing is set, and any other
 * platform throws NotSupportedException.
 */
using System;
using System.IO;
using FFmpeg.AutoGen;

namespace UAV.ffmpeg
{
    public class FFmpegBinariesHelper
    {
        internal static void RegisterFFmpegBinaries()
        {
            
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                
                var current = Environment.CurrentDirectory;
                // Path.Combine with a single argument returns it unchanged, so the probe is the
                // relative name "UAVLibs".
                var probe = Path.Combine("UAVLibs");
                while (current != null)
                {
                    var ffmpegBinaryPath = Path.Combine(current, probe);
                    if (Directory.Exists(ffmpegBinaryPath))
                    {
                        Console.WriteLine($"FFmpeg binaries found in: {ffmpegBinaryPath}");
                        FFmpeg.AutoGen.ffmpeg.RootPath = ffmpegBinaryPath;
                        return;
                    }

                    // GetParent returns null at the root, which ends the loop; from a bin folder
                    // the search checks bin\UAVLibs, then its parent's UAVLibs, and so on upward.
                    current = Directory.GetParent(current)?.FullName;
                }
            }
            else
                throw new NotSupportedException();
        }
    }
}
