using System.Windows.Forms;

namespace Calderix.Communication
{
    /// <summary>
    /// Asks for the timeout offset in ms that is added to every answer timeout of the selected
    /// nodes (for slow links).
    /// </summary>
    public partial class SetTimeoutOffsetDialog : Form
    {
        public SetTimeoutOffsetDialog()
        {
            InitializeComponent();
        }

        public int Value
        {
            get { return (int)numericOffset.Value; }
        }
    }
}
