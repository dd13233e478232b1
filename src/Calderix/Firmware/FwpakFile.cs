/*
 * Loads a package file as a list of 133-byte records and validates it with a whole-file checksum.
 * The first record doubles as a header: its payload carries the device id, version, display name
 * and the stored checksum. Device, version and name fields are filled only when Check succeeds, so
 * they must be read after it returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Calderix.Firmware
{
    public class FwpakFile
    {
        private List<FwpakBlock> fwpak = new List<FwpakBlock>();
        public List<FwpakBlock> Data
        {
            get { return fwpak; }
        }
        private string versionString = "";
        public string VersionString
        {
            get
            {
                return versionString;
            }
        }
        private string deviceString = "";
        public string DeviceString
        {
            get
            {
                return deviceString;
            }
        }
        private ushort device;
        public ushort Device
        {
            get { return device; }
        }
        private string name = "";
        public string Name
        {
            get { return name; }
        }

        public FwpakFile(string fileName)
        {
            BinaryReader bread;
            bread = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read));
            // A trailing chunk shorter than 133 bytes is dropped; ReadBytes always advances the
            // position, so the loop ends.
            while (bread.BaseStream.Position < bread.BaseStream.Length)
            {
                byte[] nData = bread.ReadBytes(133);
                if (nData.Length == 133)
                {
                    FwpakBlock b = new FwpakBlock(nData);
                    fwpak.Add(b);
                }
            }
            bread.Close();
        }
        /// <summary>
        /// Needs at least two records; sums the first record's header and payload bytes 0 to 125,
        /// adds every other record's ChecksumPart, takes the total modulo 65537 and compares its
        /// low 16 bits with payload bytes 126 and 127 read as big-endian, e.g. 0x12, 0x34 giving
        /// 4660.
        /// </summary>
        public bool Check()
        {
            bool check = false;
            ushort chksum = 0;
            uint data = 0;
            if (fwpak.Count > 1)
            {
                data = (ushort)(fwpak[0].CommandWrite + fwpak[0].CommandVerify + fwpak[0].Length + fwpak[0].AddrMsb + fwpak[0].AddrLsb);
                for (int i = 0; i < 126; i++)
                {
                    data += fwpak[0].Data[i];
                }
                chksum = (ushort)((fwpak[0].Data[126] * 256) + fwpak[0].Data[127]);
                for (int i = 1; i < fwpak.Count; i++)
                {
                    data += fwpak[i].ChecksumPart;
                }
                data %= 65537;
                if ((ushort)data == chksum)
                {
                    check = true;
                }
            }
            if (check)
            {
                // Device is payload bytes 0 and 1 big-endian, and bytes 2 to 4 form the version,
                // e.g. 1, 4, 0 giving "1.4.0".
                device = (ushort)(fwpak[0].Data[0] * 256 + fwpak[0].Data[1]);
                versionString = fwpak[0].Data[2].ToString() + '.' + fwpak[0].Data[3].ToString() + '.' + fwpak[0].Data[4].ToString();
                deviceString = "0x"+String.Format("{0:X4}",device);

                // Payload bytes 8 to 23 hold the name as single-byte characters; zero bytes are
                // skipped, and an empty result falls back to the hex device string such as
                // "0x01A0".
                for (int i = 0; i < 16; i++)
                {
                    if (fwpak[0].Data[8+i] != 0)
                    {
                        name += ((char)fwpak[0].Data[8+i]).ToString();
                    }
                }
                name = name.Trim();
                if (name == "")
                {
                    name = deviceString;
                }
            }
            return check;
        }
    }
}
