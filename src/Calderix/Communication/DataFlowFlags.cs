using System;

namespace Calderix.Communication
{
    /// <summary>
    /// Stellt die Flags für den Datenfluss im Send Pool da
    /// </summary>
    [Flags]
    public enum DataFlowFlags
    {
        /// <summary>
        /// Gleicher Befehl an das gleiche Ziel kann im Send Pool überschrieben werden. 
        /// Nur das neuere Payload wird dann versendet, das andere wird gelöscht.
        /// Z.B. setzt man einen Fader oft hintereinander nur wird der erste nicht gesendet. 
        /// Der neueste überschreibt das alte Paket.
        /// </summary>
        ALLOW_TO_OVERWRITE = 0x00000001,

        /// <summary>
        /// Gleicher Befehl an das gleiche Ziel kann im Send Pool nicht überschrieben werden. 
        /// Z.B. gibt man ein Mono Link Befehl und dann ein Mute Befehl so soll, dieser nicht überschrieben werden.
        /// </summary>
        ALLOW_TO_MERGE = 0x00000002,

    }
}
