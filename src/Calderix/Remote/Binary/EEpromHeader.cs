/*
 * Models a 48-byte header: a two-byte menu marker, four 16-bit addresses in bytes 2 to 9, and
 * sixteen jump-point addresses in bytes 16 to 47, all stored low byte first through FF_WORD.
 * Construction leaves the marker at 0xFF 0xFF, so the menu reads as disabled until MenuEnabled is
 * set, and Buffer exposes the live array.
 */
namespace Calderix.Remote.Binary
{
    public sealed class EEpromHeader
    {
        private const ushort size = 48;
        /// <summary>
        /// Bytes 10 to 15 are never written by this class and stay zero.
        /// </summary>
        private byte[] byteArray;

        public bool MenuEnabled
        {
            get
            {
                // Only the exact pair 0x07, 0x1E counts as enabled; any other content, not just
                // 0xFF 0xFF, reads as false.
                if (byteArray[0] == 0x7 && byteArray[1] == 0x1E)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                {
                    byteArray[0] = 0x07;
                    byteArray[1] = 0x1e;
                }
                else
                {
                    // Disabling writes 0xFF to both bytes, the same state the constructor sets.
                    byteArray[0] = 0xff;
                    byteArray[1] = 0xff;
                }
            }
        }

        public ushort MENU_ADDR
        {
            get
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.L = byteArray[2];
                word.H = byteArray[3];

                return word.Word;
            }
            set
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.Word = value;

                byteArray[2] = word.L;
                byteArray[3] = word.H;
            }
        }

        public ushort START_SCREEN_ADDR
        {
            get
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.L = byteArray[4];
                word.H = byteArray[5];

                return word.Word;
            }
            set
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.Word = value;

                byteArray[4] = word.L;
                byteArray[5] = word.H;
            }
        }

        public ushort BUTTON_ADDR
        {
            get
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.L = byteArray[6];
                word.H = byteArray[7];

                return word.Word;
            }
            set
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.Word = value;

                byteArray[6] = word.L;
                byteArray[7] = word.H;
            }
        }


        /// <summary>
        /// Occupies bytes 8 and 9, the last of the four address fields before the gap at bytes 10
        /// to 15.
        /// </summary>
        public ushort COMPRESSED_PROJECT_FILE_ADDR
        {
            get
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.L = byteArray[8];
                word.H = byteArray[9];

                return word.Word;
            }
            set
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.Word = value;

                byteArray[8] = word.L;
                byteArray[9] = word.H;
            }
        }

        public void SetJumpPoint(int nr, ushort addr)
        {
            Binary.FF_WORD word;

            word = new Binary.FF_WORD();

            word.Word = addr;

            // Jump points are numbered 1 to 16 and other numbers are ignored; number 16 maps to
            // bytes 46 and 47, the last two bytes, so the sixteen slots exactly fill the rest of
            // the array.
            if (nr >= 1 && nr <= 16)
            {
                byteArray[16 + (nr - 1) * 2] = word.L;
                byteArray[17 + (nr - 1) * 2] = word.H;
            }
        }

        public EEpromHeader()
        {
            byteArray = new byte[size];
            byteArray[0] = 0xff;
            byteArray[1] = 0xff;
        }

        public ushort Size { get { return size; } }
        public byte[] Buffer { get { return byteArray; } }
    }
}
