using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Shown after the reset was sent; the lock status is read again once it is closed.
    /// </summary>
    public partial class PasswordResetContinueDialog : Form
    {
        public PasswordResetContinueDialog()
        {
            InitializeComponent();
        }
    }
}
