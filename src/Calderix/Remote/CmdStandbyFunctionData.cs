/*
 * Standby command for one device. The standby flag becomes the single data byte, 1 for standby and
 * 0 otherwise, and is re-encoded whenever Standby changes. ToString stays constant, while Value
 * reports the resulting power state.
 */
using System;

namespace Calderix.Remote
{
    public class CmdStandbyFunctionData : CmdFunctionData
    {
        private bool standby;

        public CmdStandbyFunctionData(int deviceAddr, bool standby)
            : base(deviceAddr)
        {
            this.standby = standby;
            command = 0x0C;
            updateLowLevel();
        }
        private void updateLowLevel()
        {
            // Both address bytes are fixed at 0, so only data[0] carries state.
            adrMsb = 0;
            adrLsb = 0;
            dataCount = 1;
            if (standby == true)
            {
                data[0] = 1;
            }
            else data[0] = 0;
        }
        public override string ToString()
        {
            return "Standby";
        }
        public override string ToFullString()
        {
            return String.Format("Device {0}: Standby", DeviceAddr);
        }
        public bool Standby
        {
            get { return standby; }
            set
            {
                standby = value;
                updateLowLevel();
            }
        }
        public override string Value
        {
            get 
            {
                // The text describes the power state, so a true standby flag reports "Power Off".
                if (standby == true) 
                    return "Power Off";
                else
                    return "Power On";
            }
        }
    }
}
