using System;
using System.Windows.Forms;
using Calderix.GUI;

namespace Calderix.Remote
{
    /// <summary>
    /// Picks the user interface language among the codes the caller offers. NewLanguage is the
    /// chosen code; the caller stores it and it takes effect at the next start.
    /// </summary>
    public partial class SelectLanguageWindow : Form
    {
        public SelectLanguageWindow(Dict dict, string currentLanguage, string[] languages)
        {
            InitializeComponent();

            // The menu text that opens the dialog, without its trailing dots.
            this.Text = dict.Get(111).TrimEnd('.');
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);

            foreach (string code in languages)
            {
                LanguageEntry entry = new LanguageEntry(code);
                comboBoxLanguage.Items.Add(entry);
                if (code == currentLanguage)
                    comboBoxLanguage.SelectedItem = entry;
            }
            if (comboBoxLanguage.SelectedItem == null && comboBoxLanguage.Items.Count > 0)
                comboBoxLanguage.SelectedIndex = 0;
        }

        public string NewLanguage
        {
            get { return ((LanguageEntry)comboBoxLanguage.SelectedItem).Code; }
        }

        /// <summary>
        /// A language code with the name of the language in that language.
        /// </summary>
        private class LanguageEntry
        {
            private string code;

            public LanguageEntry(string code)
            {
                this.code = code;
            }

            public string Code
            {
                get { return code; }
            }

            public override string ToString()
            {
                switch (code)
                {
                    case "ENU": return "English";
                    case "DEU": return "Deutsch";
                    case "FRA": return "Français";
                    case "NOR": return "Norsk";
                    case "CHS": return "中文";
                    case "FIN": return "Suomi";
                    case "PLK": return "Polski";
                    default: return code;
                }
            }
        }
    }
}
