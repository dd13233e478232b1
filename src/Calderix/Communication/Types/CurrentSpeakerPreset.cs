using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The speaker preset a channel runs, given by the speaker's company, id and version word and
    /// the number of the preset in the device's speaker list. Preset number 0 asks the device to
    /// find the preset of that speaker itself (a speaker loaded from a file).
    /// </summary>
    public class CurrentSpeakerPreset : DataType
    {
        public CurrentSpeakerPreset(int deviceAddr, int dspAddrMsb, int channel)
            : base(typeof(SetCurrentSpeakerPreset), typeof(GetCurrentSpeakerPreset), deviceAddr, dspAddrMsb, 1, channel, 1, ChannelType.Output)
        {
        }

        private byte companyId;
        public byte CompanyId
        {
            get { return companyId; }
        }

        private ushort speakerId;
        public ushort SpeakerId
        {
            get { return speakerId; }
        }

        private ushort versionWord;
        public ushort VersionWord
        {
            get { return versionWord; }
        }

        private int presetNumber;
        public int PresetNumber
        {
            get { return presetNumber; }
        }

        public void LoadSpeaker(byte company, ushort speaker, ushort revision)
        {
            LoadSpeaker(company, speaker, revision, 0);
        }

        public void LoadSpeaker(byte companyId, ushort speakerId, ushort versionWord, int presetNumber)
        {
            lock (lockObject)
            {
                this.companyId = companyId;
                this.speakerId = speakerId;
                this.versionWord = versionWord;
                this.presetNumber = presetNumber;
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
        /// A speaker loaded from a file is marked changed, so it is sent to the device; values from
        /// the device are not.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            CurrentSpeakerPreset preset = data as CurrentSpeakerPreset;
            if (preset == null) return;

            lock (lockObject)
            {
                this.companyId = preset.CompanyId;
                this.speakerId = preset.SpeakerId;
                this.versionWord = preset.VersionWord;
                this.presetNumber = preset.PresetNumber;
                if (trigger == DataTypeNewDataEventTrigger.File)
                {
                    this.Changed = true;
                }
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return String.Format("speaker preset channel {0}", this.Channel);
        }
    }
}
