
namespace CalveZa {
    /// <summary>
    /// The plural counterpart of DeviceActionEventHandler, carrying an action for several devices
    /// at once.
    /// </summary>
    public delegate void DevicesActionEventHandler(object sender, DevicesActionEventArgs e);
}

namespace CalveZa {
    /// <summary>
    /// Carries the addresses of all devices the action is meant for.
    /// </summary>
    public class DevicesActionEventArgs : System.EventArgs
    {
        private System.Collections.Generic.List<int> deviceAddrList;

        public DevicesActionEventArgs(System.Collections.Generic.List<int> deviceAddrs)
        {
            this.deviceAddrList = deviceAddrs;
        }

        public System.Collections.Generic.List<int> DeviceAddrList
        {
            get { return deviceAddrList; }
        }
    }
}
