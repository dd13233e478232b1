/*
 * Overlays a 16-bit value with its two bytes, so code can split a word or join one.
 */
using System.Runtime.InteropServices;

namespace Calderix.Remote.Binary
{
    [StructLayout(LayoutKind.Explicit)] 
    public struct FF_WORD 
    {
        [FieldOffset(0)] 
        public ushort Word;

        [FieldOffset(0)]
        public byte L;
        
        [FieldOffset(1)]
        public byte H;
    }
}
