using System;
using System.Windows.Forms;

namespace Calderix.GUI
{
    /// <summary>
    /// Edits one name (device alias, channel name, remote switch name). NewName is the trimmed
    /// text; OK is enabled only while it is not empty.
    /// </summary>
    public partial class EditName : Form
    {
        private string name;

        public EditName(string name, Dict dict)
        {
            this.name = name;

            InitializeComponent();

            // The menu text that opens the dialog, without its trailing dots.
            this.Text = dict.Get(166).TrimEnd('.');
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);
        }

        public string NewName
        {
            get { return textBoxName.Text.Trim(); }
        }

        private void EditName_Load(object sender, EventArgs e)
        {
            textBoxName.Text = name;
            textBoxName.SelectAll();
            // An empty name raises no TextChanged.
            buttonOk.Enabled = NewName != "";
        }

        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            buttonOk.Enabled = NewName != "";
        }
    }
}
