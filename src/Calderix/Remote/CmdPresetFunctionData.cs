/*
 * Load-preset command: it keeps a preset number and encodes it as the low address byte, with a
 * fixed high address of 1 and one data byte set to 0.
 */
using System;

namespace Calderix.Remote
{
    public class CmdPresetFunctionData : CmdFunctionData
    {
        private int nr;

        public CmdPresetFunctionData(int deviceAddr, int nr)
            : base(deviceAddr)
        {
            // The constructor stores nr as given; only the PresetNr setter limits it.
            this.nr = nr;
            command = 0x05;
            updateLowLevel();
        }

        private void updateLowLevel()
        {
            adrMsb = 1;
            adrLsb = (byte)PresetNr;
            dataCount = 1;
            data[0] = 0;
        }

        public int PresetNr
        {
            get { return nr; }
            set 
            { 
                nr = value;
                // Clamped to 1..100 before re-encoding, so 0 becomes 1 and 150 becomes 100, which
                // always fits the byte cast in updateLowLevel.
                if (nr < 1) nr = 1;
                if (nr > 100) nr = 100;
                updateLowLevel();
            }
        }
        public override string ToString()
        {
            return "Load Preset";
        }
        public override string ToFullString()
        {
            return String.Format("Device {0}: Load Preset {1}",DeviceAddr, nr);
        }
        public override string Value
        {
            get { return nr.ToString(); }
        }
    }
}
