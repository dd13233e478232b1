
namespace CalveZa { 
    /// <summary>
    /// Raised when a device's ID is changed.
    /// </summary>
    public delegate void DeviceChangeIdEventHandler(object sender, DeviceChangeIdEventArgs e);
}

namespace CalveZa {
    /// <summary>
    /// Carries the current address of the device and the address it is to get.
    /// </summary>
    public class DeviceChangeIdEventArgs : System.EventArgs
    {
        private int deviceAddr;
        private int newDeviceAddr;

        public DeviceChangeIdEventArgs(int currentDeviceAddr, int newDeviceAddr)
        {
            this.deviceAddr = currentDeviceAddr;
            this.newDeviceAddr = newDeviceAddr;
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }

        public int NewDeviceAddr
        {
            get { return newDeviceAddr; }
        }
    }
}
