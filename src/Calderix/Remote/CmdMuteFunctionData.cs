/*
 * Mute command for a channel bit mask on one device. The mask and the on flag are stored, and
 * every change to either re-encodes the inherited address and data fields through updateLowLevel.
 * It shares command 0x96 and sub-address 1 with the volume command, so only its function value
 * tells the two apart; Compiler checks that value when deciding LED clear bits and header flags.
 */
using System;

namespace Calderix.Remote
{
    public class CmdMuteFunctionData : CmdFunctionData
    {
        private int channels;
        private bool on;

        public CmdMuteFunctionData(int deviceAddr, int channels)
            : base(deviceAddr)
        {
            function = RemoteCommandFunction.Mute;
            command = 0x96;
            this.channels = channels;
            // This runs before On can be set, so a new command starts with data[2] = 0, meaning
            // off.
            updateLowLevel();
        }

        private void updateLowLevel()
        {
            /* Value
             * Config A1024/2	bit7	bit6	bit5	bit4	bit3	bit2	bit1	bit0
                                            Nr.	5	4	3	2	1	0
             * ADR
             * ADR MSB = Input
             * ADR LSB = Subfunction ID
             * 
             * DATA
             * byte 0 = Value high (word, big endian)
             * byte 1 = Value low
             * byte 2 = Significance (0x04 = Linear, 0x05 = On/Off, all others undefined)
             */
            adrMsb = (byte)channels;
            adrLsb = 1;
            dataCount = 3;
            if (On == true)
            {
                // Per the layout above, 0x05 marks byte 2 as On/Off; the off state writes 0
                // instead.
                data[2] = 5; // 0x05
            }
            else data[2] = 0;
        }
        public int Channels
        {
            get { return channels; }
            set
            {
                channels = value;
                updateLowLevel();
            }
        }
        public void AddChannels(int bitFlagChannels)
        {
            // OR-ing merges masks, so adding 2 to a mask of 1 gives 3; channels cannot be removed
            // this way.
            channels = channels | bitFlagChannels;
            updateLowLevel();
        }
        public override string ToString()
        {
            // DecimalChannelAddressing shows the raw mask number instead of channel names, e.g. 3
            // rather than "Ch1 + Ch2".
            if (DecimalChannelAddressing)
                return String.Format("Channel Value {0}", channels);
            else
                return String.Format("Output {0}", getChannelString(channels));
        }
        public override string ToFullString()
        {
            if (DecimalChannelAddressing)
                return String.Format("Device {0}: Channel Value {1}", DeviceAddr, channels);
            else
                return String.Format("Device {0}: Output {1}", DeviceAddr, getChannelString(channels));
        }
        public bool On
        {
            get { return on; }
            set
            {
                on = value;
                updateLowLevel();
            }
        }
        public override string Value
        {
            get 
            {
                if (On == true) return "On"; else return "Off";
            }
        }
    }
}
