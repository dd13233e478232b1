/*
 * Three choices for a command's function, with Default as the zero value.
 */
namespace Calderix.Remote
{
    public enum RemoteCommandFunction
    {
        Default,
        Volume,
        Mute
    }
}
