/*
 * Holds one adapter's description and serial, plus Active and Selected flags that this class never
 * reads; ToString returns the serial.
 */
namespace Calderix.Communication {
    public class FtdiAdapterInfo {
        private string description;
        private string serial;

        public bool Active;
        public bool Selected;

        public FtdiAdapterInfo(string description, string serial) {
            this.description = description;
            this.serial = serial;
        }

        public string Description {
            get {
                return description;
            }
        }

        public string Serial {
            get {
                return serial;
            }
        }

        public override string ToString() {
            return Serial;
        }
    }
}
