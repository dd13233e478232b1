/*
 * Two filter directions: a high-pass and a low-pass variant.
 */
namespace Calderix.Communication.Types
{
    public enum XoverType
    {
        HighPass,
        LowPass,
    }
}
