using Calderix.Communication.Types;

namespace Calderix.SpeakerArray
{
    /// <summary>
    /// A speaker of a sub-array, which also hands its delay and dynamic gain to the focus panel
    /// so the array can steer them.
    /// </summary>
    public class CombinedArraySpeaker : CombinedSpeaker
    {
        private SystemDelay delay;
        private DynamicGain gain;

        public CombinedArraySpeaker(int deviceAddr, int channel, SystemDelay delay, DynamicGain dynamicGain)
            : base(deviceAddr, channel)
        {
            this.delay = delay;
            this.gain = dynamicGain;
        }

        public SystemDelay Delay
        {
            get { return delay; }
        }

        public DynamicGain Gain
        {
            get { return gain; }
        }
    }
}
