using CalteZa;

namespace CalveZa {
    /// <summary>
    /// Raised to request an action on a single device.
    /// </summary>
    public delegate void DeviceActionEventHandler(object sender, DeviceActionEventArgs e);
}
