namespace Calderix.Firmware.InputStatus
{
    /// <summary>
    /// Status eines AES Eingangs, wie Controls.GetAesStatus ihn liefert (-1: noch nicht gelesen).
    /// </summary>
    public static class AESStatus
    {
        public const int AESLocked = 0;
        public const int AESNonLocked = 1;
    }
}
