using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetCardioidSwitch : DataPackage
    {
        /// <summary>
        /// Setzt Cardioid Schalter (SetCardioidSwitch).
        /// </summary>
        /// <param name="cardioidSwitch">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetCardioidSwitch(CardioidSwitch cardioidSwitch, int retry, int send_id)
            : base(cardioidSwitch.DeviceAddr, CommandId.SetCardioidSwitch, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)cardioidSwitch.DspAddrMsb;
            addr_lsb = (byte)cardioidSwitch.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(cardioidSwitch.On);
        }
    }
}
