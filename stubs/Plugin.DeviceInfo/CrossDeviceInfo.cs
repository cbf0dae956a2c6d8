// Replacement for the Xam.Plugin.DeviceInfo package, which NuGet here does not serve: reports this machine's values from the runtime.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Unknown,
        Windows,
        Linux,
        macOS
    }

    public interface IDeviceInfo
    {
        string Manufacturer { get; }
        string Model { get; }
        Platform Platform { get; }
        string Version { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation : IDeviceInfo
    {
        public string Manufacturer => Lies("/sys/class/dmi/id/sys_vendor") ?? "Unknown";

        public string Model => Lies("/sys/class/dmi/id/product_name") ?? Environment.MachineName;

        /// <summary>
        /// Reports the operating system this process runs on. It never reports the mobile platform
        /// that the package would report on a device.
        /// </summary>
        public Platform Platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? Platform.Windows
            : RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? Platform.Linux
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? Platform.macOS
            : Platform.Unknown;

        public string Version => Environment.OSVersion.Version.ToString();

        private static string Lies(string pfad)
        {
            try { return File.Exists(pfad) ? File.ReadAllText(pfad).Trim() : null; }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }
    }
}
