/*
 * Records one usable local package for the device table: its file path, display name and version,
 * parsed into a VersionInfo so FwDb can compare versions with > and keep the newest.
 */
using System;
using Calderix.Communication;

namespace Calderix.Firmware
{
    public class FwpakInfo
    {
        private VersionInfo version;
        public VersionInfo Version
        {
            get
            {
                return version;
            }
        }
        private string file;
        public string File
        {
            get
            {
                return file;
            }
        }
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
        }
        private const int vLength = 3;
        public FwpakInfo(string file, string name, string version)
        {
            this.version = new VersionInfo(version);
            this.file = file;
            this.name = name;
        }
    }
}
