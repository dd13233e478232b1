/*
 * Reports a device's password lock state as two flags, set only by the constructor and by Load.
 * Load copies both flags from a reply under the lock and raises NewData. Unlike the read-only
 * network types, it does not set ignoreReadBackStatus.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Whether the device is locked with a password, and whether user presets may still be
    /// loaded while it is. Read only.
    /// </summary>
    public class PasswordLockStatus : DataType
    {
        /// <summary>
        /// Both command slots name ReadPasswordLockStatus, so there is no set command.
        /// </summary>
        public PasswordLockStatus(int deviceAddr, bool locked, bool allowUserPresetLoading)
            : base(typeof(ReadPasswordLockStatus), typeof(ReadPasswordLockStatus), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.locked = locked;
            this.allowUserPresetLoading = allowUserPresetLoading;
        }

        private bool locked;
        public bool Locked
        {
            get { return locked; }
        }

        private bool allowUserPresetLoading;
        public bool AllowUserPresetLoading
        {
            get { return allowUserPresetLoading; }
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            PasswordLockStatus status = data as PasswordLockStatus;
            if (status == null) return;

            lock (lockObject)
            {
                this.locked = status.Locked;
                this.allowUserPresetLoading = status.AllowUserPresetLoading;
            }
            // Raised once, after both flags are copied, so handlers of this call see the pair
            // together.
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "password lock status";
        }

        /// <summary>
        /// The status as the advanced settings grid shows it.
        /// </summary>
        public override string ToString()
        {
            if (!locked)
            {
                return "Unlocked";
            }
            // AllowUserPresetLoading only shows while locked: unlocked with the flag true still
            // prints Unlocked.
            return allowUserPresetLoading ? "Locked (user presets allowed)" : "Locked";
        }
    }
}
