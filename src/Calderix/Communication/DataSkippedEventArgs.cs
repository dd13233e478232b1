using System;

namespace Calderix.Communication
{
    /// <summary>
    /// Ein Paket wurde nicht gesendet, weil ein neueres Paket gleichen Befehls an das gleiche Ziel
    /// es im Send Pool überschrieben hat (DataFlowFlags.ALLOW_TO_OVERWRITE).
    /// </summary>
    public class DataSkippedEventArgs : EventArgs
    {
        private DataPackage package;

        public DataSkippedEventArgs(DataPackage package)
        {
            this.package = package;
        }

        public DataPackage Package
        {
            get { return package; }
        }

        public int SendId
        {
            get { return package.SendId; }
        }
    }
}
