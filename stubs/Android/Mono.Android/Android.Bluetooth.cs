// Stand-in for Xamarin's Mono.Android: Android.Bluetooth; a bonded device's socket writes to <data>/bluetooth/<name>.bin.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;

namespace Android.Bluetooth
{
    public enum Bond
    {
        None = 10,
        Bonding = 11,
        Bonded = 12
    }

    public class BluetoothAdapter : Java.Lang.Object
    {
        BluetoothAdapter(IEnumerable<string> names)
        {
            BondedDevices = names.Select(name => new BluetoothDevice(name)).ToList();
        }

        /// <summary>Bonded devices: env ANDROID_HOST_BLUETOOTH (comma-separated names), default "Printer".</summary>
        public static BluetoothAdapter DefaultAdapter =>
            new BluetoothAdapter((System.Environment.GetEnvironmentVariable("ANDROID_HOST_BLUETOOTH") ?? "Printer")
                .Split(',').Select(n => n.Trim()).Where(n => n.Length > 0));

        public ICollection<BluetoothDevice> BondedDevices { get; }

        public bool StartDiscovery() => true;
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Bond BondState => Bond.Bonded;

        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        internal BluetoothSocket(BluetoothDevice device)
        {
            RemoteDevice = device;
        }

        public BluetoothDevice RemoteDevice { get; }

        public Stream OutputStream { get; private set; }

        public void Connect()
        {
            var path = Path.Combine(Device.DataPath("bluetooth"), RemoteDevice.Name + ".bin");
            OutputStream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
        }

        public void Close()
        {
            OutputStream?.Dispose();
            OutputStream = null;
        }

        protected override void Dispose(bool disposing) => Close();
    }
}
