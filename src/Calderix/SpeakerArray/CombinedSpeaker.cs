namespace Calderix.SpeakerArray
{
    /// <summary>
    /// One speaker channel of a stack or array: the device address (Id) and the channel.
    /// </summary>
    public class CombinedSpeaker
    {
        private int id;
        private int channel;

        public CombinedSpeaker(int deviceAddr, int channel)
        {
            this.id = deviceAddr;
            this.channel = channel;
        }

        /// <summary>
        /// Device address of the speaker.
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        public int Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// Follows the device to a new address, e.g. when a project's device is re-addressed.
        /// </summary>
        public void ChangeId(int newDeviceAddr)
        {
            this.id = newDeviceAddr;
        }
    }
}
