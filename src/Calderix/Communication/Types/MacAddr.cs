/*
 * Keeps a device's 6-byte MAC address as a read-only value that changes only through Load, which
 * copies the reply's bytes and raises NewData; ToString renders it as colon-separated hex.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The MAC address of an IP device (6 bytes). Read only; readback status is ignored.
    /// </summary>
    public class MacAddr : DataType
    {
        public MacAddr(int deviceAddr)
            : this(deviceAddr, new byte[6])
        {
        }

        public MacAddr(int deviceAddr, byte[] address)
            : base(typeof(ReadMacAddr), typeof(ReadMacAddr), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            // Stored as given, without copying.
            this.address = address;
        }

        private byte[] address;
        public byte[] Address
        {
            get { return address; }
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
            MacAddr macAddr = data as MacAddr;
            if (macAddr == null) return;

            lock (lockObject)
            {
                // Cloned so this instance owns its bytes apart from the reply's array.
                this.address = (byte[])macAddr.Address.Clone();
            }
            this.emitNewData();
        }

        /// <summary>
        /// e.g. "00:1A:2B:3C:4D:5E".
        /// </summary>
        public override string ToString()
        {
            // X2 gives two uppercase hex digits per byte, zero-padded: byte 10 becomes 0A, so the
            // default prints 00:00:00:00:00:00.
            return String.Join(":", Array.ConvertAll(address, b => b.ToString("X2")));
        }

        public override string GetDescription()
        {
            return "MAC address";
        }
    }
}
