namespace Calderix.Communication
{
    /// <summary>
    /// Rang eines Datenpakets im Send Pool: High Pakete werden vor Normal Paketen versendet.
    /// </summary>
    public enum CalteZaPriority
    {
        High = 0,
        Normal = 1,
    }
}
