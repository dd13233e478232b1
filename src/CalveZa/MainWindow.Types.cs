/*
 * Declares delegate signatures for marshalling: methods such as removeDeviceSync,
 * focusLineAddDevice and updateDeviceStatus wrap themselves in one of these and re-enter through
 * Invoke or BeginInvoke with the same arguments when called off the UI thread.
 */
namespace CalveZa
{
    public partial class MainWindow
    {
        delegate void FocusLineCombineStacksDelegate(Calderix.GUI.SpeakerCombineEventArgs e);
        delegate void NewDeviceDelegate(Calderix.GUI.CalderixDevice device, bool startSending);
        delegate void GuiUpdateCallback();
        delegate void RemoveDeviceDelegate(int deviceAddr);
        delegate void UpdateAliasDeviceDelegate(Calderix.Communication.Types.DeviceAlias e);
        delegate void UpdateStatusDeviceDelegate(Calderix.Communication.Types.DeviceStatusDataType status);
        delegate void SetStatusTextUpdateCallback(string text);
        delegate void FocusLineLoadingPresetDelegate(int deviceAddr);
        delegate void ShowCollisionInfoDelegate(int deviceAddr);
        delegate void SetFamsaStatusDelegate(string s, string comment, System.Drawing.Color color);
    }
}
