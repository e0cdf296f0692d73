// Stands in for the video converter engine's GPU probe (its CUDA / ATI availability query on the graphics
// device and driver): answers from this machine's PCI display devices (/sys/bus/pci/devices, NVIDIA 0x10de,
// AMD 0x1002), whether a kernel driver is bound to them, and for AMD the media runtime and codec libraries.
using System;
using System.IO;
using System.Linq;
using AlnoZa.Utils;

namespace AlnoZa.VideoFileToIPOD_EXTERN
{
    public static class GpuProbe
    {
        private const string PciDevices = "/sys/bus/pci/devices";
        private static readonly string[] LibraryFolders = { "/usr/lib", "/usr/lib64", "/usr/lib/x86_64-linux-gnu", "/opt/amdgpu-pro/lib64" };

        public static SystemHelper.ETranscoderAvailability GetAvailability(EGpuTranscoder transcoder)
        {
            if (transcoder == EGpuTranscoder.kGpu_None)
                return SystemHelper.ETranscoderAvailability.kUnsupported;
            if (!Directory.Exists(PciDevices))
                return SystemHelper.ETranscoderAvailability.kUnknown;

            string vendor = transcoder == EGpuTranscoder.kGpu_CUDA ? "0x10de" : "0x1002";
            // PCI class 0x03xxxx: display controllers.
            string[] gpus = Directory.GetDirectories(PciDevices)
                .Where(device => Read(device, "vendor") == vendor && Read(device, "class").StartsWith("0x03"))
                .ToArray();
            if (gpus.Length == 0)
                return SystemHelper.ETranscoderAvailability.kNoGPUsFound;
            if (!gpus.Any(device => Directory.Exists(Path.Combine(device, "driver"))))
                return SystemHelper.ETranscoderAvailability.kNoDriverFound;
            if (transcoder == EGpuTranscoder.kGpu_CUDA)
                return SystemHelper.ETranscoderAvailability.kReady;
            if (!HasLibrary("libamfrt64.so"))
                return SystemHelper.ETranscoderAvailability.kNoAmdCodecs;
            return HasLibrary("libavcodec.so") ? SystemHelper.ETranscoderAvailability.kReady : SystemHelper.ETranscoderAvailability.kNoKLite;
        }

        private static string Read(string device, string file)
        {
            string path = Path.Combine(device, file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }

        private static bool HasLibrary(string name)
        {
            return LibraryFolders.Any(folder => Directory.Exists(folder) && Directory.GetFiles(folder, name + "*").Length > 0);
        }
    }
}
