/*
 * Loads the communication name from an XML file under the user's application data folder and falls
 * back to "usb". The constructor does all the work: defaults are set first, so a missing file, a
 * read error or a file without the attribute leaves "usb" in place.
 */
using System;
using System.IO;
using System.Xml;

namespace CalveZa
{

    class NetworkConfig
    {

        private string folder;

        private string fileName;

        public string Name;

        public void SetToDefaultValues()
        {
            Name = "usb";
        }

        public NetworkConfig(string folder, string fileName)
        {
            this.folder = folder;
            this.fileName = fileName;
            SetToDefaultValues();
            bool foundApp = false;
            string path_default = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string path = path_default + "\\Calderix Audio AG\\" + folder + "\\" + fileName;
            if (File.Exists(path))
            {
                XmlTextReader xmlRead = null;
                try
                {
                    xmlRead = new XmlTextReader(path);
                    // A null resolver stops the reader from fetching external resources that the
                    // file references.
                    xmlRead.XmlResolver = null;
                    while (xmlRead.Read())
                    {
                        if (xmlRead.Name == "application")
                        {
                            // The flag is never reset, so once any node named application has been
                            // read, its end tag included, every later communication node counts.
                            foundApp = true;
                        }
                        if (foundApp == true)
                        {
                            if (xmlRead.Name == "communication")
                            {
                                while (xmlRead.MoveToNextAttribute())
                                {
                                    string name = xmlRead.Name;
                                    switch (name)
                                    {
                                        case "name":
                                            // If several communication nodes carry a name
                                            // attribute, the last one read wins.
                                            Name = xmlRead.Value;
                                            break;
                                    }
                                }
                            }

                        }
                    }
                }
                catch { }
                finally
                {
                    if(xmlRead != null) xmlRead.Close();
                }
            }
        }
    }
}
