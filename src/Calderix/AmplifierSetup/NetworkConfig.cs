/*
 * Stores one setting, the communication name, in an XML file at the user's roaming application
 * data folder, under Calderix Audio AG and then the given folder. The constructor sets the
 * default, then overwrites it from the file when present, swallowing any read error. SaveToFile
 * writes Name back to the same path, and ExceptionMessage reports why the latest save failed.
 */
using System;
using System.IO;
using System.Xml;

namespace Calderix.AmplifierSetup
{
    class NetworkConfig
    {
        private string folder;
        private string fileName;
        public string Name;

        private string execptionMessage;

        /// <summary>
        /// Set to the default values
        /// </summary>
        public void SetToDefaultValues()
        {
            // Kept when the file is missing, unreadable or has no name attribute on a
            // communication node.
            Name = "usb";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">filename without folder</param>
        public NetworkConfig(string folder, string fileName)
        {
            this.folder = folder;
            this.fileName = fileName;
            // Set Default-Values
            SetToDefaultValues();

            // Set at the first node named application and never reset, so communication nodes
            // count only after one.
            bool ApplicationTagFound = false;

            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string fullname = path + @"\Calderix Audio AG\" + folder + @"\" + fileName;

            if (File.Exists(fullname))
            {
                XmlTextReader reader = null;
                try
                {
                    reader = new XmlTextReader(fullname);
                    // A file with a DTD then throws, and the empty catch keeps whatever Name held
                    // at that point.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;

                    while (reader.Read())
                    {
                        if (reader.Name == "application")
                        {
                            ApplicationTagFound = true;
                        }
                        if ((ApplicationTagFound) && (reader.Name == "communication"))
                        {
                            // All attributes are scanned; with several name attributes or
                            // communication nodes, the last value read wins.
                            while (reader.MoveToNextAttribute())
                            {
                                if (reader.Name == "name")
                                {
                                    Name = reader.Value;
                                }
                            }
                        }
                    }
                }
                catch { }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
        }



        public bool SaveToFile()
        {
            bool saveOk = false;
            // Cleared first so an earlier failure's message does not outlive a later success.
            execptionMessage = null;

            // Without a file name nothing is written, false returns and ExceptionMessage stays
            // null.
            if (fileName != null)
            {
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    path += @"\Calderix Audio AG";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    path += @"\" + folder;
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    // Replaces any existing file with an application element holding a
                    // communication element whose name attribute is Name, the shape the
                    // constructor reads.
                    XmlTextWriter writer = new XmlTextWriter(path + @"\" + fileName, System.Text.Encoding.UTF8);
                    writer.Formatting = System.Xml.Formatting.Indented;

                    writer.WriteStartDocument();
                    writer.WriteStartElement("application");
                    writer.WriteStartElement("communication");
                    writer.WriteStartAttribute("name");
                    writer.WriteValue(Name);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                    writer.Close();

                    saveOk = true;
                }
                catch (Exception e)
                {
                    execptionMessage = e.Message;
                }
            }

            return saveOk;
        }

        /// <summary>
        /// Null after a successful save; otherwise the message of the exception that stopped the
        /// last save.
        /// </summary>
        public string ExceptionMessage
        {
            get { return execptionMessage; }
        }
    }
}
