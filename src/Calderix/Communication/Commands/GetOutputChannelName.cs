using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetOutputChannelName : DataPackage
    {
        /// <summary>
        /// Fordert den Outputnamen an.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Ziel Channel</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetOutputChannelName(int deviceAddr, int channel, int retry, int send_id) :
            base(deviceAddr, CommandId.GetOutputChannelName, retry, send_id)
        {
            // Replies are parsed by DecodedOutputChannelName. That class reads the channel back
            // from the address MSB, so both sides must keep this layout.
            decoder = typeof(DecodedOutputChannelName);
            addr_msb = (byte)channel;
            // The LSB is always 0x01, the same value SetOutputChannelName uses for this name
            // field.
            addr_lsb = 0x01;
        }

        /// <summary>
        /// Fordert den Outputnamen an.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Ziel Channel</param>
        /// <param name="retry">Sendversuche</param>
        public GetOutputChannelName(int deviceAddr, int channel, int retry)
            : this(deviceAddr, channel, retry, 0)
        {

        }

        /// <summary>
        /// Fordert den Outputnamen an.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Ziel Channel</param>
        public GetOutputChannelName(int deviceAddr, int channel)
            : this(deviceAddr, channel, 2, 0)
        {

        }

        /// <summary>
        /// Fordert den Outputnamen an.
        /// </summary>
        /// <param name="name">Name definitions DataType</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetOutputChannelName(OutputChannelName name, int retry, int send_id) :
            this(name.DeviceAddr, name.Channel, retry, send_id)
        {

        }
    }
}
