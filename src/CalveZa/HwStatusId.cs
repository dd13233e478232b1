namespace CalveZa
{
    /// <summary>
    /// Hardwarestatus eines Geräts (ComDeviceStatus.GetHwStatusId, Controls.GetStatusId): so zeigt
    /// ihn die Geräteliste als loading..., OK, Check und Failure.
    /// </summary>
    public static class HwStatusId
    {
        public const int Unknown = -1;
        public const int Ok = 0;
        public const int Warning = 1;
        public const int Error = 2;
    }
}
