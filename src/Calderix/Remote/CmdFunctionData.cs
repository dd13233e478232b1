/*
 * Base for the function-specific remote commands: it holds the device address as a byte and gives
 * default Value and ToFullString texts that subclasses override. It also turns a channel bit mask
 * into readable text for their ToString output.
 */
using System;

namespace Calderix.Remote
{
    public class CmdFunctionData : RemoteCommand
    {
        public CmdFunctionData(int deviceAddr)
        {
            // The cast keeps only the low 8 bits without any range check, so 300 becomes 44;
            // SetDevice instead rejects out-of-range values.
            this.deviceAddr = (byte)deviceAddr;
        }
        public virtual string Value
        {
            get { return ""; }
        }

        public virtual string ToFullString()
        {
            return String.Format("Device {0}", DeviceAddr);
        }
        /// <summary>
        /// Ändert die Geräte-Adresse
        /// </summary>
        /// <param name="deviceAddr">Geräte-Adresse zwischen 0 und 254</param>
        public void SetDevice(int deviceAddr)
        {
            // Values outside 0..254 are ignored and the old address stays.
            if (deviceAddr >= 0 && deviceAddr < 255)
                this.deviceAddr = (byte)deviceAddr;
        }
        /// <summary>
        /// Anhand des Bit-Musters in der Kanalangabe wird ein String erstellt
        /// der für die angesteuerten Kanale steht
        /// </summary>
        protected String getChannelString(int bitFlagChannels)
        {
            String str = "";

            bool firstRun = true;
            // Only the low 8 bits are read, and bit i names channel i+1, so mask 5 gives "Ch1 +
            // Ch3"; a mask with none of them set yields "[No Channel]".
            for (int i = 0; i < 8; i++)
            {
                int checkValue = (int)Math.Pow(2, i);

                if ((bitFlagChannels & checkValue) == checkValue)
                {
                    if (firstRun) 
                    {
                        firstRun = false;
                        str = "Ch" + Convert.ToString(i + 1); 
                    } 
                    else
                    {
                        str = str + " + Ch" + Convert.ToString(i + 1);
                    }
                }
            }
            if (str == "") str = "[No Channel]";
            return str;
        }
    }
}
