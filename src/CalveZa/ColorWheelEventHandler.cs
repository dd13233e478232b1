
/*
 * Declares the handler signature for events that carry ColorWheelEventArgs.
 */
namespace CalveZa {
    public delegate void ColorWheelEventHandler(object sender, ColorWheelEventArgs e);
}
