/*
 * Stores what a device does when one numbered switch contact closes and when it opens, tied to the
 * SetSwitchConfiguration and GetSwitchConfiguration commands. The switch number serves as both
 * address MSB and function index. The four values are read-only properties. SetCommands changes
 * them together under lockObject and marks Changed, while Load copies them from another
 * SwitchConfiguration without marking Changed. Both raise NewData once, after the lock is
 * released.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// What a device does when its switch contact number closes and opens: a command (0 none, 5
    /// load preset, 12 standby) with its value for each. The switch number is the address MSB and
    /// the function index.
    /// </summary>
    public class SwitchConfiguration : DataType
    {
        /// <summary>
        /// The fields are assigned directly, not through SetCommands, so the constructor itself
        /// neither sets Changed nor raises NewData.
        /// </summary>
        public SwitchConfiguration(int deviceAddr, int number, int closeCommand, int closeValue, int openCommand, int openValue)
            : base(typeof(SetSwitchConfiguration), typeof(GetSwitchConfiguration), deviceAddr, number, 1, 0, number, ChannelType.None)
        {
            this.closeCommand = closeCommand;
            this.closeValue = closeValue;
            this.openCommand = openCommand;
            this.openValue = openValue;
        }

        private int closeCommand;
        public int CloseCommand
        {
            get { return closeCommand; }
        }

        private int closeValue;
        public int CloseValue
        {
            get { return closeValue; }
        }

        private int openCommand;
        public int OpenCommand
        {
            get { return openCommand; }
        }

        private int openValue;
        public int OpenValue
        {
            get { return openValue; }
        }

        /// <summary>
        /// Sets all four values at once, so one change and one NewData follow.
        /// </summary>
        public void SetCommands(int closeCommand, int closeValue, int openCommand, int openValue)
        {
            // Holding the lock across all four writes keeps any reader that takes the same lock
            // from seeing a mix of old and new values.
            lock (lockObject)
            {
                this.closeCommand = closeCommand;
                this.closeValue = closeValue;
                this.openCommand = openCommand;
                this.openValue = openValue;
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

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            SwitchConfiguration switchConfiguration = data as SwitchConfiguration;
            // A null or differently typed argument leaves the values as they are and raises
            // nothing.
            if (switchConfiguration == null) return;

            lock (lockObject)
            {
                this.closeCommand = switchConfiguration.CloseCommand;
                this.closeValue = switchConfiguration.CloseValue;
                this.openCommand = switchConfiguration.OpenCommand;
                this.openValue = switchConfiguration.OpenValue;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            // FunctionIndex was set from the switch number, so switch number 2 gives "switch
            // configuration 2".
            return String.Format("switch configuration {0}", this.FunctionIndex);
        }
    }
}
