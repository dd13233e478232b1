/*
 * Wraps a three-byte record: one address byte followed by a 16-bit address stored high byte first.
 */
namespace Calderix.Remote.Binary
{
    public sealed class EEF
    {
        private byte[] byteArray;

        public byte EEAddr
        {
            get { return byteArray[0]; }
            set { byteArray[0] = value; }
        }

        public ushort Addr
        {
            get
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                // The byte order is reversed against the other headers: on a little-endian host,
                // 0x1234 puts 0x12 at byte 1 and 0x34 at byte 2.
                word.L = byteArray[2];
                word.H = byteArray[1];

                return word.Word;
            }
            set
            {
                Binary.FF_WORD word;

                word = new Binary.FF_WORD();

                word.Word = value;

                byteArray[2] = word.L;
                byteArray[1] = word.H;
            }
        }

        public byte[] Buffer { get { return byteArray; } }

        public EEF()
        {
            byteArray = new byte[3];
        }
    }
}
