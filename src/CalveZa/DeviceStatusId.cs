namespace CalveZa
{
    /// <summary>
    /// Netzwerkstatus eines Geräts (ComDeviceStatus.GetStatusId): so zeigt ihn die Geräteliste
    /// als Online, Check und Offline.
    /// </summary>
    public static class DeviceStatusId
    {
        public const int Online = 0;
        public const int Check = 1;
        public const int Offline = 2;
    }
}
