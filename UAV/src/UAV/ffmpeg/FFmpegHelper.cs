/*
 * Extension that turns a negative FFmpeg return code into an ApplicationException carrying the
 * text from av_strerror; zero or positive codes are returned unchanged, so calls can be wrapped
 * inline.
 */
using System;
using FFmpeg.AutoGen;

namespace UAV.ffmpeg
{
    static partial class FFmpegHelper
    {
        public static int ThrowExceptionIfError(this int error)
        {
            if (error < 0) throw new ApplicationException(av_strerror(error));
            return error;
        }
    }
}
