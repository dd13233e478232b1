using System.Drawing;

namespace Calderix.GUI
{
    /// <summary>
    /// The program's status colours: green for ok, orange for a warning, red for a fault, blue for
    /// actions and progress, gray for inactive parts.
    /// </summary>
    public static class CalteZaColor
    {
        public static readonly Color Red = Color.FromArgb(220, 50, 40);
        public static readonly Color Green = Color.FromArgb(60, 170, 70);
        public static readonly Color Orange = Color.FromArgb(240, 150, 30);
        public static readonly Color Blue = Color.FromArgb(50, 110, 200);
        public static readonly Color Gray = Color.FromArgb(128, 128, 128);
    }
}
