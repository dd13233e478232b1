namespace Calderix.Communication
{
    /// <summary>
    /// A device in CalderixCom's device table: its status, the node it answers on (null while
    /// unknown) and the state of its send queue and monitoring.
    /// </summary>
    internal class ComDevice
    {
        private ComDeviceStatus status;

        /// <summary>Node the device answered on; packages for it go only there.</summary>
        public ComNode Node;

        /// <summary>Packages of callers that are queued or in flight.</summary>
        public int Pending;

        public bool MonitoringSuspended;

        public bool PingPending;

        /// <summary>Pings in a row without an answer.</summary>
        public int MissedPings;

        public ComDevice(ComDeviceStatus status)
        {
            this.status = status;
        }

        public ComDeviceStatus Status
        {
            get { return status; }
        }
    }
}
