/*
 * Signed twin of FF_WORD, overlaying a short with its low and high bytes.
 */
using System.Runtime.InteropServices;

namespace Calderix.Remote
{
    // signed word
    [StructLayout(LayoutKind.Explicit)]
    internal struct SIGNED_WORD
    {
        [FieldOffset(0)]
        public short Word;

        [FieldOffset(0)]
        public byte L;
        
        [FieldOffset(1)]
        public byte H;
    }
}
