namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Fragt die Geräteinfo direkt beim Gerät an einer Adresse ab, auch wenn dort noch kein Gerät
    /// bekannt ist (Suche nach Geräten für das Firmware Update). Die Antwort ist ein
    /// DecodedDeviceInfo.
    /// </summary>
    public class GetRealDeviceInfo : GetDeviceInfo
    {
        /// <summary>
        /// Fragt die Geräteinfo an einer Adresse ab.
        /// </summary>
        /// <param name="deviceAddr">Ziel Adresse</param>
        /// <param name="retry">Sendversuche</param>
        public GetRealDeviceInfo(int deviceAddr, int retry)
            : base(deviceAddr, retry, 0)
        {
        }
    }
}
