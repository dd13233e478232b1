/*
 * Models the items of a channel grid. Two classes pair a name (a channel name or the current
 * speaker preset name) with a list of DataType and a Volume, and their ToString returns that name.
 * The third reads one level from a shared Signals object by index each time it is asked, so it
 * follows whatever SignalArray holds at that moment. Its numeric and text accessors apply the same
 * bounds check.
 */
using Calderix.Communication.Types;
using Calderix.Firmware;
using Calderix.GUI;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    class ChannelGridViewEntry
    {
        /// <summary>
        /// The constructor stores the list reference as given, so MyData is the caller's list, not
        /// a copy.
        /// </summary>
        private List<DataType> myData;
        private ChannelName channelName;
        private Volume volume;

        public ChannelGridViewEntry(ChannelName channelName, List<DataType> myData, Volume volume)
        {
            this.channelName = channelName;
            this.myData = myData;
            this.volume = volume;
        }

        public List<DataType> MyData { get { return this.myData; } }
        public Volume Volume { get { return this.volume; } }
        public ChannelName ChannelName { get { return this.channelName; } }

        public override string ToString()
        {
            return channelName.ToString();
        }
    }

    /// <summary>
    /// Same shape as ChannelGridViewEntry, but no property exposes the preset name; only ToString
    /// gives it out.
    /// </summary>
    class ChannelGridViewSpeakerEntry
    {
        private List<DataType> myData;
        private CurrentSpeakerPresetName speaker;
        private Volume volume;

        public ChannelGridViewSpeakerEntry(CurrentSpeakerPresetName speaker, List<DataType> myData, Volume volume)
        {
            this.speaker = speaker;
            this.myData = myData;
            this.volume = volume;
        }

        public List<DataType> MyData { get { return this.myData; } }
        public Volume Volume { get { return this.volume; } }

        public override string ToString()
        {
            return speaker.ToString();
        }
    }

    class ChannelGridViewSignalColumnEntry
    {
        /// <summary>
        /// Kept by reference and read on every call, so the values track later changes to
        /// SignalArray.
        /// </summary>
        private Signals signals;
        private int signalIndex;

        public ChannelGridViewSignalColumnEntry(Signals signals, int signalIndex)
        {
            this.signals = signals;
            this.signalIndex = signalIndex;
        }

        /// <summary>
        /// Returns -200 when there is no data or the index is outside SignalArray, so callers
        /// always get a number.
        /// </summary>
        public int GetSignalValue()
        {
            int v = -200;
            // The index must be in the range 0 to Length - 1. For an array of length 3, index 3
            // fails the test and -200 is returned.
            if (this.signals != null && this.signals.SignalArray != null && this.signalIndex >= 0 && this.signalIndex < this.signals.SignalArray.Length)
            {
                v = this.signals.SignalArray[this.signalIndex];
            }
            return v;
        }

        public override string ToString()
        {
            // Shown until a signal array covering this index is available.
            string loText = "[Wait...]";
            // This is the same test as in GetSignalValue. If it fails, the result is "Level
            // [Wait...]".
            if (this.signals != null && this.signals.SignalArray != null && this.signalIndex >= 0 && this.signalIndex < this.signals.SignalArray.Length)
            {
                int v = this.signals.SignalArray[this.signalIndex];
                // Zero is shown without a sign: 6 gives "+6 dB", 0 gives "0 dB", -12 gives "-12
                // dB".
                if (v > 0)
                    loText = string.Format("+{0} dB", v);
                else
                    loText = string.Format("{0} dB", v);
            }

            // For v = -12, this gives "Level -12 dB".
            return string.Format("Level {0}", loText);
        }
    }
}
