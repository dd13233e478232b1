/*
 * Handler signature for events that pass a text in NotificationEventArgs.
 */
namespace CalveZa
{
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);
}
