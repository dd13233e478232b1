/*
 * Collects one device's advanced settings from a mixed list of data objects and offers them as
 * feature flags, display strings and get/set calls. The constructor sorts the list by runtime type
 * into one field per feature. A feature that is missing leaves its field null. The Supports and
 * Available properties report that case, the getters fall back to "-", false or -1, and the
 * setters do nothing. Change notifications from the password lock status object are re-raised
 * through this class's NewData event.
 */
using Calderix.Communication.Types;
using System;
using System.Collections.Generic;

namespace CalveZa.AdvancedSettings
{
    class AdvancedSettingsData
    {
        /// <summary>
        /// Each feature field stays null when the constructor's list held no object of that type,
        /// and every accessor below checks for that before use.
        /// </summary>
        private int deviceAddr;
        private string name, alias;
        private ErrorConfig errorConfig;
        private AutoPowerSave autoPowerSave;
        private SwitchConfiguration switch1;
        private SwitchConfiguration switch2;
        private PasswordLockControl passwordLockControl;
        private PasswordLockStatus passwordLockStatus;

        /// <summary>
        /// These flags only test whether the constructor found the matching object.
        /// SupportsSwitchConfiguration looks at switch 1 alone, so switch 2 needs Switch2Available.
        /// </summary>
        public bool SupportsPilotToneConfig {
            get
            {
                return errorConfig != null;
            }
        }
        public bool SupportsAutoPowerSave
        {
            get
            {
                return autoPowerSave != null;
            }
        }
        public bool SupportsSwitchConfiguration
        {
            get
            {
                return switch1 != null;
            }
        }
        public bool SupportsPasswordLockControl
        {
            get
            {
                return passwordLockControl != null;
            }
        }

        public AdvancedSettingsData(int deviceAddr, string name, string alias, List<DataType> data)
        {
            this.deviceAddr = deviceAddr;
            this.name = name;
            this.alias = alias;

            // Each entry is tested against every type on its own, and a later entry of the same
            // type replaces an earlier one, so the last match in the list is the one kept.
            foreach (DataType dt in data)
            {
                if (dt is ErrorConfig)
                {
                    errorConfig = (ErrorConfig)dt;
                }
                if (dt is AutoPowerSave)
                {
                    this.autoPowerSave = (AutoPowerSave)dt;
                }
                if (dt is SwitchConfiguration)
                {
                    // Switch objects are told apart by DspAddrMsb: 1 fills switch1, 2 fills
                    // switch2, and any other value is dropped.
                    if (dt.DspAddrMsb == 1)
                    {
                        switch1 = (SwitchConfiguration)dt;
                    }
                    if (dt.DspAddrMsb == 2)
                    {
                        switch2 = (SwitchConfiguration)dt;
                    }
                }
                if (dt is PasswordLockControl)
                {
                    this.passwordLockControl = (PasswordLockControl)dt;
                }
                if (dt is PasswordLockStatus)
                {
                    this.passwordLockStatus = (PasswordLockStatus)dt;
                    // The handler forwards this status object's updates to this instance's NewData
                    // event.
                    this.passwordLockStatus.NewData += new EventHandler(passwordLockStatus_NewData);
                }
            }
           
        }

        public event EventHandler NewData;

        /// <summary>
        /// Re-raises with the original sender, so handlers receive the status object rather than
        /// this class. The null-conditional call does nothing when no one has subscribed.
        /// </summary>
        void passwordLockStatus_NewData(object sender, EventArgs e)
        {
            NewData?.Invoke(sender, e);
        }

        public int DeviceAddr
        {
            get
            {
                return deviceAddr;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Alias
        {
            get
            {
                return alias;
            }
        }

        /// <summary>
        /// Gibt einen String zurück, der ausdrückt ob die Endstufe im Falle eines Lautsprecher
        /// Fehlers (Pilotton fehler) mit einem Error im Status reagiert. 
        /// </summary>
        public string GetErrorOnPilotToneFaultString()
        {
            string result = "-";
            if (errorConfig != null)
            {
                if (errorConfig.On)
                {
                    result = "yes";
                }
                else
                {
                    result = "no";
                }
            }
            return result;
        }

        public string GetAutoPowerSaveString()
        {
            string result = "-";
            if (autoPowerSave != null)
            {
                result = AutoPowerSaveTime.GetTimeString(autoPowerSave.Time);
            }
            return result;
        }

        public bool GetErrorOnPilotToneFault()
        {
            bool result = false;
            if (errorConfig != null)
            {
                result = errorConfig.On;
            }
            return result;
        }

        public int GetAutoPowerSaveTime()
        {
            // -1 signals that the device has no auto power save object, because no stored time
            // could be read.
            int result = -1;
            if (autoPowerSave != null) { 
                result = autoPowerSave.Time;
            }             
            return result;
        }

        public void SetAutoPowerSaveTime(int time)
        {
            // Without an auto power save object the call is silently ignored; the same holds for
            // the pilot tone setter below.
            if (autoPowerSave != null) {
                autoPowerSave.Time = time; 
            }            
        }

        public void SetErrorOnPilotToneFault(bool enabled)
        {
            if (errorConfig != null)
            {
                errorConfig.On = enabled;
            }
        }


        /// <summary>
        /// "-" marks a device with no switch 1 object, which is distinct from a present but
        /// inactive switch ("Disabled").
        /// </summary>
        public string GetSwitch1String() {
            string result = "-";
            if (switch1 != null) {
                result = getSwitchString(switch1);
            }
            return result;
        }

        public string GetSwitch2String()
        {
            string result = "-";
            if (switch2 != null)
            {
                result = getSwitchString(switch2);
            }
            return result;
        }

        /// <summary>
        /// Builds "close / open" text from the switch's two command/value pairs. For example, close
        /// command 5 with value 3 and open command 0 gives "P3 / -", and both commands 0 give
        /// "Disabled".
        /// </summary>
        private string getSwitchString(SwitchConfiguration sw)
        {
            // "undefined" is returned when neither side uses a command that this method
            // recognises.
            string result = "undefined";
            // Wenn Close e Open Command 0, dann ist der Switch in diesem Gerät nicht aktiv
            if (sw.CloseCommand == 0 && sw.OpenCommand == 0)
            {
                return "Disabled";
            }

            bool configIsOk = false;
            string closeAction = "?";
            string openAction = "?";

            // Command 0 shows "-" and command 5 shows "P" plus the value. Command 12 maps value 0
            // to "ON", value 1 to "OFF" and any other value to "?". Any other command leaves "?"
            // and does not mark the config as valid.
            if (sw.CloseCommand == 0)
            {
               closeAction = "-";
            }
            else if (sw.CloseCommand == 5)
            {
                closeAction = String.Format("P{0}", sw.CloseValue);
                configIsOk = true;
            }
            else if (sw.CloseCommand == 12)
            {
                if (sw.CloseValue == 0)
                {
                    closeAction = "ON";
                }
                else if(sw.CloseValue == 1)
                {
                    closeAction = "OFF";
                }
                else
                {
                    closeAction = "?";
                }
                configIsOk = true;
            }

            if (sw.OpenCommand == 0)
            {
                openAction = "-";
            }
            else if (sw.OpenCommand == 5)
            {
                openAction = String.Format("P{0}", sw.OpenValue);
                configIsOk = true;
            }
            else if (sw.OpenCommand == 12)
            {
                if (sw.OpenValue == 0)
                {
                    openAction = "ON";
                }
                else if (sw.OpenValue == 1)
                {
                    openAction = "OFF";
                }
                else
                {
                    openAction = "?";
                }
                configIsOk = true;
            }

            // One recognised side is enough. Close command 5 with value 3 and open command 7 gives
            // "P3 / ?", while close command 7 with open command 0 gives "undefined".
            if (configIsOk)
            {
                result = String.Format("{0} / {1}", closeAction, openAction);
            }
            return result;
        }

        /// <summary>
        /// Passes all four numbers unchanged to the switch object; with no switch 1 the call does
        /// nothing.
        /// </summary>
        public void SetSwitch1Config(int closeCommand, int closeValue, int openCommand, int openValue)
        {
            if (switch1 != null)
            {
                switch1.SetCommands(closeCommand, closeValue, openCommand, openValue);
            }
        }

        public void SetSwitch2Config(int closeCommand, int closeValue, int openCommand, int openValue)
        {
            if (switch2 != null)
            {
                switch2.SetCommands(closeCommand, closeValue, openCommand, openValue);
            }
        }

        /// <summary>
        /// The ref values are written only when the switch exists. Otherwise the caller's initial
        /// values come back unchanged, so callers should preset them to something meaningful.
        /// </summary>
        public void GetSwitch1Config(ref int closeCommand, ref int closeValue, ref int openCommand, ref int openValue)
        {
            if (switch1 != null)
            {
                closeCommand = switch1.CloseCommand;
                closeValue = switch1.CloseValue;
                openCommand = switch1.OpenCommand;
                openValue = switch1.OpenValue;
            }
        }

        public void GetSwitch2Config(ref int closeCommand, ref int closeValue, ref int openCommand, ref int openValue)
        {
            if (switch2 != null)
            {
                closeCommand = switch2.CloseCommand;
                closeValue = switch2.CloseValue;
                openCommand = switch2.OpenCommand;
                openValue = switch2.OpenValue;
            }
        }

        public bool Switch1Available
        {
            get {
                return switch1 != null;
            }
        }

        public bool Switch2Available
        {
            get {
                return switch2 != null;
            }
        }

        /// <summary>
        /// The text form is just the decimal device address, for example "17" for address 17.
        /// </summary>
        public override string ToString()
        {
            return this.deviceAddr.ToString();
        }

        /// <summary>
        /// Availability is judged by the control object, but the value is read from the status
        /// object. Both must therefore have been in the constructor's list; the same applies to the
        /// next two methods.
        /// </summary>
        public bool GetLock()
        {
            if (passwordLockControl != null)
            {
                return passwordLockStatus.Locked;
            }
            return false;
        }

        public bool GetAllowUserPresetLoading()
        {
            if (passwordLockControl != null)
            {
                return passwordLockStatus.AllowUserPresetLoading;
            }
            return false;
        }

        public string GetLockString()
        {
            if (passwordLockControl != null)
            {
                return passwordLockStatus.ToString();
            }
            return "-";
        }

        /// <summary>
        /// Forwards to the control object. Without one, setting, deleting and resetting the lock
        /// all do nothing.
        /// </summary>
        public void SetPasswordLock(string password, bool allowUserPresetLoading)
        {
            if (passwordLockControl != null)
            {
                passwordLockControl.SetPasswordLock(password, allowUserPresetLoading);
            }
        }

        public void DeletePasswordLock(string password)
        {
            if (passwordLockControl != null)
            {
                passwordLockControl.DeletePasswordLock(password);
            }
        }

        public void ResetPasswordLock()
        {
            if (passwordLockControl != null)
            {
                passwordLockControl.ResetPasswordLock();
            }
        }

        /// <summary>
        /// Unlike the other lock calls, this method checks the status object rather than the
        /// control object before starting its readback.
        /// </summary>
        public void ReadPasswordLockStatus()
        {
            if (passwordLockStatus != null)
            {
                passwordLockStatus.StartReadback();
            }
        }
    }
}
