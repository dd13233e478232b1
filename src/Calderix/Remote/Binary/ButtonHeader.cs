/*
 * Holds a 64-byte table of 32 two-byte addresses, one per slot numbered from 1, each stored low
 * byte first through FF_WORD.
 */
namespace Calderix.Remote.Binary
{
    public sealed class ButtonHeader
    {
        private const ushort size = 64;
        private byte[] byteArray;

       public void WriteAdress(int nr, ushort addr)
       {
           Binary.FF_WORD word;

           word = new Binary.FF_WORD();

           // Slot numbers outside 1 to 32 are ignored silently; slot 3, for example, writes bytes
           // 4 and 5.
           if (nr >= 1 && nr <= 32)
           {
               word.Word = addr;
               byteArray[(nr - 1) * 2] = word.L;
               byteArray[(nr - 1) * 2 + 1] = word.H;
           }
       }

       public ButtonHeader()
       {
           byteArray = new byte[size];
       }

       public ushort Size { get { return size; } }
       public byte[] Buffer { get { return byteArray; } }
    }
}
