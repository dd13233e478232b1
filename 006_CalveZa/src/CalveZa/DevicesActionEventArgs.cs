using CalteZa;

namespace CalveZa {
    /// <summary>
    /// The plural counterpart of DeviceActionEventHandler, carrying an action for several devices
    /// at once.
    /// </summary>
    public delegate void DevicesActionEventHandler(object sender, DevicesActionEventArgs e);
}
