using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetErrorConfig : DataPackage
    {
        /// <summary>
        /// Fordert die Fehlermeldung eines Lautsprecherfehlers an (GetErrorConfig); die Antwort entschlüsselt DecodedErrorConfig.
        /// </summary>
        /// <param name="errorConfig">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetErrorConfig(ErrorConfig errorConfig, int retry, int send_id)
            : base(errorConfig.DeviceAddr, CommandId.GetErrorConfig, retry, send_id)
        {
            decoder = typeof(DecodedErrorConfig);
            addr_msb = (byte)errorConfig.DspAddrMsb;
            addr_lsb = (byte)errorConfig.DspAddrLsb;
        }
    }
}
