/*
 * Handler signature for events carrying a device's status in NewDeviceEventArgs.
 */
namespace CalveZa
{
    public delegate void NewDeviceEventHandler(object sender, NewDeviceEventArgs e);
}
