/*
 * Wraps a speech synthesizer created once at construction; afterwards speak and cancel calls do
 * nothing when it is missing, and any exception they raise is logged rather than thrown.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using log4net;

namespace UAV.Utilities
{
    /// <summary>
    /// Spoken messages through System.Speech. The synthesizer exists only on Windows; elsewhere
    /// (or when it cannot start) every call is silently ignored. The field is typed object so the
    /// class loads where System.Speech is absent.
    /// </summary>
    public class Speech
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        object synth;

        public Speech()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            try
            {
                synth = CreateSynth();
            }
            catch (Exception ex)
            {
                log.Info("speech unavailable: " + ex.Message);
            }
        }

        public void SpeakAsync(string text)
        {
            // Null or empty text is skipped as well.
            if (synth == null || string.IsNullOrEmpty(text))
                return;
            try
            {
                Speak(text);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void SpeakAsyncCancelAll()
        {
            if (synth == null)
                return;
            try
            {
                CancelAll();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// NoInlining keeps each SpeechSynthesizer reference in its own method, so the runtime
        /// resolves System.Speech only when these methods run and a missing assembly fails inside
        /// the callers' try blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object CreateSynth()
        {
            var s = new SpeechSynthesizer();
            s.SetOutputToDefaultAudioDevice();
            return s;
        }

        /// <summary>
        /// SpeakAsync queues the text and returns at once, so callers are not held up while it
        /// plays.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Speak(string text)
        {
            ((SpeechSynthesizer)synth).SpeakAsync(text);
        }

        /// <summary>
        /// Drops both queued and currently playing asynchronous speech.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CancelAll()
        {
            ((SpeechSynthesizer)synth).SpeakAsyncCancelAll();
        }
    }
}
