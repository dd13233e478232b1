using System;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Asks for the password that unlocks the selected devices; PasswordString gives it after OK.
    /// </summary>
    public partial class PasswordUnlockDialog : Form
    {
        public PasswordUnlockDialog()
        {
            InitializeComponent();

            textBoxPassword.MaxLength = PasswordLockControl.MaxPasswordLength;
        }

        public string PasswordString
        {
            get { return textBoxPassword.Text; }
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            buttonOk.Enabled = textBoxPassword.Text != "";
        }
    }
}
