/*
 * Lays out a 16-byte command record: bytes 0 to 7 hold single-byte fields, and bytes 8 to 15 hold
 * eight data bytes reached by index through SetData and GetData. The properties read and write the
 * array in place, and Buffer exposes the array or replaces it.
 */
using System;

namespace Calderix.Remote.Binary
{
    public sealed class CmdBlock
    {
        private byte[] byteArray;

        public CmdBlock()
        {
            byteArray = new byte[16];
        }

        public byte CMD_FLAGS
        {
            get
            {
                return byteArray[0];
            }

            set
            {
                byteArray[0] = value;
            }
        }

        public byte GROUP_ID
        {
            get
            {
                return byteArray[1];
            }

            set
            {
                byteArray[1] = value;
            }
        }

        public byte ACK_TIMEOUT
        {
            get
            {
                return byteArray[2];
            }

            set
            {
                byteArray[2] = value;
            }
        }

        public byte DEVICE
        {
            get
            {
                return byteArray[3];
            }

            set
            {
                byteArray[3] = value;
            }
        }

        public byte DATA_COUNT
        {
            get
            {
                return byteArray[4];
            }

            set
            {
                byteArray[4] = value;
            }
        }

        public byte COMMAND
        {
            get
            {
                return byteArray[5];
            }

            set
            {
                byteArray[5] = value;
            }
        }

        /// <summary>
        /// The address is split by hand, with its high byte at index 6 and its low byte at index 7,
        /// the reverse of the order used by the FF_WORD-based records.
        /// </summary>
        public byte ADR_MSB
        {
            get
            {
                return byteArray[6];
            }

            set
            {
                byteArray[6] = value;
            }
        }

        public byte ADR_LSB
        {
            get
            {
                return byteArray[7];
            }

            set
            {
                byteArray[7] = value;
            }
        }

        public void SetData(int index, byte data)
        {
            // Indexes outside 0 to 7 are dropped silently; index 2 lands in byte 10.
            if (index >= 0 && index <= 7)
                byteArray[index + 8] = data;
        }

        public byte GetData(int index)
        {
            if (index >= 0 && index <= 7)
                return byteArray[index + 8];
            // Out-of-range indexes read as 0, which cannot be told apart from a stored zero.
            return 0;
        }

        public byte[] Buffer
        {
            get { return byteArray; }
            // Replaces the array with no length check, so a replacement shorter than 16 bytes
            // makes later property access past its end throw IndexOutOfRangeException.
            set { byteArray = value; }
        }
    }
}
