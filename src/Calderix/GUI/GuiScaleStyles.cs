/*
 * Enumerations selecting how a fader scale is drawn and how adjustment values are mapped.
 */
namespace Calderix.GUI
{
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public enum GuiFaderScaleDrawStyle
    {
        None,
        EQ,
        Gain
    }

    public enum GuiAdjustScale
    {
        Lin,
        Log,
        Scaled
    }
}
