using System;

namespace Calderix.Communication
{
    public class DataReceivedEventArgs : EventArgs
    {
        private ReceivedDataPackage data;
        private DecodedDataPackge decodedData;

        /// <summary>
        /// Ohne Decoder (null) wird die Antwort als DecodedDataPackge ohne DataType gemeldet,
        /// DecodedData ist also nie null.
        /// </summary>
        public DataReceivedEventArgs(ReceivedDataPackage data, DecodedDataPackge decodedData)
        {
            this.data = data;
            this.decodedData = decodedData ?? new DecodedDataPackge(data);
        }

        public ReceivedDataPackage Data
        {
            get { return data; }
        }

        public DecodedDataPackge DecodedData
        {
            get { return decodedData; }
        }
    }
}
