namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Gibt einem Gerät eine neue Adresse. Das Paket geht an die alte Adresse, von der auch die
    /// Antwort kommt.
    /// </summary>
    public class DeviceSetNewAddress : DataPackage
    {
        /// <summary>
        /// Gibt einem Gerät eine neue Adresse.
        /// </summary>
        /// <param name="oldDeviceAddr">Bisherige Adresse (Ziel)</param>
        /// <param name="newDeviceAddr">Neue Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public DeviceSetNewAddress(int oldDeviceAddr, int newDeviceAddr, int retry, int send_id)
            : base(oldDeviceAddr, CommandId.DeviceSetNewAddress, (byte)newDeviceAddr, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            Flags = DataFlowFlags.ALLOW_TO_MERGE;
        }
    }
}
