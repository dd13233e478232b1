/*
 * Holds the speaker preset that the device reports for one output channel, keeping the version as
 * separate major and minor bytes. The constructor and SetSpeaker fill in the speaker's identity.
 * SetSpeaker and the Name setter mark the value Changed and raise NewData. Load copies everything
 * from another instance under lockObject, leaves Changed as it was and raises NewData after the
 * lock. VersionWord and VersionString are built from major and minor on each read.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Name, number and identity (company, speaker id, version major.minor, features) of the
    /// speaker preset a channel runs, as the device reports it.
    /// </summary>
    public class CurrentSpeakerPresetName : DataType
    {
        public const int MaxLength = 16;

        /// <summary>
        /// This constructor passes zeros for company, speaker id, version and features, so
        /// VersionString reads "0.0".
        /// </summary>
        public CurrentSpeakerPresetName(int deviceAddr, int dspAddrMsb, int channel, int nr, string name)
            : this(deviceAddr, dspAddrMsb, channel, nr, name, 0, 0, 0, 0, 0)
        {
        }

        public CurrentSpeakerPresetName(int deviceAddr, int dspAddrMsb, int channel, int nr, string name, byte companyId, ushort speakerId, byte major, byte minor, int features)
            : base(typeof(SetCurrentSpeakerPresetName), typeof(GetCurrentSpeakerPresetName), deviceAddr, dspAddrMsb, 1, channel, 1, ChannelType.Output)
        {
            this.nr = nr;
            // Name goes through the setter, so it is cut and the new instance is marked Changed;
            // the other fields are written directly.
            this.Name = name;
            this.companyId = companyId;
            this.speakerId = speakerId;
            this.major = major;
            this.minor = minor;
            // Only the low byte of features is kept: 300 is stored as 44.
            this.features = (byte)features;
        }

        private int nr;
        public int Nr
        {
            get { return nr; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            // Longer names are cut to 16 characters and trailing whitespace is removed.
            set
            {
                lock (lockObject)
                {
                    name = CutName(value, MaxLength);
                    this.Changed = true;
                }
                this.emitNewData();
            }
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

        private byte major;
        private byte minor;

        /// <summary>
        /// The version word: major in the high byte, minor in the low byte (2.3 gives 515).
        /// </summary>
        public ushort VersionWord
        {
            get { return (ushort)((major << 8) | minor); }
        }

        /// <summary>
        /// "major.minor", e.g. "2.3".
        /// </summary>
        public string VersionString
        {
            get { return String.Format("{0}.{1}", major, minor); }
        }

        private byte features;
        public byte Features
        {
            get { return features; }
        }

        public void SetSpeaker(byte companyId, ushort speakerId, ushort versionWord, byte features)
        {
            lock (lockObject)
            {
                this.companyId = companyId;
                this.speakerId = speakerId;
                // The version word is split the same way VersionWord builds it: 515 gives major 2
                // (515 >> 8) and minor 3 (the low byte).
                this.major = (byte)(versionWord >> 8);
                this.minor = (byte)versionWord;
                this.features = features;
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
            CurrentSpeakerPresetName presetName = data as CurrentSpeakerPresetName;
            // Null or another type is ignored, and no NewData is raised.
            if (presetName == null) return;

            lock (lockObject)
            {
                this.nr = presetName.Nr;
                // The name is copied as it is, without the setter's cut. Besides the constructor,
                // this is the only place where nr changes.
                this.name = presetName.Name;
                this.companyId = presetName.CompanyId;
                this.speakerId = presetName.SpeakerId;
                // Rebuilding major and minor from the source's VersionWord gives the same bytes
                // that the source holds.
                this.major = (byte)(presetName.VersionWord >> 8);
                this.minor = (byte)presetName.VersionWord;
                this.features = presetName.Features;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string GetDescription()
        {
            return String.Format("speaker preset name channel {0}", this.Channel);
        }
    }
}
