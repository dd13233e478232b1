namespace Calderix.Communication
{
    /// <summary>
    /// Antwort eines Geräts auf ein DataPackage: Absender, Befehl, Adresse (MSB, LSB), Payload und
    /// die SendId des Pakets, auf das sie antwortet.
    /// </summary>
    public class ReceivedDataPackage
    {
        private int deviceAddr;
        private byte command;
        private byte adrMsb;
        private byte adrLsb;
        private byte[] data;
        private int sendId;

        public ReceivedDataPackage(int deviceAddr, byte command, byte adrMsb, byte adrLsb, byte[] data, int sendId)
        {
            this.deviceAddr = deviceAddr;
            this.command = command;
            this.adrMsb = adrMsb;
            this.adrLsb = adrLsb;
            this.data = data ?? new byte[0];
            this.sendId = sendId;
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }

        public byte Command
        {
            get { return command; }
        }

        public byte ADR_MSB
        {
            get { return adrMsb; }
        }

        public byte ADR_LSB
        {
            get { return adrLsb; }
        }

        /// <summary>
        /// Payload der Antwort, nie null.
        /// </summary>
        public byte[] Data
        {
            get { return data; }
        }

        public int SendId
        {
            get { return sendId; }
        }
    }
}
