using System;
using AlnoZa.VideoFileToIPOD_EXTERN;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Questions about this machine that the programs ask.
    /// </summary>
    public static class SystemHelper
    {
        /// <summary>What GPU-accelerated conversion with one transcoder lacks; kReady (0, the default) when nothing.</summary>
        public enum ETranscoderAvailability
        {
            kReady = 0,
            kNoGPUsFound,
            kUnsupported,
            kUnknown,
            kNoDriverFound,
            kNoAmdCodecs,
            kNoKLite,
            kNoKLite32,
        }

        /// <summary>
        /// The GPU probe of the transcoder engine. Unset, it is looked up by name in the engine's assembly
        /// beside the program (here the stand-in in Stubs.dll, which the framework does not reference).
        /// </summary>
        public static Func<EGpuTranscoder, ETranscoderAvailability> Probe;

        public static ETranscoderAvailability GetTranscoderAvailability(EGpuTranscoder transcoder)
        {
            if (Probe == null)
                Probe = (Func<EGpuTranscoder, ETranscoderAvailability>)Delegate.CreateDelegate(typeof(Func<EGpuTranscoder, ETranscoderAvailability>),
                    Type.GetType("AlnoZa.VideoFileToIPOD_EXTERN.GpuProbe, Stubs", true), "GetAvailability");
            return Probe(transcoder);
        }

        /// <summary>The native crash handler has no counterpart here; the handle stays zero.</summary>
        public static void createCrashHandler(ref IntPtr handler)
        {
            handler = IntPtr.Zero;
        }
    }
}
