using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetPasswordLockControl : DataPackage
    {
        /// <summary>
        /// Setzt eine Aktion der Passwort Sperre (SetPasswordLockControl).
        /// </summary>
        /// <param name="passwordLockControl">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetPasswordLockControl(PasswordLockControl passwordLockControl, int retry, int send_id)
            : base(passwordLockControl.DeviceAddr, CommandId.SetPasswordLockControl, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)passwordLockControl.DspAddrMsb;
            addr_lsb = (byte)passwordLockControl.DspAddrLsb;
            data = new byte[18];
            data[0] = (byte)passwordLockControl.Action;
            data[1] = Payload.Bool(passwordLockControl.AllowUserPresetLoading);
            Payload.PutText(data, 2, PasswordLockControl.MaxPasswordLength, passwordLockControl.Password);
        }
    }
}
