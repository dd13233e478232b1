using System.Drawing;

namespace Calderix.GUI
{
    /// <summary>
    /// The images a status toggle shows for one status: on while its window is open, off
    /// otherwise.
    /// </summary>
    public class StatusToggleState
    {
        private int statusId;
        private Image on;
        private Image off;

        public StatusToggleState(int sId, Image on, Image off)
        {
            this.statusId = sId;
            this.on = on;
            this.off = off;
        }

        public int StatusId
        {
            get { return statusId; }
        }

        public Image On
        {
            get { return on; }
        }

        public Image Off
        {
            get { return off; }
        }
    }
}
