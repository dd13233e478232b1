/*
 * Volume command for a channel bit mask on one device. The gain in dB is clamped to ±12 and
 * stored, and it is re-encoded with the mask into the inherited address and data fields on every
 * change. It uses command 0x96 and sub-address 1 like the mute command. Compiler therefore tells
 * them apart only by function value, and a non-mute 0x96 first command makes it set the LED
 * function flag.
 */
using System;

namespace Calderix.Remote
{
    public class CmdVolumeFunctionData : CmdFunctionData
    {
        private int channels;
        private double gain;

        public CmdVolumeFunctionData(int deviceAddr, int channels)
            : base(deviceAddr)
        {
            function = RemoteCommandFunction.Volume;
            command = 0x96;
            this.channels = channels;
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
             * byte 2 = Significance
             */
            
            adrMsb = (byte)channels;
            adrLsb = 1;
            dataCount = 3;
            SIGNED_WORD helpWord = new SIGNED_WORD();
            // Gain is sent in tenths of a dB: -3.25 gives Math.Round(-32.5) = -32, since
            // Math.Round rounds halves to even. Bytes 0 and 1 then take the H and L parts,
            // following the layout above.
            helpWord.Word = (short)Math.Round(gain * 10);
            data[0] = helpWord.H;
            data[1] = helpWord.L;
            // Byte 2 is always 1 here, unlike mute, which writes 5 or 0.
            data[2] = 1;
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
        public double Gain
        {
            get { return gain; }
            set 
            { 
                gain = value;
                // Clamped before encoding, so 20 becomes 12 and -30 becomes -12, which keeps the
                // tenths value well inside a short.
                if (gain > 12) gain = 12;
                if (gain < -12) gain = -12;
                updateLowLevel();                
            }
        }
        public void AddChannels(int bitFlagChannels)
        {
            channels = channels | bitFlagChannels;
            updateLowLevel();
        }
        public override string ToString()
        {
            if (DecimalChannelAddressing)
                return String.Format("Volume - Channel Value {0}", channels);
            else
                return String.Format("Volume {0}", getChannelString(channels));
        }
        public override string ToFullString()
        {
            if (DecimalChannelAddressing)
                return String.Format("Device {0}: Volume - Channel Value {1}", DeviceAddr, channels);
            else
                return String.Format("Device {0}: Volume {1}", DeviceAddr, getChannelString(channels));
        }
        public override string Value
        {
            get 
            {
                // Only positive gains get an explicit "+", so 2.5 shows "+2.5dB" and 0 shows
                // "0.0dB".
                if (gain > 0)
                    return String.Format("+{0:F1}dB", gain);
                else
                    return String.Format("{0:F1}dB", gain);
            }
        }
    }
}
