using System;

using Calderix.Communication;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The network state of a device (ComDeviceStatus) as a DataType, so status displays can be
    /// connected to it like to any value (ComDeviceStatus.DataTypeEmulation). It reads its values
    /// from the status and is never sent.
    /// </summary>
    public class DeviceStatusDataType : DataType
    {
        private ComDeviceStatus status;

        public DeviceStatusDataType(ComDeviceStatus status)
            : base(null, null, status.DeviceAddr, 0, 0, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.status = status;
        }

        public ComDeviceStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Readback progress of the device's values in percent.
        /// </summary>
        public int ReadbackStatus
        {
            get { return status.ReadbackStatus; }
        }

        /// <summary>
        /// The readback progress as text, e.g. "75 %".
        /// </summary>
        public string ReadbackStatusString
        {
            get { return String.Format("{0} %", status.ReadbackStatus); }
        }

        /// <summary>
        /// Firmware version H, L, M.
        /// </summary>
        public int[] Version
        {
            get { return status.Version; }
        }

        /// <summary>
        /// Called by the status on every change; raises NewData.
        /// </summary>
        public void Update()
        {
            this.emitNewData();
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        /// <summary>
        /// Nothing is loaded: the values live in the status.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
        }

        public override string GetDescription()
        {
            return "device status";
        }
    }
}
