using CalteZa;

namespace CalveZa { 
    /// <summary>
    /// Raised when a device's ID is changed.
    /// </summary>
    public delegate void DeviceChangeIdEventHandler(object sender, DeviceChangeIdEventArgs e);
}
