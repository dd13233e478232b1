namespace Calderix.Communication.Types
{
    /// <summary>
    /// What a channel number of a DataType counts: an input, an output (speaker channel), a
    /// special block (master generator, focus crossover), a routing point, or nothing (device-wide
    /// values).
    /// </summary>
    public enum ChannelType
    {
        None,
        Input,
        Output,
        Special,
        Routing,
    }
}
