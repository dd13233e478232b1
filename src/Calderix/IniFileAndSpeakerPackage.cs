/*
 * Holds two independent file readers. IniFile parses key=value text into an in-memory map of
 * upper-cased section names at construction, answers lookups from that map, and by default
 * rewrites the whole file after every Write. SpeakerPackage loads a fixed-size file, checks its
 * leading signature and an MD5 checksum stored in the header, then keeps the 256-byte speaker
 * block and decodes target, version, date and name from fixed offsets in it. Callers can take
 * copies of that block, optionally with the speaker number byte replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Calderix
{
    public class IniFile
    {
        string fileName;
        StreamReader reader = null;
        /// <summary>
        /// Maps each upper-cased section name to its key/value pairs; keys keep their case and are
        /// compared case-sensitively.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> data = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// When true, every Write rewrites the whole file at once; when false, changes stay in
        /// memory until WriteFile is called.
        /// </summary>
        bool writeFileOnWrite = true;
            

        public IniFile(string fileName)
        {
            this.fileName = fileName;
            this.writeFileOnWrite = true;
            this.readFile();
        }

        public IniFile(string fileName, bool writeFileOnWrite)
        {
            this.fileName = fileName;
            this.writeFileOnWrite = writeFileOnWrite;
            this.readFile();
        }

        /// <summary>
        /// Rebuilds data from the file. Blank lines and lines starting with ';' are dropped,
        /// '[name]' switches the current section, and key=value lines are stored under it. Pairs
        /// that come before any header go into the empty-named section. A failure such as a missing
        /// file is swallowed and keeps whatever was parsed so far.
        /// </summary>
        private void readFile()
        {
            try
            {
                this.data.Clear();

                this.reader = new StreamReader(this.fileName);
                String line;
                String section = "";

                while ((line = this.reader.ReadLine()) != null)
                {
                    line = line.Trim();

                    if ((line != "") && !line.StartsWith(";"))
                    {
                        if (line.StartsWith("[") && line.EndsWith("]"))
                        {
                            line = line.Substring(1, line.Length - 2);
                            section = line.Trim().ToUpper();
                        }
                        else
                        {
                            // Lines with no '=' or with more than one are skipped: 'a=b=c' splits
                            // into three parts. Values therefore cannot contain '='.
                            String[] splitted = line.Split(new char[] { '=' });

                            if (splitted.Length == 2)
                            {
                                String attr = splitted[0].Trim();
                                String val = splitted[1].Trim();

                                this.addProperty(section, attr, val);
                            }

                        }
                    }
                } // reading

                this.reader.Close();
            }
            catch
            {
                try
                {
                    this.reader.Close();
                }
                catch
                {

                }
                this.reader = null;
            }

        }

        /// <summary>
        /// A repeated key overwrites the earlier value, so the last occurrence in the file wins.
        /// </summary>
        private void addProperty(string section, string attr, string value)
        {
            section = section.ToUpper();

            Dictionary<string, string> sec = null;

            if (this.data.ContainsKey(section))
                sec = this.data[section];
            else
            {
                sec = new Dictionary<string, string>();
                this.data.Add(section, sec);
            }

            if (sec.ContainsKey(attr))
                sec[attr] = value;
            else
                sec.Add(attr, value);
        }

        public void Write(string section, string attr, string value)
        {

            this.addProperty(section, attr, value);

            if (writeFileOnWrite)
                WriteFile();
        }

        /// <summary>
        /// Writes each [SECTION] header followed by its key=value lines. Comments and blank lines
        /// from the original file are not written back, and write errors are swallowed.
        /// </summary>
        public void WriteFile()
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(fileName);

                foreach (String sec in this.data.Keys)
                {
                    sw.WriteLine(string.Format("{0}{1}{2}", "[", sec, "]"));

                    foreach (String x in this.data[sec].Keys)
                        sw.WriteLine(string.Format("{0}{1}{2}", x, "=", this.data[sec][x]));
                }

                sw.Close();
            }
            catch
            {
                try
                {
                    sw.Close();
                }
                catch { }
                sw = null;
            }
        }

        /// <summary>
        /// The section name is matched case-insensitively through ToUpper, but the key must match
        /// exactly. A missing section or key yields "" instead of throwing.
        /// </summary>
        public string Read(string section, string key)
        {
            string result = "";

            try
            {
                result = this.data[section.ToUpper()][key];
            }
            catch
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Returns 0 both for an absent entry, because "" fails conversion, and for text that is
        /// not a 32-bit integer, such as '12a' or '3000000000'.
        /// </summary>
        public int ReadInt(string section, string key)
        {
            try
            {
                return Convert.ToInt32(this.Read(section, key));
            }
            catch
            {
                return 0;
            }

        }
    }

    #region CalteZa

    /// <summary>
    /// The constructor throws on a wrong length, signature or checksum, so every constructed
    /// instance holds a 256-byte speaker block.
    /// </summary>
    class SpeakerPackage
    {
        const int MAX_SPEAKER_NUMBER = 100;
        const int HEADER_SIZE = 44;
        const int SPEAKER_SIZE = 256;
        const byte VERSION = 1;
        const string START = "CalderixSpeakerPackage";

        byte[] data;

        string name;
        string version;
        string date;
        ushort target;

        public SpeakerPackage(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            // The file must be exactly 300 bytes: a 44-byte header followed by the speaker block.
            int fileSizeInBytes = HEADER_SIZE + SPEAKER_SIZE;
            if (fs.Length != fileSizeInBytes)
            {
                fs.Close();
                throw new Exception("No valid file length");
            }
            byte[] allData = new byte[fileSizeInBytes];
            fs.Read(allData, 0, fileSizeInBytes);
            fs.Close();

            // The header must begin with the 22 ASCII bytes of START.
            for (int i = 0; i < START.Length; i++)
            {
                if (allData[i] != (byte)START[i])
                {
                    throw new Exception("Wrong file - no Calderix speaker package");
                }
            }


            // Copy header checksum
            byte[] headerChecksum = new byte[16];
            // Header bytes 28-43 hold the MD5 of the whole 300-byte file, computed with those 16
            // bytes set to zero. They are therefore saved and zeroed before hashing.
            Array.Copy(allData, 28, headerChecksum, 0, 16);

            // Clear header checksum
            Array.Clear(allData, 28, 16);

            // Calculate checksum
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(allData);

            // Chech checksum
            for (int i = 0; i < 16; i++)
                if (headerChecksum[i] != hash[i])
                {
                    throw new Exception("No valid file - wrong checksum");
                }

            // Only the block after the header is kept, and every decoder and GetArray uses offsets
            // within it.
            data = new byte[SPEAKER_SIZE];
            Array.Copy(allData, HEADER_SIZE, data, 0, SPEAKER_SIZE);

            readTargetDevice();
            readVersion();
            readDate();
            readName();

        }


        /// <summary>
        /// Bytes 22-39 are widened one-to-one into characters, and surrounding whitespace is
        /// trimmed.
        /// </summary>
        private void readName()
        {
            char[] chars = new char[18];
            Array.Copy(data, 22, chars, 0, 18);

            StringBuilder sb = new StringBuilder(18);
            sb.Append(chars);

            name = sb.ToString().Trim();
        }

        private void readDate()
        {
            int index = 12;
          // The year is a big-endian 16-bit value in bytes 12-13, followed by the month and the
          // day, each padded to two digits.
          date = (data[index] * 256 + data[index + 1]) + "-"
                + data[index + 2].ToString("00") + "-"
                + data[index + 3].ToString("00");

        }

        private void readTargetDevice()
        {
            int index = 1;
            // Reads a big-endian value from bytes 1-2; for example, 0x01 and 0x02 give 258.
            target = (ushort)(data[index] * 256 + data[index + 1]);

        }

        private void readVersion()
        {
            int index = 6;
            // Joins bytes 6 and 7 with a dot; for example, 1 and 3 give "1.3".
            this.version = data[index] + "." + data[index + 1];

        }

        public string Name
        {
            get { return name; }
        }

        public string Date
        {
            get { return date; }
        }

        public string Version
        {
            get { return version; }
        }

        public ushort Target
        {
            get { return target; }
        }

        public string TargetString
        {
                // Formats as four upper-case hex digits; for example, 258 gives "0x0102".
                get { return "0x" + String.Format("{0:X4}", target); }
        }


        public override string ToString()
        {
            return this.Name;
        }

        public int Number
        {
            get { return data[20]; }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored block.
        /// </summary>
        public byte[] GetArray()
        {
            byte[] lData = new byte[SPEAKER_SIZE];
            Array.Copy(this.data, lData, SPEAKER_SIZE);
            return lData;
        }

        public byte[] GetArray(int newSpeakerNumber)
        {
            byte[] lData = new byte[SPEAKER_SIZE];
            Array.Copy(this.data, lData, SPEAKER_SIZE);
            // Clamps the number to 0..100 before storing it in byte 20 of the copy, so 150 becomes
            // 100 and -3 becomes 0.
            if (newSpeakerNumber > MAX_SPEAKER_NUMBER) newSpeakerNumber = MAX_SPEAKER_NUMBER;
            else if (newSpeakerNumber < 0) newSpeakerNumber = 0;
            lData[20] = (byte)newSpeakerNumber;
            return lData;
        }

    }
    #endregion

}
