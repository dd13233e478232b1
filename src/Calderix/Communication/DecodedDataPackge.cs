using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Basis der Decoder einer Antwort. Ein DataPackage nennt seinen Decoder in decoder; die
    /// Kommunikation erzeugt ihn per Reflection als
    /// Activator.CreateInstance(package.decoder, receivedDataPackage). Jeder Decoder braucht
    /// deshalb einen public Konstruktor (ReceivedDataPackage). Er setzt dataType auf den
    /// entschlüsselten DataType und dataValid, wenn die Antwort gültig war.
    /// Diese Klasse selbst ist der Decoder für Antworten ohne Inhalt (nur Quittung): DataType
    /// bleibt null.
    /// </summary>
    public class DecodedDataPackge
    {
        protected ReceivedDataPackage receivedDataPackage;
        protected DataType dataType;
        protected bool dataValid;

        public DecodedDataPackge(ReceivedDataPackage pkg)
        {
            receivedDataPackage = pkg;
        }

        /// <summary>
        /// Der entschlüsselte DataType oder null.
        /// </summary>
        public DataType DataType
        {
            get { return dataType; }
        }

        public bool DataValid
        {
            get { return dataValid; }
        }

        public override string ToString()
        {
            if (dataValid)
            {
                return "data valid";
            }
            return "No valid data";
        }
    }
}
