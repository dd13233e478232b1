
namespace CalveZa {
    /// <summary>
    /// Raised to request an action on a single device.
    /// </summary>
    public delegate void DeviceActionEventHandler(object sender, DeviceActionEventArgs e);
}

namespace CalveZa {
    /// <summary>
    /// Carries the address of the device the action is meant for.
    /// </summary>
    public class DeviceActionEventArgs : System.EventArgs
    {
        private int deviceAddr;

        public DeviceActionEventArgs(int deviceAddr)
        {
            this.deviceAddr = deviceAddr;
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }
    }
}
