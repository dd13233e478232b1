/*
 * Builds a device info request for one device address, sent at high priority with merging allowed,
 * replies decoded as DecodedDeviceInfo, and a timeout of 60.
 */
namespace Calderix.Communication.Commands
{
    public class HighPriorityScan : DataPackage
    {
        public HighPriorityScan(int deviceAddr)
            : base(deviceAddr, 
                CommandId.DeviceInfo, 
                0, 
                0,
                (byte)0x01, 
                0, 
                1,
                DataFlowFlags.ALLOW_TO_MERGE)
        {
            Priority = CalteZaPriority.High;
            decoder = typeof(DecodedDeviceInfo);
            // Replies are decoded as device info.
            timeout = 60;
        }
    }
}
