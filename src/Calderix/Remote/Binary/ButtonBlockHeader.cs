/*
 * Wraps a 16-byte array as a fixed record of flag, count and LED bytes plus three 16-bit values,
 * each split into a low and a high byte through FF_WORD. Every property reads or writes the array
 * in place, and Buffer hands out that same array, so a change made through either view shows in
 * the other.
 */
namespace Calderix.Remote.Binary
{
    public sealed class ButtonBlockHeader
    {
        /// <summary>
        /// Backing store; bytes 5, 6 and 8 to 11 have no property and stay zero unless set through
        /// Buffer.
        /// </summary>
        private byte[] byteArray;

       public ButtonBlockHeader()
       {
           byteArray = new byte[16];
       }

       public ushort MSG1_ADDR
       {
           get
           {
               Binary.FF_WORD word;

               word = new Binary.FF_WORD();

               // The low byte goes at the lower index: on a little-endian host, 0x1234 gives 0x34
               // at byte 12 and 0x12 at byte 13.
               word.L = byteArray[12];
               word.H = byteArray[13];

               return word.Word;
           }
           set
           {
               Binary.FF_WORD word;

               word = new Binary.FF_WORD();

               word.Word = value;

               byteArray[12] = word.L;
               byteArray[13] = word.H;
           }
       }

       public ushort MSG2_ADDR
       {
           get
           {
               Binary.FF_WORD word;

               word = new Binary.FF_WORD();

               word.L = byteArray[14];
               word.H = byteArray[15];

               return word.Word;
           }
           set
           {
               Binary.FF_WORD word;

               word = new Binary.FF_WORD();

               word.Word = value;

               byteArray[14] = word.L;
               byteArray[15] = word.H;
           }
       }


       public byte HEADER_FLAGS
       {
           get { return byteArray[0]; }
           set { byteArray[0] = value; }
       }

       public byte NUM_COMMANDS
       {
           get { return byteArray[1]; }
           set { byteArray[1] = value; }
       }

       public byte LED_FUNC
       {
           get { return byteArray[2]; }
           set { byteArray[2] = value; }
       }

       /// <summary>
       /// Spans bytes 3 and 4, between LED_FUNC at byte 2 and the two bytes that have no property.
       /// </summary>
       public ushort LED_CLEAR
       {
           get
           {
               Binary.FF_WORD word;

               word = new Binary.FF_WORD();

               word.L = byteArray[3];
               word.H = byteArray[4];

               return word.Word;
           }
           set
           {
               Binary.FF_WORD word;

               word = new Binary.FF_WORD();

               word.Word = value;

               byteArray[3] = word.L;
               byteArray[4] = word.H;
           }
       }

       public byte LED_NR
       {
           get { return byteArray[7]; }
           set { byteArray[7] = value; }
       }

       /// <summary>
       /// Returns the live array rather than a copy.
       /// </summary>
       public byte[] Buffer { get { return byteArray; } }
    }
}
