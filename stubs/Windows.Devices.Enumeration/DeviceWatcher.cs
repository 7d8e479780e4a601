// Stand-in for the WinRT device enumeration API (Windows.Devices.Enumeration and the
// Windows.Foundation event delegate; the Windows SDK contracts are not served): only the members
// Galtezo's USBDeviceMonitor calls. It holds no devices, so a started watcher enumerates nothing,
// reports the enumeration completed, and sees no device come or go.
using System;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Devices.Enumeration
{
    using Windows.Foundation;

    public enum DeviceClass { AudioRender }

    public enum DeviceWatcherStatus { Created, Started, EnumerationCompleted, Stopped }

    public class DeviceInformationUpdate
    {
        public string Id { get; }

        internal DeviceInformationUpdate(string id)
        {
            Id = id;
        }
    }

    public class DeviceInformation
    {
        public string Id { get; }
        public string Name { get; }

        internal DeviceInformation(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public void Update(DeviceInformationUpdate update) { }

        public static DeviceWatcher CreateWatcher(DeviceClass deviceClass) => new DeviceWatcher();
    }

    public class DeviceWatcher
    {
        public DeviceWatcherStatus Status { get; private set; } = DeviceWatcherStatus.Created;

#pragma warning disable CS0067 // raised when a device comes, changes or goes; the stand-in holds none
        public event TypedEventHandler<DeviceWatcher, DeviceInformation> Added;
        public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Updated;
        public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Removed;
#pragma warning restore CS0067
        public event TypedEventHandler<DeviceWatcher, object> EnumerationCompleted;
        public event TypedEventHandler<DeviceWatcher, object> Stopped;

        internal DeviceWatcher() { }

        public void Start()
        {
            if (Status == DeviceWatcherStatus.Started || Status == DeviceWatcherStatus.EnumerationCompleted)
            {
                throw new InvalidOperationException("The watcher is already started.");
            }
            Status = DeviceWatcherStatus.Started;
            Status = DeviceWatcherStatus.EnumerationCompleted;
            EnumerationCompleted?.Invoke(this, null);
        }

        public void Stop()
        {
            Status = DeviceWatcherStatus.Stopped;
            Stopped?.Invoke(this, null);
        }
    }
}
