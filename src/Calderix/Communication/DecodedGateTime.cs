using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetGateTime, the payload of SetGateTime, into a GateTime. Only a
    /// payload of exactly 2 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedGateTime : DecodedDataPackge
    {
        public DecodedGateTime(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new GateTime(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetUWord(data, 0), ChannelType.None);
                dataValid = true;
            }
        }
    }
}
