/*
 * Builds lookup tables once per process from the device definition XMLs that DeviceXmlResources
 * lists and supplies. It keys them by a 16-bit device class and answers name and amplifier-flag
 * queries from them. The private constructor reads each listed file, takes the attributes of every
 * "device" element and fills three dictionaries that only the constructor writes to. The query
 * methods clear the low four bits of the caller's class before looking it up, so variants within
 * one group of 16 share an entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CalveZa
{

    /// <summary>
    /// Static device information class.
    /// This class extracts all device information from the available XMLs.
    /// </summary>
    class CalderixDeviceInformation
    {
        private static object sync = new object();
        /// <summary>
        /// Marked volatile so the unlocked first check in Instance sees a fully constructed object
        /// under double-checked locking.
        /// </summary>
        private static volatile CalderixDeviceInformation instance;
        /// <summary>
        /// Gets the singleton instance of the CalderixDeviceInformation class.
        /// </summary>
        public static CalderixDeviceInformation Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        // The second check inside the lock keeps two threads that both passed the
                        // first check from each building an instance.
                        if (instance == null)
                            instance = new CalderixDeviceInformation();
                    }
                }
                return instance;
            }
        }

        private Dictionary<ushort, string> deviceNames = new Dictionary<ushort, string>();
        private Dictionary<ushort, bool> deviceAmpSetup = new Dictionary<ushort, bool>();
        private Dictionary<ushort, bool> deviceAmpMeasure = new Dictionary<ushort, bool>();

        private CalderixDeviceInformation()
        {
            foreach (string s in DeviceXmlResources.GetDeviceResourceNames())
            {
                XmlTextReader reader;
                try
                {
                    reader = new XmlTextReader(DeviceXmlResources.Data(s));
                    reader.XmlResolver = null;
                    // Only the setup and the first Read are inside the try, so a file that fails
                    // to open or start is skipped, while errors in later reads are not caught
                    // here.
                    reader.Read();
                }
                catch
                {
                    reader = null;
                }

                if (reader != null)
                {
                    // These are set once per file, not per element, so a later device element that
                    // lacks an attribute keeps the earlier element's value.
                    string name = "";
                    bool flagAmpSetup = false;
                    bool flagAmpMeasure = false;
                    ushort deviceClass = 0;
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "device")
                            {
                                while (reader.MoveToNextAttribute())
                                {
                                    // The class is parsed as hexadecimal, so "1A20" becomes 0x1A20
                                    // (6688).
                                    if (reader.Name == "class") deviceClass = Convert.ToUInt16(reader.Value, 16);
                                    if (reader.Name == "name") name = reader.Value.Trim();
                                    if (reader.Name == "amp_setup") flagAmpSetup = Convert.ToBoolean(reader.Value);
                                    if (reader.Name == "amp_measure") flagAmpMeasure = Convert.ToBoolean(reader.Value);
                                }
                                // Dictionary.Add throws if the same class appears twice.
                                if (deviceClass > 0 && name != "")
                                    deviceNames.Add(deviceClass, name);
                                // Only true flags are stored, so a missing key means false.
                                if (flagAmpSetup)
                                    deviceAmpSetup.Add(deviceClass, flagAmpSetup);
                                if (flagAmpMeasure)
                                    deviceAmpMeasure.Add(deviceClass, flagAmpMeasure);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the device of the specified device class has an amplifier setup
        /// </summary>
        public bool HasAmplifierSetup(int deviceClass)
        {
            // For example, 0x31A27 masked gives 0x31A20, and the cast keeps the low 16 bits,
            // giving 0x1A20.
            ushort c = (ushort)(deviceClass & (0xffffFFF0));
            return deviceAmpSetup.ContainsKey(c) && deviceAmpSetup[c];
        }
        
        /// <summary>
        /// Determines whether the device of the specified device class has an amplifier 
        /// measurement application
        /// </summary>
        public bool HasAmplifierMeasurement(int deviceClass)
        {
            ushort c = (ushort)(deviceClass & (0xffffFFF0));
            return deviceAmpMeasure.ContainsKey(c) && deviceAmpMeasure[c];
        }

        /// <summary>
        /// Returns the name of the device with the specified device class.
        /// </summary>
        public string GetDeviceName(int deviceClass)
        {
            ushort c = (ushort)(deviceClass & (0xffffFFF0));
            // Returns null when no name was recorded for the masked class.
            if (deviceNames.ContainsKey(c)) return deviceNames[c];
            return null;
        }
    }
}
