using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetOutputChannelName : DataPackage
    {
        /// <summary>
        /// Setzt den Outputnamen.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Ziel Channel</param>
        /// <param name="name">Der neue Name</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetOutputChannelName(int deviceAddr, int channel, string name, int retry, int send_id) :
                base(deviceAddr, CommandId.SetOutputChannelName, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)channel;
            addr_lsb = 0x01;
            // The payload is 20 bytes: bytes 0 and 1 stay zero, and bytes 2 to 19 are prefilled
            // with spaces. Only bytes 2 to 17 can receive name characters, matching what
            // DecodedOutputChannelName reads back.
            data =  new byte[20];
            for (int i = 2; i < data.Length; ++i) 
            {
                data[i] = 0x20; // white space
            }

            // At most 16 characters fit; longer names are cut, so "ABCDEFGHIJKLMNOPQR" is sent as
            // "ABCDEFGHIJKLMNOP".
            if (name.Length > 16)
            {
                name = name.Substring(0, 16);
            }

            // Each char is cast to a byte, keeping only its low 8 bits. Shorter names are padded
            // by the prefilled spaces.
            for (int i = 0; i < name.Length; i++)
            {
                data[i+2] = (byte)name[i];
            }
        }

        /// <summary>
        /// Setzt den Outputnamen.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Ziel Channel</param>
        /// <param name="name">Der neue Name</param>
        /// <param name="retry">Sendversuche</param>
        public SetOutputChannelName(int deviceAddr, int channel, string name, int retry)
            : this(deviceAddr, channel, name, retry, 0)
        {
        }

        /// <summary>
        /// Setzt den Outputnamen.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Ziel Channel</param>
        /// <param name="name">Der neue Name</param>
        public SetOutputChannelName(int deviceAddr, int channel, string name)
            : this(deviceAddr, channel, name, 2, 0)
        {
        }

        /// <summary>
        /// Setzt den Outputnamen.
        /// </summary>
        /// <param name="outputChannelName">Name definitions DataType</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetOutputChannelName(OutputChannelName outputChannelName, int retry, int send_id) :
            this(outputChannelName.DeviceAddr, outputChannelName.Channel, outputChannelName.Name, retry, send_id)
        {

        }
    }
}
