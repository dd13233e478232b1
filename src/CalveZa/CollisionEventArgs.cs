using System;

namespace CalveZa
{
    /// <summary>
    /// Zwei Geräte haben auf dieselbe Adresse geantwortet.
    /// </summary>
    public class CollisionEventArgs : EventArgs
    {
        private int deviceAddr;

        public CollisionEventArgs(int deviceAddr)
        {
            this.deviceAddr = deviceAddr;
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }
    }
}
