using System;

using Calderix.Communication;

namespace CalveZa
{
    /// <summary>
    /// Ein Gerät wurde gefunden (Scan) oder hinzugefügt.
    /// </summary>
    public class NewDeviceEventArgs : EventArgs
    {
        private ComDeviceStatus deviceStatus;

        public NewDeviceEventArgs(ComDeviceStatus status)
        {
            this.deviceStatus = status;
        }

        public ComDeviceStatus DeviceStatus
        {
            get { return deviceStatus; }
        }
    }
}
