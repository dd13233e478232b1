/*
 * Holds the device name as a value at the fixed address 1/1 with channel and function index 0,
 * sent with SetDeviceAlias and read with GetDeviceAlias. Setting Name shortens it with CutName,
 * marks it Changed and raises NewData after the lock is released. Load copies another alias's name
 * without marking it changed.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The name a user gives a device, stored in the device (at most 16 characters).
    /// </summary>
    public class DeviceAlias : DataType
    {
        public const int MaxLength = 16;

        /// <summary>
        /// The name goes through the Name setter, so a new alias starts out marked Changed.
        /// </summary>
        public DeviceAlias(int deviceAddr, string name)
            : base(typeof(SetDeviceAlias), typeof(GetDeviceAlias), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.Name = name;
        }

        private string name;
        public string Name
        {
            get { return name; }
            // Longer names are cut to 16 characters and trailing whitespace is removed.
            set
            {
                lock (lockObject)
                {
                    // Example: "Front fill left  A" is cut to its first 16 characters, "Front fill
                    // left ", and the trailing space is then removed.
                    name = CutName(value, MaxLength);
                    this.Changed = true;
                }
                this.emitNewData();
            }
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            DeviceAlias deviceAlias = data as DeviceAlias;
            if (deviceAlias == null) return;

            lock (lockObject)
            {
                this.name = deviceAlias.Name;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string GetDescription()
        {
            return "device alias";
        }
    }
}
