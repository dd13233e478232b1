/*
 * Declares a delegate for widget-moved events, an enumeration of function status categories from
 * routing to generator, and a data copy delegate with its copy-or-paste operation kind.
 */
namespace Calderix.GUI
{
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    public delegate void GuiWidgetMovedHandler(object sender, GuiWidgetMovedEventArgs e);
    public enum FunctionStatusType
    {
        None,
        Status,
        Routing,
        Equalizer,
        Dynamic,
        Delay,
        Xover,
        Generator
    }
    public delegate void DataCopyHandler(object sender, DataCopyEventArgs e);
    public enum DataCopyType
    {
        Copy,
        Paste
    }
}
