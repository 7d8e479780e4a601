// Stand-in for the 32feet.NET Bluetooth library (InTheHand.Net.Sockets; not served): only the
// members Galtezo calls to watch Bluetooth headsets come and go. There is no Bluetooth radio
// here, so discovery finds no device.
namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        public string DeviceName { get; }
        public bool Connected { get; }

        internal BluetoothDeviceInfo(string deviceName, bool connected)
        {
            DeviceName = deviceName;
            Connected = connected;
        }
    }

    public class BluetoothClient
    {
        public BluetoothDeviceInfo[] DiscoverDevices() => new BluetoothDeviceInfo[0];
    }
}
