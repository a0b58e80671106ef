/*
 * Returns FFmpeg's message for an error code: av_strerror writes it into a 1024-byte stack buffer,
 * which is read back as a null-terminated ANSI string.
 */
using System;
using System.Runtime.InteropServices;

namespace UAV.ffmpeg
{
    static partial class FFmpegHelper
    {
        /// <summary>
        /// FFmpeg's text for an error code.
        /// </summary>
        public static unsafe string av_strerror(int error)
        {
            var bufferSize = 1024;
            var buffer = stackalloc byte[bufferSize];
            FFmpeg.AutoGen.ffmpeg.av_strerror(error, buffer, (ulong)bufferSize);
            return Marshal.PtrToStringAnsi((IntPtr)buffer);
        }
    }
}
