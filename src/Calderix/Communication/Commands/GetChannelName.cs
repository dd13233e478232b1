using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetChannelName : DataPackage
    {
        /// <summary>
        /// Fordert den Namen eines Kanals an (GetOutputChannelName); die Antwort entschlüsselt DecodedChannelName.
        /// </summary>
        /// <param name="channelName">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetChannelName(ChannelName channelName, int retry, int send_id)
            : base(channelName.DeviceAddr, CommandId.GetOutputChannelName, retry, send_id)
        {
            decoder = typeof(DecodedChannelName);
            addr_msb = (byte)channelName.DspAddrMsb;
            addr_lsb = (byte)channelName.DspAddrLsb;
        }
    }
}
