using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Writes and reads the values in a command's payload: words and 32 bit values big endian,
    /// texts as a fixed number of bytes padded with spaces. The Set commands write with these and
    /// the decoders of the Get replies read with them, so both keep the same layout.
    /// </summary>
    internal static class Payload
    {
        // Characters a device name or text may hold; any other byte reads back as a space, so a
        // text keeps its width (the same rule as DecodedOutputChannelName).
        private static readonly Regex TextCharacter = new Regex(@"[A-Z|a-z|0-9|.|,| |\-]");

        /// <summary>
        /// A value in tenths, rounded: 3.14 gives 31, -80 gives -800.
        /// </summary>
        public static int Tenth(double value)
        {
            return (int)Math.Round(value * 10);
        }

        /// <summary>
        /// A value in hundredths, rounded: 640.62 gives 64062.
        /// </summary>
        public static int Hundredth(double value)
        {
            return (int)Math.Round(value * 100);
        }

        /// <summary>
        /// Writes the low 16 bits of value at pos, high byte first: -800 gives 0xFC 0xE0.
        /// </summary>
        public static void PutWord(byte[] data, int pos, int value)
        {
            data[pos] = (byte)(value >> 8);
            data[pos + 1] = (byte)value;
        }

        /// <summary>
        /// The signed word at pos: 0xFC 0xE0 gives -800.
        /// </summary>
        public static short GetWord(byte[] data, int pos)
        {
            return (short)((data[pos] << 8) | data[pos + 1]);
        }

        /// <summary>
        /// The unsigned word at pos: 0xFA 0x3E gives 64062.
        /// </summary>
        public static ushort GetUWord(byte[] data, int pos)
        {
            return (ushort)((data[pos] << 8) | data[pos + 1]);
        }

        public static void PutInt(byte[] data, int pos, int value)
        {
            data[pos] = (byte)(value >> 24);
            data[pos + 1] = (byte)(value >> 16);
            data[pos + 2] = (byte)(value >> 8);
            data[pos + 3] = (byte)value;
        }

        public static int GetInt(byte[] data, int pos)
        {
            return (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
        }

        public static byte Bool(bool value)
        {
            return value ? (byte)1 : (byte)0;
        }

        /// <summary>
        /// The eight bits of one byte as flags, bit 0 first: 0x05 gives flags 0 and 2.
        /// </summary>
        public static bool[] GetBits(byte bits)
        {
            bool[] flags = new bool[8];
            for (int i = 0; i < 8; i++)
            {
                flags[i] = (bits & (1 << i)) != 0;
            }
            return flags;
        }

        /// <summary>
        /// A copy of length bytes at pos.
        /// </summary>
        public static byte[] GetBytes(byte[] data, int pos, int length)
        {
            byte[] bytes = new byte[length];
            Array.Copy(data, pos, bytes, 0, length);
            return bytes;
        }

        /// <summary>
        /// Writes text into length bytes at pos: longer text is cut, shorter text padded with
        /// spaces. Each char keeps its low 8 bits.
        /// </summary>
        public static void PutText(byte[] data, int pos, int length, string text)
        {
            if (text == null)
            {
                text = "";
            }
            for (int i = 0; i < length; i++)
            {
                if (i < text.Length)
                {
                    data[pos + i] = (byte)text[i];
                }
                else
                {
                    data[pos + i] = 0x20;
                }
            }
        }

        /// <summary>
        /// The text in length bytes at pos, trailing spaces removed.
        /// </summary>
        public static string GetText(byte[] data, int pos, int length)
        {
            StringBuilder text = new StringBuilder();
            for (int i = pos; i < pos + length; i++)
            {
                char c = (char)data[i];
                if (TextCharacter.IsMatch(new string(c, 1)))
                {
                    text.Append(c);
                }
                else
                {
                    text.Append(' ');
                }
            }
            return text.ToString().TrimEnd();
        }
    }
}
