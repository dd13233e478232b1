using System.Text;

using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Antwort auf die Geräteinfo (CommandId.DeviceInfo, 32). Das Payload ist aufgebaut wie der
    /// Kopf eines Firmwarepakets (FwpakFile): Byte 0-1 Geräteklasse mit Hardware Variante (big
    /// endian), Byte 2-4 Firmware Version H.L.M, Byte 8-23 Gerätename (mit 0 aufgefüllt; darf
    /// fehlen). DataType ist ein DeviceInfo.
    /// </summary>
    public class DecodedDeviceInfo : DecodedDataPackge
    {
        private const int MinLength = 5;
        private const int NamePos = 8;
        private const int NameLength = 16;

        private ushort deviceClassWithHw;
        private int versionH;
        private int versionL;
        private int versionM;
        private string name = "";

        public DecodedDeviceInfo(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length >= MinLength)
            {
                deviceClassWithHw = Payload.GetUWord(data, 0);
                versionH = data[2];
                versionL = data[3];
                versionM = data[4];

                StringBuilder nameBuilder = new StringBuilder();
                for (int i = NamePos; i < NamePos + NameLength && i < data.Length; i++)
                {
                    if (data[i] != 0)
                    {
                        nameBuilder.Append((char)data[i]);
                    }
                }
                name = nameBuilder.ToString().Trim();

                dataType = new DeviceInfo(pkg.DeviceAddr, deviceClassWithHw, versionH, versionL, versionM);
                dataValid = true;
            }
        }

        public DeviceInfo Info
        {
            get { return (DeviceInfo)dataType; }
        }

        public int DeviceAddr
        {
            get { return receivedDataPackage.DeviceAddr; }
        }

        public ushort DeviceClassWithHw
        {
            get { return deviceClassWithHw; }
        }

        /// <summary>
        /// Geräteklasse ohne Hardware Variante (die unteren 4 Bit gelöscht), z.B. 0x0A13 ergibt
        /// 0x0A10.
        /// </summary>
        public int DeviceClass
        {
            get { return deviceClassWithHw & 0xFFF0; }
        }

        public VersionInfo Version
        {
            get { return new VersionInfo(versionH, versionL, versionM); }
        }

        public string Name
        {
            get { return name; }
        }

        public override string ToString()
        {
            if (dataValid)
            {
                return string.Format("device 0x{0:X4} version {1}", deviceClassWithHw, Version);
            }
            return "No valid data";
        }
    }
}
