using System.Collections.Generic;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Shows a list of messages, one a line, under the given title (e.g. the reasons why the remote
    /// setup can't be saved or written).
    /// </summary>
    public partial class MessageDialog : Form
    {
        public MessageDialog(string title, List<string> messages)
        {
            InitializeComponent();

            this.Text = title;
            textBoxMessages.Lines = messages.ToArray();
        }
    }
}
