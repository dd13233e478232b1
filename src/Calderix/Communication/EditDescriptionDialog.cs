using System.Windows.Forms;

namespace Calderix.Communication
{
    /// <summary>
    /// Edits the description of a node in the node configuration.
    /// </summary>
    public partial class EditDescriptionDialog : Form
    {
        public EditDescriptionDialog(string description)
        {
            InitializeComponent();
            textBoxDescription.Text = description == null ? "" : description;
        }

        public string Description
        {
            get { return textBoxDescription.Text; }
        }
    }
}
