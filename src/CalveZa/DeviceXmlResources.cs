using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace CalveZa
{
    /// <summary>
    /// Utility functions for loading the device definition XMLs.
    /// </summary>
    class DeviceXmlResources
    {
        private static bool devMode = false;

        /// <summary>
        /// Determines whether development mode is enabled or disabled.
        /// </summary>
        public static bool DEVMODE { get { return devMode; } }
        
        /// <summary>
        /// Returns a stream of the device definition file with the specified file name.
        /// In development mode, the device definition is loaded from the file system.
        /// </summary>
        public static Stream Data(string fileName)
        {
            // The flag is only set by InitDevMode, so file reads happen only after the definitions
            // have been copied out.
            if (DEVMODE) return getStreamFromFile(fileName);
            return getStreamFromResource(fileName);
        }

        private static Stream getStreamFromResource(string fileName)
        {
            // The calling assembly is used, so this only finds the definitions when called from
            // the assembly that embeds them.
            return Assembly.GetCallingAssembly().GetManifestResourceStream(
                string.Format("CalveZa.devices.{0}", fileName));
        }
        
        /// <summary>
        /// Returns the device path used by development mode.
        /// </summary>
        public static string GetDevModePath()
        {
            // The result always ends in a directory separator, so callers append "devices"
            // directly.
            return string.Format("{1}{0}{2}{0}{3}{0}", Path.DirectorySeparatorChar,
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Calderix Audio AG", "CalveZa");
        }

        private static Stream getStreamFromFile(string fileName)
        {
            // The whole file is read into memory, so no file handle stays open while the caller
            // parses it.
            return new MemoryStream(File.ReadAllBytes(string.Format("{1}{2}{0}",
                Path.DirectorySeparatorChar, GetDevModePath(), "devices")+fileName));
        }

        /// <summary>
        /// Initialize development mode by copying all device definitions included
        /// in the application to the currently specified device data path.
        /// </summary>
        public static void InitDevMode()
        {
            string[] names = Assembly.GetCallingAssembly().GetManifestResourceNames();
            // The prefix ends in a separator, so prefix+fileName forms a path inside the devices
            // folder.
            string prefix = string.Format("{1}{2}{0}", Path.DirectorySeparatorChar, GetDevModePath(), "devices");
            if (!Directory.Exists(prefix)) Directory.CreateDirectory(prefix);

            foreach (string name in names)
            {
                if (name.StartsWith("CalveZa.devices.") && name.EndsWith(".xml"))
                {
                    string fileName = name.Replace("CalveZa.devices.", "");
                    // Existing files are never overwritten, so edits made in development mode
                    // survive later calls.
                    if (!File.Exists(prefix+fileName))
                    {
                        // CreateNew throws if the file appears between the check and the open;
                        // nothing here catches it.
                        FileStream fs = new FileStream(prefix+fileName, FileMode.CreateNew, FileAccess.Write);
                        getStreamFromResource(fileName).CopyTo(fs);
                        fs.Close();
                    }
                }
            }

            // Development mode is switched on only after every copy succeeds; an exception leaves
            // it off.
            devMode = true;
        }
        
        /// <summary>
        /// Returns all device resources which match the expected device specification pattern.
        /// </summary>
        public static string[] GetDeviceResourceNames()
        {
            List<string> values = new List<string>();
            if (DEVMODE)
            {
                foreach (string s in Directory.GetFiles(
                    string.Format("{1}{2}{0}", Path.DirectorySeparatorChar, GetDevModePath(), "devices"), "device*.xml"))
                {
                    string fileName = Path.GetFileName(s);
                    // Only 14-character names count, for example "device0a10.xml" (6 + 4 + 4),
                    // which excludes other files matching the pattern.
                    if (fileName.Length == 14) values.Add(fileName);
                }
            }
            else
            {
                foreach (string s in Assembly.GetCallingAssembly().GetManifestResourceNames())
                {
                    if (s.StartsWith("CalveZa.devices.device") && s.EndsWith(".xml"))
                    {
                        string fileName = s.Replace("CalveZa.devices.", "");
                        // Same 14-character rule as the file system branch, so both modes yield
                        // the same set of names.
                        if (fileName.Length == 14) values.Add(fileName);
                    }
                }
            }

            return values.ToArray();
        }
    }
}
