using System.Windows.Forms;

namespace CalveZa
{
    /// <summary>
    /// Console window for communication notifications. It lives as long as the main window, which
    /// owns it, so closing it by the user only hides it.
    /// </summary>
    public partial class Notification : Form
    {
        public Notification()
        {
            InitializeComponent();
        }

        private void Notification_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
