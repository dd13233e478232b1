using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Asks before the password lock of the selected devices is reset; OK resets.
    /// </summary>
    public partial class PasswordResetDialog : Form
    {
        public PasswordResetDialog()
        {
            InitializeComponent();
        }
    }
}
