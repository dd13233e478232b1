using System;

namespace Calderix.Remote
{
    /// <summary>
    /// Routing command (129 = 0x81): output mask in the address MSB, input number in the LSB, and
    /// gain plus an on/off flag in the data.
    /// </summary>
    public class CmdRoutingFunctionData : CmdFunctionData
    {
        private int channels;
        private int input;
        private double gain;
        private bool on;

        /// <summary>
        /// On starts false, so a freshly built routing command carries the clear-patch flag
        /// (data[2] = 0).
        /// </summary>
        public CmdRoutingFunctionData(int deviceAddr, int channels, int input)
            :base(deviceAddr)
        {
            this.channels = channels;
            this.input = input;
            command = 129;
            updateLowLevel();
        }

        /// <summary>
        /// Clamped to -80..+12 dB, which matches the -800..+120 word range given in the table.
        /// </summary>
        public double Gain
        {
            get { return gain; }
            set
            {
                gain = value;
                if (gain > 12) gain = 12;
                if (gain < -80) gain = -80;
                updateLowLevel();
            }
        }
        private void updateLowLevel()
        {
            /* Value		
             *byte 0 = Gain high (word, big endian, -800 to +120)
             * byte 1 = Gain low
             * byte 2 = 0x01 (clear patch = 0x00)
             * 
             * ADR - Patch und ADC/DAC-Platine (8 Ausgänge)  
             * ADRMSB	Output
                    Bin.	Dez.	Hex.
                    ---IN88888888	0	0	00
                    ---IN88888888	1	1	01
                    ---IN88888888	2	2	02
                    ---IN88888888	3	3	03
                    ---IN88888888	4	4	04
                    ---IN88888888	5	5	05
                    ---IN88888888	6	6	06
                    ---IN88888888	7	7	07

                INPUT ADR LSB
                INP
                DEC	HEX
                0	00	THRU
                1	01	MATRIX: IN1
                2	02	MATRIX: IN2
                3	03	MATRIX: IN3
                4	04	MATRIX: IN4
                5	05	MATRIX: IN5
                6	06	MATRIX: IN6
                7	07	MATRIX: IN7
                8	08	MATRIX: IN8
                9	09	MATRIX: IN9
                10	0A	MATRIX: IN10
                11	0B	MATRIX: IN11
                12	0C	MATRIX: IN12
                13	0D	MATRIX: IN13
                14	0E	MATRIX: IN14
                15	0F	MATRIX: IN15
                16	10	MATRIX: IN16
                17	11	MATRIX: IN17
                18	12	MATRIX: IN18
                19	13	MATRIX: IN19
                20	14	MATRIX: 20
                21	15	MATRIX: IN21
                22	16	MATRIX: IN22
                23	17	MATRIX: IN23
                24	18	MATRIX: IN24
                46	2E	MATRIX: IN46
                47	2F	MATRIX: IN47
                48	30	MATRIX: IN48
                49	31	MATRIX: IN49
                50	32	MATRIX: IN50
                51	33	MATRIX: IN51
                52	34	MATRIX: IN52
                53	35	MATRIX: IN53
                54	36	MATRIX: IN54
                55	37	MATRIX: IN55
                56	38	MATRIX: IN56
                57	39	MATRIX: IN57
                58	3A	MATRIX: IN58
                59	3B	MATRIX: IN59
                60	3C	MATRIX: IN60
                80	50	DSP INPUT: SUB LEFT LOW
                81	51	DSP INPUT: SUB LEFT HIGH
                82	52	DSP INPUT: SUB RIGHT LOW
                83	53	DSP INPUT: SUB RIGHT HIGH
                84	54	DSP INPUT: SUB MONO LOW
                85	55	DSP INPUT: SUB MONO HIGH
                86	56	DSP INPUT: LEFT LOW
                87	57	DSP INPUT: LEFT HIGH
                88	58	DSP INPUT: RIGHT LOW
                89	59	DSP INPUT: RIGHT HIGH
                90	5A	DSP INPUT: SURROUND MONO LOW
                91	5B	DSP INPUT: SURROUND MONO HIGH
                92	5C	DSP INPUT: SURROUND LEFT
                93	5D	DSP INPUT: SURROUND RIGHT
                94	5E	DSP INPUT: CENTER LOW
                95	5F	DSP INPUT: CENTER HIGH
             */
            adrMsb = (byte)channels;
            adrLsb = (byte)input;
            dataCount = 3;

            // Gain in tenths of a dB, big-endian: -80 dB gives -800, so H=0xFC and L=0xE0.
            SIGNED_WORD helpWord = new SIGNED_WORD();
            helpWord.Word = (short)Math.Round(gain * 10);
            data[0] = helpWord.H;
            data[1] = helpWord.L;

            // 1 sets the patch and 0 clears it, as the table shows.
            if (On == true)
            {
                data[2] = 1;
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
        public int Input
        {
            get { return input; }
            set 
            {
                // Zero and negative inputs are ignored, so this setter can never select THRU (0)
                // even though the table lists it; only the constructor can.
                if (value > 0)
                {
                    input = value;
                    updateLowLevel();
                }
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
                return String.Format("Routing Input {0} to Output {1}", input, channels);
            else
                return String.Format("Routing Input {0} to Output {1}", input, getChannelString(channels));
        }
        public override string ToFullString()
        {
            if (DecimalChannelAddressing)
                return String.Format("Device {0}: Routing Input {1} to Output {2}", DeviceAddr, input, channels);
            else
                return String.Format("Device {0}: Routing Input {1} to Output {2}", DeviceAddr, input, getChannelString(channels));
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
                if (On == true)
                    return String.Format("{0:F1}dB On", gain);
                else
                    return String.Format("{0:F1}dB Off", gain); 
            }
        }
    }
}
