/*
 * Describes one numbered entry of a speaker preset list. The name is cut via CutName when set,
 * while company id, speaker id and version word can be changed only by the constructor and Load.
 * Load copies all four fields from a reply under one lock, bypassing CutName and Changed, and
 * raises NewData once. Nr reads back the function index that was filled with the preset number.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// One entry of the device's speaker preset list: name and identity (company, speaker id,
    /// version word) of the speaker stored under a number. The number is the address LSB and the
    /// function index.
    /// </summary>
    public class SpeakerPresetName : DataType
    {
        public const int MaxLength = 16;

        /// <summary>
        /// Takes the name only; company id, speaker id and version word start at zero.
        /// </summary>
        public SpeakerPresetName(int deviceAddr, int nr, string name)
            : this(deviceAddr, nr, name, 0, 0, 0)
        {
        }

        public SpeakerPresetName(int deviceAddr, int nr, string name, byte companyId, ushort speakerId, ushort versionWord)
            : base(typeof(SetSpeakerPresetName), typeof(GetSpeakerPresetName), deviceAddr, 1, nr, 0, nr, ChannelType.None)
        {
            // Name goes through its setter and so sets Changed, but the identity fields are
            // assigned directly.
            this.Name = name;
            this.companyId = companyId;
            this.speakerId = speakerId;
            this.versionWord = versionWord;
        }

        public int Nr
        {
            get { return this.FunctionIndex; }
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

        private ushort versionWord;
        public ushort VersionWord
        {
            get { return versionWord; }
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
            SpeakerPresetName presetName = data as SpeakerPresetName;
            if (presetName == null) return;

            lock (lockObject)
            {
                // The source's name already passed CutName or came from another Load, so it stays
                // within MaxLength without being cut again.
                this.name = presetName.Name;
                this.companyId = presetName.CompanyId;
                this.speakerId = presetName.SpeakerId;
                this.versionWord = presetName.VersionWord;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            // Only the name shows; the identity fields do not appear in the text.
            return Name;
        }

        public override string GetDescription()
        {
            return String.Format("speaker preset {0}", this.Nr);
        }
    }
}
