/*
 * Keeps what a device reports about itself: the class word with its hardware variant, and three
 * firmware version parts. Both command types are null, so CreateCommand returns null and the value
 * is never sent. IgnoreReadBackStatus is set, so it counts nowhere in the readback progress. The
 * constructor writes the fields directly, so a new instance is not marked Changed. Load replaces
 * all four values from another DeviceInfo before raising NewData.
 */
using System;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Class and firmware version of a device, from its reply to the device info (DecodedDeviceInfo).
    /// Only a reply, never sent.
    /// </summary>
    public class DeviceInfo : DataType
    {
        public DeviceInfo(int deviceAddr, ushort deviceClassWithHw, int versionH, int versionL, int versionM)
            : base(null, null, deviceAddr, 0, 0, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.deviceClassWithHw = deviceClassWithHw;
            this.versionH = versionH;
            this.versionL = versionL;
            this.versionM = versionM;
        }

        private ushort deviceClassWithHw;
        public ushort DeviceClassWithHw
        {
            get { return deviceClassWithHw; }
        }

        /// <summary>
        /// The class without the hardware variant (the low 4 bits cleared): 0x0A13 gives 0x0A10.
        /// </summary>
        public int DeviceClass
        {
            get { return deviceClassWithHw & 0xFFF0; }
        }

        private int versionH;
        public int VersionH
        {
            get { return versionH; }
        }

        private int versionL;
        public int VersionL
        {
            get { return versionL; }
        }

        private int versionM;
        public int VersionM
        {
            get { return versionM; }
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
        /// Data of another type is ignored without an event. The four fields are copied under the
        /// lock, and NewData is raised only after the lock is released, so handlers do not run
        /// while holding it.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            DeviceInfo info = data as DeviceInfo;
            if (info == null) return;

            lock (lockObject)
            {
                this.deviceClassWithHw = info.DeviceClassWithHw;
                this.versionH = info.VersionH;
                this.versionL = info.VersionL;
                this.versionM = info.VersionM;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "device info";
        }
    }
}
