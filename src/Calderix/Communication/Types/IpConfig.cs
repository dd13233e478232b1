/*
 * Holds a device's network settings as one read-only value. Constructed from the device address
 * alone, it starts with DHCP off and three zeroed 4-byte arrays. Replies are merged in through
 * Load, which copies every array under the lock and then raises NewData. No property has a setter,
 * so nothing here marks the value changed, and both command slots name ReadIpConfig.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Network settings of an IP device: DHCP, address, subnet mask and gateway (4 bytes each).
    /// Read only; it is not a preset value, so readback status is ignored.
    /// </summary>
    public class IpConfig : DataType
    {
        public IpConfig(int deviceAddr)
            : this(deviceAddr, false, new byte[4], new byte[4], new byte[4])
        {
        }

        public IpConfig(int deviceAddr, bool dhcp, byte[] ipAddress, byte[] subnetMask, byte[] gateway)
            : base(typeof(ReadIpConfig), typeof(ReadIpConfig), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.dhcp = dhcp;
            // The caller's arrays are kept as given, not copied, and the getters hand out these
            // same arrays.
            this.ipAddress = ipAddress;
            this.subnetMask = subnetMask;
            this.gateway = gateway;
        }

        private bool dhcp;
        public bool Dhcp
        {
            get { return dhcp; }
        }

        private byte[] ipAddress;
        public byte[] IpAddress
        {
            get { return ipAddress; }
        }

        private byte[] subnetMask;
        public byte[] SubnetMask
        {
            get { return subnetMask; }
        }

        private byte[] gateway;
        public byte[] Gateway
        {
            get { return gateway; }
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
            IpConfig ipConfig = data as IpConfig;
            if (ipConfig == null) return;

            lock (lockObject)
            {
                this.dhcp = ipConfig.Dhcp;
                // Clone gives this instance its own arrays, so later changes to the reply's arrays
                // do not show here.
                this.ipAddress = (byte[])ipConfig.IpAddress.Clone();
                this.subnetMask = (byte[])ipConfig.SubnetMask.Clone();
                this.gateway = (byte[])ipConfig.Gateway.Clone();
            }
            // Raised after the lock is released, so handlers run without holding lockObject.
            this.emitNewData();
        }

        private static string addressString(byte[] address)
        {
            // Each byte becomes its decimal text, joined with dots, so a default zero array gives
            // 0.0.0.0.
            return String.Join(".", Array.ConvertAll(address, b => b.ToString()));
        }

        /// <summary>
        /// e.g. "DHCP 10.0.0.5 / 255.255.255.0 / 10.0.0.1".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}{1} / {2} / {3}", dhcp ? "DHCP " : "", addressString(ipAddress), addressString(subnetMask), addressString(gateway));
        }

        public override string GetDescription()
        {
            return "IP configuration";
        }
    }
}
