using System.Windows.Forms;
using Calderix.GUI;

namespace Calderix.SpeakerArray
{
    /// <summary>
    /// Asks for the distance in metres between neighbouring speakers of a sub-array, shown on the
    /// distance picture. The caller checks the range it accepts.
    /// </summary>
    public partial class SpeakerDistance : Form
    {
        public SpeakerDistance(Dict dict)
        {
            InitializeComponent();

            pictureBoxDistance.Image = CalveZa.Properties.Resources.distance;
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);
        }

        public double Distance
        {
            get { return (double)numericDistance.Value; }
        }
    }
}
