using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetChannelName : DataPackage
    {
        /// <summary>
        /// Setzt den Namen eines Kanals (SetOutputChannelName).
        /// </summary>
        /// <param name="channelName">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetChannelName(ChannelName channelName, int retry, int send_id)
            : base(channelName.DeviceAddr, CommandId.SetOutputChannelName, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)channelName.DspAddrMsb;
            addr_lsb = (byte)channelName.DspAddrLsb;
            data = new byte[20];
            // Bytes 0 and 1 stay zero; the name fills bytes 2 to 17, padded with spaces up to byte 19,
            // the layout of SetOutputChannelName.
            Payload.PutText(data, 2, 18, channelName.Name.Length > ChannelName.MaxLength ? channelName.Name.Substring(0, ChannelName.MaxLength) : channelName.Name);
        }
    }
}
