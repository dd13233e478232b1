using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Setzt einen Xover Filter: MSB Kanal, LSB Index, Daten Frequenz (word, big endian),
    /// Filtertyp (1 Hochpass, 2 Tiefpass) und Flags (Bit 0: an).
    /// </summary>
    public class SetXover : DataPackage
    {
        /// <summary>
        /// Setzt einen Xover Filter.
        /// </summary>
        /// <param name="dev_id">Ziel Gerät</param>
        /// <param name="channel">Kanal für Block Selection</param>
        /// <param name="index">Index für Block Selection</param>
        /// <param name="frequency">Frequenz in Hz</param>
        /// <param name="lhtype">Filtertyp: 1 Hochpass, 2 Tiefpass</param>
        /// <param name="flags">Bit 0: Filter an</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetXover(int dev_id, int channel, int index, int frequency, int lhtype, int flags, int retry, int send_id)
            : base(dev_id, CommandId.SetXover, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)channel;
            addr_lsb = (byte)index;
            data = new byte[4];
            Payload.PutWord(data, 0, frequency);
            data[2] = (byte)lhtype;
            data[3] = (byte)flags;
        }

        /// <summary>
        /// Setzt einen Xover Filter.
        /// </summary>
        public SetXover(int dev_id, int channel, int index, int frequency, int lhtype, int flags, int retry)
            : this(dev_id, channel, index, frequency, lhtype, flags, retry, 0)
        {
        }

        /// <summary>
        /// Setzt einen Xover Filter an der DSP Adresse des DataTypes.
        /// </summary>
        /// <param name="xover">Xover definitions DataType</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetXover(Xover xover, int retry, int send_id)
            : this(xover.DeviceAddr, xover.DspAddrMsb, xover.DspAddrLsb, xover.Frequency, xover.TypeInt, xover.Flags, retry, send_id)
        {
        }
    }
}
