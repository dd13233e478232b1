using System;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Asks for the password that locks the selected devices, typed twice, and whether user
    /// presets may still be loaded while locked. Both are read after OK.
    /// </summary>
    public partial class PasswordLockDialog : Form
    {
        public PasswordLockDialog()
        {
            InitializeComponent();

            // The device keeps at most this many characters.
            textBoxPassword.MaxLength = PasswordLockControl.MaxPasswordLength;
            textBoxConfirm.MaxLength = PasswordLockControl.MaxPasswordLength;
        }

        public string PasswordString
        {
            get { return textBoxPassword.Text; }
        }

        public bool AllowUserPresetLoading
        {
            get { return checkBoxAllowUserPresetLoading.Checked; }
        }

        /// <summary>
        /// OK needs a password and the same text in the confirm box.
        /// </summary>
        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            buttonOk.Enabled = textBoxPassword.Text != "" && textBoxPassword.Text == textBoxConfirm.Text;
        }
    }
}
