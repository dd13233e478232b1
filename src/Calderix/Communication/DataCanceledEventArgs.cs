/*
 * Carries a package that was dropped after all its send attempts went unanswered; DeviceAddr and
 * SendId are read from that package.
 */
using System;

namespace Calderix.Communication
{
    /// <summary>
    /// Ein Paket wurde nach allen Sendversuchen ohne Antwort verworfen.
    /// </summary>
    public class DataCanceledEventArgs : EventArgs
    {
        private DataPackage package;

        public DataCanceledEventArgs(DataPackage package)
        {
            this.package = package;
        }

        public DataPackage Package
        {
            get { return package; }
        }

        public int DeviceAddr
        {
            get { return package.DeviceAddr; }
        }

        /// <summary>
        /// Read from the package on each call, so a later SetNewSendId on it shows here.
        /// </summary>
        public int SendId
        {
            get { return package.SendId; }
        }
    }
}
