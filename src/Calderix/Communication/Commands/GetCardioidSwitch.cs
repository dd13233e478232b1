using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetCardioidSwitch : DataPackage
    {
        /// <summary>
        /// Fordert Cardioid Schalter an (GetCardioidSwitch); die Antwort entschlüsselt DecodedCardioidSwitch.
        /// </summary>
        /// <param name="cardioidSwitch">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetCardioidSwitch(CardioidSwitch cardioidSwitch, int retry, int send_id)
            : base(cardioidSwitch.DeviceAddr, CommandId.GetCardioidSwitch, retry, send_id)
        {
            decoder = typeof(DecodedCardioidSwitch);
            addr_msb = (byte)cardioidSwitch.DspAddrMsb;
            addr_lsb = (byte)cardioidSwitch.DspAddrLsb;
        }
    }
}
