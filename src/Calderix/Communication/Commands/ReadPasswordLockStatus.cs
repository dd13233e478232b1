using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadPasswordLockStatus : DataPackage
    {
        /// <summary>
        /// Liest den Status der Passwort Sperre (ReadPasswordLockStatus); die Antwort entschlüsselt DecodedPasswordLockStatus. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="passwordLockStatus">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadPasswordLockStatus(PasswordLockStatus passwordLockStatus, int retry, int send_id)
            : base(passwordLockStatus.DeviceAddr, CommandId.ReadPasswordLockStatus, retry, send_id)
        {
            decoder = typeof(DecodedPasswordLockStatus);
            addr_msb = (byte)passwordLockStatus.DspAddrMsb;
            addr_lsb = (byte)passwordLockStatus.DspAddrLsb;
        }
    }
}
