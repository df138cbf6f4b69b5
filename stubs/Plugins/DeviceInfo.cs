// Stand-in for Plugin.DeviceInfo: describes the machine the app runs on (its name as id and
// model, the operating system's version).
using System;
using System.Runtime.InteropServices;

namespace Plugin.DeviceInfo
{
    public interface IDeviceInfo
    {
        string Id { get; }

        string Model { get; }

        string Version { get; }
    }

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new HostDeviceInfo();
    }

    internal class HostDeviceInfo : IDeviceInfo
    {
        public string Id
        {
            get { return Environment.MachineName; }
        }

        public string Model
        {
            get { return Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ")"; }
        }

        public string Version
        {
            get { return Environment.OSVersion.Version.ToString(); }
        }
    }
}
