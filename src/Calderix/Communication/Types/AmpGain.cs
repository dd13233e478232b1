/*
 * Carries one channel's measured amplifier gain and a validity flag as a reply-only data type;
 * Load copies another AmpGain's values in and raises NewData.
 */
using System;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Measured gain (dB) of the amplifier on a channel (reply of GetAmpGain). Only a reply, never
    /// sent.
    /// </summary>
    public class AmpGain : DataType
    {
        public AmpGain(int deviceAddr, int channel, double gain, bool valid)
            : base(null, null, deviceAddr, channel, 1, channel, 1, ChannelType.Output)
        {
            this.ignoreReadBackStatus = true;
            this.gain = gain;
            this.valid = valid;
        }

        private double gain;
        public double Gain
        {
            get { return gain; }
        }

        private bool valid;
        public bool IsAmpDataValid()
        {
            return valid;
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
            AmpGain ampGain = data as AmpGain;
            // Anything but an AmpGain is ignored, and no NewData is raised.
            if (ampGain == null) return;

            // Gain and validity change together under lockObject; NewData follows outside the
            // lock, and trigger is not used.
            lock (lockObject)
            {
                this.gain = ampGain.Gain;
                this.valid = ampGain.IsAmpDataValid();
            }
            this.emitNewData();
        }
    }
}
