using System;

namespace Calderix.Communication
{
    /// <summary>
    /// Ein Befehl an ein Gerät. Auf dem Bus wird er in der Reihenfolge Gerät, Länge, command,
    /// addr_msb, addr_lsb, data gesendet. Die Antwort wird mit decoder entschlüsselt
    /// (siehe DecodedDataPackge); Standard ist DecodedDataPackge selbst (nur Quittung, kein
    /// DataType).
    /// </summary>
    public class DataPackage
    {
        /// <summary>Standard Timeout einer Antwort in ms</summary>
        public const int DefaultTimeout = 300;

        public byte command;
        public byte addr_msb;
        public byte addr_lsb;
        public byte[] data;

        /// <summary>
        /// Typ der Antwort: eine Unterklasse von DecodedDataPackge mit einem public
        /// (ReceivedDataPackage) Konstruktor.
        /// </summary>
        public Type decoder = typeof(DecodedDataPackge);

        /// <summary>Wartezeit auf die Antwort in ms</summary>
        public int timeout = DefaultTimeout;

        /// <summary>Anzahl an Versuchen einen fehlschlagenden Befehl zu senden</summary>
        public int retry;

        public CalteZaPriority Priority = CalteZaPriority.Normal;

        /// <summary>Wie der Send Pool gleiche Befehle an das gleiche Ziel behandelt</summary>
        public DataFlowFlags Flags = DataFlowFlags.ALLOW_TO_OVERWRITE;

        private int deviceAddr;
        private int sendId;

        /// <summary>
        /// Befehl ohne Adresse; das Payload ist ein Byte 0.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="command">Befehl</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public DataPackage(int deviceAddr, int command, int retry, int send_id)
        {
            this.deviceAddr = deviceAddr;
            this.command = (byte)command;
            this.retry = retry;
            this.sendId = send_id;
            data = new byte[1];
        }

        /// <summary>
        /// Befehl ohne Adresse mit einem Byte Payload.
        /// </summary>
        public DataPackage(int deviceAddr, int command, byte data, int retry, int send_id)
            : this(deviceAddr, command, retry, send_id)
        {
            this.data[0] = data;
        }

        /// <summary>
        /// Befehl an eine Adresse (MSB, LSB) mit einem Byte Payload.
        /// </summary>
        public DataPackage(int deviceAddr, int command, int addr_msb, int addr_lsb, int data, int retry, int send_id)
            : this(deviceAddr, command, (byte)data, retry, send_id)
        {
            this.addr_msb = (byte)addr_msb;
            this.addr_lsb = (byte)addr_lsb;
        }

        /// <summary>
        /// Befehl an eine Adresse (MSB, LSB) mit einem Byte Payload und Flags für den Send Pool.
        /// </summary>
        public DataPackage(int deviceAddr, int command, int addr_msb, int addr_lsb, byte data, int retry, int send_id, DataFlowFlags flags)
            : this(deviceAddr, command, addr_msb, addr_lsb, data, retry, send_id)
        {
            Flags = flags;
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }

        public int SendId
        {
            get { return sendId; }
        }

        public byte Command
        {
            get { return command; }
        }

        public byte Addr_msb
        {
            get { return addr_msb; }
        }

        public byte Addr_lsb
        {
            get { return addr_lsb; }
        }

        public byte[] Data
        {
            get { return data; }
        }

        /// <summary>
        /// Gibt dem Paket eine neue SendId, z.B. bevor es ein zweites Mal gesendet wird.
        /// </summary>
        public void SetNewSendId(int id)
        {
            sendId = id;
        }
    }
}
