/*
 * Turns a 20-byte reply into an OutputChannelName: bytes 2 to 17 are read as a 16-character name,
 * the channel comes from ADR_MSB, and dataValid is set only when that length matches.
 */
using System.Text;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    public class DecodedOutputChannelName : DecodedDataPackge
    {
        public DecodedOutputChannelName(ReceivedDataPackage pkg) : base(pkg)
        {
            // With any other length no name is built and dataValid stays unset, so ToString
            // reports no valid data.
            if (pkg.Data.Length == 20)
            {
                StringBuilder nameBuilder = new StringBuilder();
                // The class admits letters, digits, period, comma, space and also the literal pipe
                // character; each other byte becomes a space, so the name keeps 16 characters.
                System.Text.RegularExpressions.Regex RegEx = 
                    new System.Text.RegularExpressions.Regex(@"[A-Z|a-z|0-9|.|,| ]");
                // Offsets 2 to 17 are the same 16-byte field that SetOutputChannelName fills from
                // index 2.
                for (int i = 2; i < 18; i++)
                {
                    if (RegEx.IsMatch(new string((char)pkg.Data[i],1)) || pkg.Data[i] == '-')
                    {
                        nameBuilder.Append((char)pkg.Data[i]);
                    }
                    else
                    {
                        nameBuilder.Append(' ');
                    }
                }
                int channel = pkg.ADR_MSB;
                dataType = new OutputChannelName(pkg.DeviceAddr, channel, nameBuilder.ToString());
                dataValid = true;
            }
        }

        public OutputChannelName ChannelName
        {
            get
            {
                return (OutputChannelName)dataType;
            }
        }

        public override string ToString()
        {
            if (dataValid)
            {
                return "name: " + ChannelName.Name;
            }
            return "No valid data";
        }
    }
}
