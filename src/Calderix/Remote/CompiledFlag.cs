/*
 * Names four kinds of compiled output, with default values 0 through 3.
 */
namespace Calderix.Remote
{
    public enum CompiledFlag
    {
        image, 
        eef,
        fwpack,
        device
    }
}
