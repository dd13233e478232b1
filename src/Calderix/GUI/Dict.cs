using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Calderix.GUI
{
    /// <summary>
    /// The texts of one language. They come from the embedded file lang/CODE.txt (CODE as stored in
    /// fas.ini, e.g. ENU or DEU); a language without a file of its own uses the English one. Each
    /// line is "key=text", where key is a text number or an enum value named "Type.Value", and "\n"
    /// in a text stands for a line break.
    /// </summary>
    public class Dict
    {
        /// <summary>
        /// Texts of the speaker load dialog.
        /// </summary>
        public enum Entry
        {
            MSG_LOAD_SPEAKER_DIALOG_INFO1,
            MSG_LOAD_SPEAKER_DIALOG_INFO2,
            DIDCTIONARY_daten_aus_datei_laden,
            DIDCTIONARY_schliessen,
            DIDCTIONARY_oeffnen,
            DIDCTIONARY_speakerdatenbank
        }

        private const string DefaultLanguage = "ENU";
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public Dict(string currentLanguage)
        {
            if (String.IsNullOrEmpty(currentLanguage) || !load(currentLanguage.Trim()))
            {
                load(DefaultLanguage);
            }
        }

        /// <summary>
        /// Returns the text of a number or of an enum value (MessageID, Translate_Sentences,
        /// Dict.Entry). An unknown key gives "#key", so a missing text shows where it belongs.
        /// </summary>
        public string Get(object id)
        {
            string key;
            if (id is Enum)
            {
                key = id.GetType().Name + "." + id.ToString();
            }
            else
            {
                key = Convert.ToString(id, System.Globalization.CultureInfo.InvariantCulture);
            }

            string text;
            if (texts.TryGetValue(key, out text))
            {
                return text;
            }
            return "#" + key;
        }

        private bool load(string code)
        {
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("CalveZa.lang." + code + ".txt");
            if (s == null)
            {
                return false;
            }

            using (StreamReader reader = new StreamReader(s, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0 || line[0] == '#')
                    {
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        string key = line.Substring(0, eq).Trim();
                        texts[key] = line.Substring(eq + 1).Replace("\\n", "\n");
                    }
                }
            }
            return true;
        }
    }
}
