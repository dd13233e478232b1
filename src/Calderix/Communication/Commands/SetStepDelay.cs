using System;

namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Setzt den StepDelay eines bestimmten Calderix Function Blocks
    /// </summary>
    public class SetStepDelay : DataPackage
    {
        /// <summary>
        /// Setzt den StepDelay eines bestimmten Calderix Function Blocks
        /// </summary>
        /// <param name="deviceAddr">Ziel Adresse des Commands</param>
        /// <param name="channel">Kanal für Block Selection</param>
        /// <param name="function_index">Index für Block Selection</param>
        /// <param name="delay">StepDelay in ms</param>
        /// <param name="retry">Anzahl an Versuchen einen fehlschlagenden Befehl zu senden</param>
        /// <param name="send_id">Das Datenpaket bekommt diese Id um zu unterscheiden wenn mehr als ein Objekt auf den Datenstream zugriff hat.</param>
        public SetStepDelay(int deviceAddr, int channel, int function_index, int delay, int retry, int send_id) : 
            base(deviceAddr , CommandId.StepDelay, (byte)delay , retry, send_id)
        {
            // Channel and function index together select the block: channel goes in the address
            // MSB, index in the LSB.
            Priority = CalteZaPriority.High;
            addr_msb = (byte)channel;
            addr_lsb = (byte)function_index;
        }

        /// <summary>
        /// Setzt den StepDelay eines bestimmten Calderix Function Blocks
        /// </summary>
        /// <param name="deviceAddr">Ziel Adresse des Commands</param>
        /// <param name="channel">Kanal für Block Selection</param>
        /// <param name="function_index">Index für Block Selection</param>
        /// <param name="delay">StepDelay in ms</param>
        /// <param name="retry">Anzahl an Versuchen einen fehlschlagenden Befehl zu senden</param>
        public SetStepDelay(int deviceAddr, int channel, int function_index, int delay, int retry)
            : this(deviceAddr, channel, function_index, delay, retry, 0)
        {
        }

        /// <summary>
        /// Setzt den StepDelay eines bestimmten Calderix Function Blocks
        /// </summary>
        /// <param name="deviceAddr">Ziel Adresse des Commands</param>
        /// <param name="channel">Kanal für Block Selection</param>
        /// <param name="function_index">Index für Block Selection</param>
        /// <param name="delay">StepDelay in ms</param>
        public SetStepDelay(int deviceAddr, int channel, int function_index, int delay)
            : this(deviceAddr, channel, function_index, delay, 2, 0)
        {
        }
    }
}
