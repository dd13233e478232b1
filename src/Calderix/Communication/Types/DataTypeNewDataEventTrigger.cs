namespace Calderix.Communication.Types
{
    /// <summary>
    /// Where the values given to DataType.Load come from.
    /// </summary>
    public enum DataTypeNewDataEventTrigger
    {
        Device,
        File,
        Copy,
    }
}
