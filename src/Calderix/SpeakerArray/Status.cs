namespace Calderix.SpeakerArray
{
    /// <summary>
    /// Status id of a speaker's device; Ok is the id a device reports when it works without fault.
    /// </summary>
    public enum Status
    {
        Ok = 0
    }
}
