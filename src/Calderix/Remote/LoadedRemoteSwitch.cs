namespace Calderix.Remote
{
    /// <summary>
    /// A button as read from a remote project file or from the device's memory image. The setup
    /// copies its name, start-up check and commands onto the RemoteSwitch with the same
    /// RemoteSwitchId.
    /// </summary>
    public class LoadedRemoteSwitch : RemoteCommands
    {
        public LoadedRemoteSwitch(int id, string name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Taken as read; the RemoteSwitch it is copied to drops it when its switch has no start-up
        /// read feature.
        /// </summary>
        public bool StartUpRead
        {
            get { return this.startUpRead; }
            set { this.startUpRead = value; }
        }
    }
}
