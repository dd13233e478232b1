using System;

namespace Calderix.Communication {
    /// <summary>
    /// Decodes the 31-byte reply to the Arinc 781 Read Special Return command (0xAD).
    /// </summary>
    class OptocoreReadSpecialReturn {
        // Arinc 781 Command
        // 0xAD(173) OptoCore6000, Read Special Return
        // Read the hardware configuration 
        // Byte 0: 0xAD 173
        // Byte 1: 0x00 (length of parameter)
        // Byte 2-30: 0x00
        // Byte 31: 0xAD 173 (Checksum)

        // Arinc 781 Command Response
        // 0xAD(173) OptoCore6000, Read Special Return
        // Returns the current hardware configuration
        // Byte 0: 0xAD 173
        // Byte 1: 0x1C    (length of parameter)
        // Byte 2-20:  0x00
        // Byte 21: 0x00 or 0x03 Nextcom back slot
        // Byte 22: 0x15 or 0xFF Nextcom front slot
        // Byte 25-26: VBUS-Device ID (0x0000 ... 0xFFFE) --> Nextcom
        // Byte 27: UART bridge ID = VBUS-Device ID low byte (0x01 ... 0xFF) --> Nextcom
        // Byte 28: VBUS 20 bit Parameter space-number low byte (1 ... 255) Byte 0x01  --> Nextcom
        // Byte 29: 0x00
        // Byte 30: 0xAD (Checksum)

        public OptocoreReadSpecialReturn(byte[] data) {
            if (data.Length == 31) {
                // Starts from the command value 0xAD and adds bytes 2 to 29, wrapping modulo 256;
                // the sum must equal byte 30.
                byte checksum = 0xAD; // Arinc 781 Command value: ignore data[0] and data[1]
                for (int i = 0x02; i < 0x1E; i++) {
                    checksum += data[i];
                }
                // check ARINC781 checksum
                if (checksum == data[31 - 1]) {
                    validData = true;
                    // Byte 21 is the back slot, byte 22 the front slot.
                    boardA = data[INDEX_BOARDA];
                    boardB = data[INDEX_BOARDB];
                    devId = data[INDEX_DEVID];
                    parId = data[INDEX_PARID];
                    // mainboard optocore
                    if (boardB == boardCalderix) {
                        calteZa = true;
                        calderix = true;
                    }
                }
            }
        }

        public bool ValidData {
            get {
                return validData;
            }
        }

        public bool CalteZa {
            get {
                return calteZa;
            }
        }

        public override string ToString() {
            if (validData) {
                if (calderix) {
                    // parId and devId are passed but unused by the format string, so only the
                    // fixed text is returned.
                    return String.Format("Optocore (Calderix)", parId, devId);
                } else {
                    return String.Format("Optocore", parId, devId);
                }
            }
            return "no valid data";
        }

        //variables

        private const int INDEX_BOARDA = 21;
        private const int INDEX_BOARDB = 22;
        private const int INDEX_DEVID = 27;
        private const int INDEX_PARID = 28;

        private const int boardLineOut = 0x03;
        private const int boardCalderix = 0x15;
        private const int boardEmpty = 0xFF;

        private bool validData;
        private bool calteZa;
        private bool calderix;

        private int devId;
        private int parId;

        private int boardA;
        private int boardB;
    }
}
