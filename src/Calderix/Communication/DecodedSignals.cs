using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadSignals into a Signals: one level (dB, signed word, big endian)
    /// per channel, outputs first. An odd payload length leaves dataValid unset.
    /// </summary>
    public class DecodedSignals : DecodedDataPackge
    {
        public DecodedSignals(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length % 2 == 0)
            {
                int[] signals = new int[data.Length / 2];
                for (int i = 0; i < signals.Length; i++)
                {
                    signals[i] = Payload.GetWord(data, 2 * i);
                }
                dataType = new Signals(pkg.DeviceAddr, signals);
                dataValid = true;
            }
        }
    }
}
