using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetPasswordLockControl : DataPackage
    {
        /// <summary>
        /// Fordert eine Aktion der Passwort Sperre an (GetPasswordLockControl); die Antwort entschlüsselt DecodedPasswordLockControl.
        /// </summary>
        /// <param name="passwordLockControl">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetPasswordLockControl(PasswordLockControl passwordLockControl, int retry, int send_id)
            : base(passwordLockControl.DeviceAddr, CommandId.GetPasswordLockControl, retry, send_id)
        {
            decoder = typeof(DecodedPasswordLockControl);
            addr_msb = (byte)passwordLockControl.DspAddrMsb;
            addr_lsb = (byte)passwordLockControl.DspAddrLsb;
        }
    }
}
