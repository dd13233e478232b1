using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Sets, deletes or resets the password lock of a device. Each call stores the action and
    /// marks it changed, so the send loop sends it once; the resulting state is read with
    /// PasswordLockStatus. It holds no device value, so readback status is ignored.
    /// </summary>
    public class PasswordLockControl : DataType
    {
        public const int MaxPasswordLength = 16;

        public const int ActionNone = 0;
        public const int ActionSet = 1;
        public const int ActionDelete = 2;
        public const int ActionReset = 3;

        public PasswordLockControl(int deviceAddr)
            : base(typeof(SetPasswordLockControl), typeof(GetPasswordLockControl), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.password = "";
        }

        private int action;
        public int Action
        {
            get { return action; }
        }

        private string password;
        public string Password
        {
            get { return password; }
        }

        private bool allowUserPresetLoading;
        public bool AllowUserPresetLoading
        {
            get { return allowUserPresetLoading; }
        }

        /// <summary>
        /// Locks the device with password (cut to 16 characters); allowUserPresetLoading keeps
        /// loading user presets possible while locked.
        /// </summary>
        public void SetPasswordLock(string password, bool allowUserPresetLoading)
        {
            setAction(ActionSet, password, allowUserPresetLoading);
        }

        /// <summary>
        /// Unlocks the device; the device checks the password.
        /// </summary>
        public void DeletePasswordLock(string password)
        {
            setAction(ActionDelete, password, false);
        }

        /// <summary>
        /// Removes the lock without a password.
        /// </summary>
        public void ResetPasswordLock()
        {
            setAction(ActionReset, "", false);
        }

        private void setAction(int action, string password, bool allowUserPresetLoading)
        {
            if (password == null)
            {
                password = "";
            }
            if (password.Length > MaxPasswordLength)
            {
                password = password.Substring(0, MaxPasswordLength);
            }
            lock (lockObject)
            {
                this.action = action;
                this.password = password;
                this.allowUserPresetLoading = allowUserPresetLoading;
                this.Changed = true;
            }
            this.emitNewData();
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        /// <summary>
        /// A reply carries nothing to keep; it only raises NewData.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            if (!(data is PasswordLockControl)) return;

            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "password lock control";
        }
    }
}
