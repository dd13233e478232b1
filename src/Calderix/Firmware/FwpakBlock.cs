/*
 * Holds one 133-byte package record: five header bytes (write command, verify command, byte count,
 * address high and low) followed by a fixed 128-byte payload.
 */
using System;

namespace Calderix.Firmware
{
    public class FwpakBlock
    {
        public byte
            CommandWrite,
            CommandVerify,
            Length,
            AddrMsb,
            AddrLsb;
        public byte[] Data = new byte[128];
        /// <summary>
        /// A record with both commands zero sends nothing; FwpakProcess treats it as a pause.
        /// </summary>
        public bool Sleep
        {
            get
            {
                if (CommandVerify == 0 && CommandWrite == 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Sums header and all 128 payload bytes regardless of Length; the ushort wraps, so the
        /// result is the sum modulo 65536.
        /// </summary>
        public ushort ChecksumPart
        {
            get
            {
                ushort cs = 0;
                cs = (ushort)(CommandWrite + CommandVerify + Length + AddrMsb + AddrLsb);
                for (int i = 0; i < Data.Length; i++)
                {
                    cs += (ushort)Data[i];
                }
                return cs;
            }
        }
        /// <summary>
        /// Any other length throws, so callers must hand over exactly one full record.
        /// </summary>
        public FwpakBlock(byte[] raw)
        {
            if (raw.Length == 133)
            {
                CommandWrite = raw[0];
                CommandVerify = raw[1];
                Length = raw[2];
                AddrMsb = raw[3];
                AddrLsb = raw[4];
                Array.Copy(raw, 5, Data, 0, 128);
            }
            else
            {
                throw new Exception("Wrong fwpak data length, must be 133");
            }
        }
    }
}
