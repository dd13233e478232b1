using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Calderix
{
    /// <summary>
    /// Liest eine Datenbank mit allen notwendigen Informationen zu Calderix-Lautsprechern ein
    /// </summary>
    public class SpeakerDatabase
    {
        // maximale Anzahl Lautsprecher im SpeakerSetup
        private const int MAX_SPEAKER_NUMBER = 100;

		/// <summary>
        /// Containerklasse für ein Tag aus der Lautsprecher-Datenbank
        /// 
        /// Ein Tag besteht aus einem Text und einer Zahl. Der Wert der Zahl kann z.B. direkt in eine andere Datenstruktur übernommen werden.
        /// </summary>
        public class CalderixSpeakerTag
        {
            private int value = 0;
            private string text = "";

            /// <summary>
            /// Konstruktor der Klasse
            /// </summary>
            /// <param name="value">Wert des Tags</param>
            /// <param name="text">Text des Tags</param>
            public CalderixSpeakerTag(int value, string text)
            {
                this.value = value;
                this.text = text;
            }

            /// <summary>
            /// Gibt den Wert des Tags zurück
            /// </summary>
            public int Value
            {
                get { return value; }
            }

            /// <summary>
            /// Gibt den Text des Tags als String zurück
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return text;
            }
        }

        /// <summary>
        /// Containerklasse für eine Lautsprecherbeschreibung im Calderix-Lautsprecher-Format
        /// </summary>
        public class CalderixSpeakerData
        {
            /// <summary>
            /// Record layout used by the properties below. Target is at bytes 1-2 (big-endian) and
            /// Company at 3. Id is at 4-5 (big-endian) and Version at 6-7 (major, minor). Category
            /// is at 8, Application at 9, Type at 10, Features at 11 and Date at 12-15. Number is
            /// at 20 and Name at 22-39.
            /// </summary>
            private const int SPEAKER_DATA_SIZE = 256; // Größe einer Lautsprecherbeschreibung in Bytes

            /// <summary>
            /// Konstruktor einer Lautsprecherbeschreibung
            /// </summary>
            /// <param name="data">Lautprecherbeschreibung als Bytearray</param>
            public CalderixSpeakerData(byte[] data)
            {
                // The record is copied, so later changes to the caller's array do not affect this
                // object. The source must hold at least 256 bytes, or Array.Copy throws.
                System.Array.Copy(data, this.data, SPEAKER_DATA_SIZE);
            }

            byte[] data = new byte[SPEAKER_DATA_SIZE];

            /// <summary>
            /// Gibt den Namen des Lautsprechers zurück
            /// </summary>
            public string Name
            {
                get
                {
                    // Each of the 18 bytes becomes one char unchanged, so only single-byte
                    // characters come through as written. Surrounding spaces are trimmed.
                    const int pos = 22;
                    char[] cbuffer = new char[18];
                    System.Array.Copy(data, pos, cbuffer, 0, 18);

                    StringBuilder buffer = new StringBuilder(18);
                    buffer.Append(cbuffer);
                    return buffer.ToString().Trim();
                }
            }

            /// <summary>
            /// Gibt das Datum der Spezifikation zurück
            /// </summary>
            public string Date
            {
                get
                {
                    const int pos = 12;
                    // The year is big-endian at bytes 12-13, followed by month and day, each
                    // padded to two digits.
                    return ((((int)data[pos]) * 256) + data[pos + 1]).ToString() + "-" + data[pos + 2].ToString("00") + "-" + data[pos + 3].ToString("00");
                }
            }

            /// <summary>
            /// Gibt die Version der Spezifikation zurück
            /// </summary>
            public string Version
            {
                get
                {
                    const int pos = 6;
                    // Example: bytes 1 and 2 give "1.2". The minor part is not padded, so "1.10"
                    // and "1.1" can both occur.
                    return data[pos].ToString() + "." + data[pos + 1].ToString();
                }
            }


            /// <summary>
            /// Gibt die Version der Spezifikation als 16 Bit Wort zurück
            /// </summary>
            public UInt16 VersionWord
            {
                get
                {
                    const int pos = 6;
                    // Example: bytes 1 and 2 give 1*256+2 = 258. This compares correctly with
                    // other versions as long as the minor byte stays below 256.
                    return (UInt16)(((int)data[pos]) * 256 + data[pos + 1]);
                }
            }


            /// <summary>
            /// Gibt die ID des Lautsprechers zurück
            /// </summary>
            public UInt16 Id
            {
                get
                {
                    const int pos = 4;
                    return (UInt16)(((int)data[pos]) * 256 + data[pos + 1]);
                }
            }

            /// <summary>
            /// Gibt die ID des Zielgerätes des Lautsprechers zurück. Das sind alle Geräteklassen, die das Produkt versorgen können, also z.B. ein Endstufenmodul, ein Verstärker oder beides.
            /// </summary>
            public UInt16 Target
            {
                get
                {
                    const int pos = 1;
                    // Example: bytes 0x12 and 0x34 give 0x1234, which TargetString shows as
                    // "0x1234".
                    return (UInt16)(((int)data[pos]) * 256 + data[pos + 1]);
                }
            }

			/// <summary>
            /// Gibt die Company zurück, zu welcher die Lautsprecherspezifikation gehört
            /// </summary>
            public byte Company
            {
                get { return data[3]; }
            }

			/// <summary>
            /// Gibt die Anwendungsklasse des Lautsprechers zurück
            /// </summary>
            public byte Application
            {
                get { return data[9]; }
            }

			/// <summary>
            /// Gibt die Lautsprechertyps des Lautsprechers zurück
            /// </summary>
            public byte Type
            {
                get { return data[10]; }
            }

			/// <summary>
            /// Gibt den Lautsprecherkategorie des Lautsprechers zurück
            /// </summary>
            public byte Category
            {
                get { return data[8]; }
            }

			/// <summary>
            /// Gibt die Features des Lautsprechers zurück (falls Obsolete gesetzt ist, wird das Bit in den Features angezeigt)
            /// </summary>
            public byte Features
            {
                get { return data[11]; }
            }

			/// <summary>
            /// Gibt zurück, ob der Lautsprecher obsolet ist. Das ist ein spezielles Bit der Features.
            /// </summary>
            public bool Obsolete
            {
                // Bit 7 (value 128) of the Features byte marks an obsolete speaker.
                get { return (Features & 128) == 128; }
            }

			/// <summary>
            /// Gibt die ID des Zielgerätes des Lautsprechers zurück. Das sind alle Geräteklassen, die das Produkt versorgen können, also z.B. ein Endstufenmodul, ein Verstärker oder beides.
			/// (wie Target aber als Hex-String formattiert)
            /// </summary>
            public string TargetString
            {
                get { return string.Format("0x{0:X4}", Target); }
            }

			/// <summary>
            /// Gibt die Anzahl Lautsprecher zurück, die benötigt werden, um einen Lautsprecher auszumachen
            /// </summary>
            public int Number
            {
                get { return (int)data[20]; }
            }

            /// <summary>
            /// Gibt die Lautsprecherbeschreibung im Calderix-Lautsprecher-Format zurück.
            /// Hierbei kann die Anzahl von Lautsprechern übergeben werden. Falls der Wert -1 ist, wird die Standardanzahl benutzt
            /// </summary>
            /// <param name="newSpeakerNumber">Anzahl Lautsprecher</param>
            /// <returns>Lautsprecherbeschreibung im Calderix-Lautsprecher-Format</returns>
            public byte[] GetArray(int newSpeakerNumber)
            {
                byte[] array = new byte[SPEAKER_DATA_SIZE];
                System.Array.Copy(data, array, SPEAKER_DATA_SIZE);

                // The speaker count is clamped to 0..MAX_SPEAKER_NUMBER (100) before it is written
                // into byte 20 of the copy. Example: 250 becomes 100 and -5 becomes 0. The stored
                // record itself is not changed.
                if (newSpeakerNumber > MAX_SPEAKER_NUMBER)
                    newSpeakerNumber = MAX_SPEAKER_NUMBER;

                if (newSpeakerNumber < 0)
                    newSpeakerNumber = 0;

                array[20] = (byte)(newSpeakerNumber);

                return array;
            }

            /// <summary>
            /// Gibt die Lautsprecherbeschreibung im Calderix-Lautsprecher-Format zurück.
            /// </summary>
            /// <returns>Lautsprecherbeschreibung im Calderix-Lautsprecher-Format</returns>
            public byte[] GetArray()
            {
                // A fresh copy is returned, so callers cannot change the stored record through it.
                byte[] array = new byte[SPEAKER_DATA_SIZE];
                System.Array.Copy(data, array, SPEAKER_DATA_SIZE);

                return array;
            }

			/// <summary>
            /// Gibt den Namen des Lautsprechers als String zurück
            /// </summary>
            /// <returns>Name des Lautsprechers</returns>
            public override string ToString()
            {
                return this.Name;
            }
        }


        /// <summary>
        /// Gibt die Anzahl der Lautsprecher in der Datenbank zurück
        /// </summary>
        /// <returns>Anzahl an Lautsprechern in der Datenbank</returns>
        public int GetSpeakerCount()
        {
            return speakerList.Count;
        }

        /// <summary>
        /// Gibt einen Lautsprecher anhand seines Index in der Datenbank zurück
        /// </summary>
        /// <param name="index">Index des Lautsprechers</param>
        /// <returns>CalderixSpeakerData des Lautsprechers an Stelle index in der Datenbank</returns>
        public CalderixSpeakerData GetSpeaker(int index)
        {
            // Returns null for indexes at or above the count instead of throwing.
            if (index < speakerList.Count)
            {
                return speakerList[index];
            }

            return null;
        }

        /// <summary>
        /// Gibt alle in der Datenbank enthaltenen Firmen als CalderixSpeakerTags zurück
		/// (Verwendung siehe GetSpeaker)
        /// </summary>
        /// <returns>List von allen im der Datenbank enthalten Firmen</returns>
        public List<CalderixSpeakerTag> GetCompanyList()
        {
            List<CalderixSpeakerTag> list = new List<CalderixSpeakerTag>();

            // The tags come out in the order the dictionary enumerates its keys.
            foreach (int id in companyList.Keys)
            {
                list.Add(new CalderixSpeakerTag(id, companyList[id]));
            }

            return list;
        }

        /// <summary>
        /// Gibt alle in der Datenbank enthaltenen Firmen als CalderixSpeakerTags zurück, abhängig vom gegebenen DeviceTyp in der Zielgeräteliste
		/// (Verwendung siehe GetSpeaker)
        /// </summary>
        /// <param name="targetDeviceList">Liste mit den Zielgeräten/Targets</param>
        /// <returns>List von allen im der Datenbank enthalten Firmen, deren Lautsprecher mit dem gegebenen DeviceTyp kompatibel ist.</returns>
        public List<CalderixSpeakerTag> GetCompanyList(List<UInt16> targetDeviceList)
        {
            List<CalderixSpeakerTag> list = new List<CalderixSpeakerTag>();

            // A company is listed only if at least one speaker has that company and a Target
            // exactly equal to one of the given targets. An empty target list yields an empty
            // result.
            foreach (int id in companyList.Keys)
            {
                bool found = false;

                foreach (CalderixSpeakerData speaker in speakerList)
                {
                    foreach (UInt16 targets in targetDeviceList)
                    {
                        //Wenn gegebenes Target der Eigenschaften des speakers entspricht und die ID der gegebenen ID entspricht :
                        if (speaker.Target == targets && speaker.Company == id)
                        {
                            found = true;
                            break; // gefunden und auch wieder zurück gesprungen
                        }
                    }

                    if (found ==true)
                    {
                        break;
                    }

                }

                if (found == true)
                {
                    list.Add(new CalderixSpeakerTag(id, companyList[id]));
                }
            }

            return list;
        }

        /// <summary>
        /// Gibt alle in der Datenbank enthaltenen Anwendungen als CalderixSpeakerTags zurück.
		/// (Verwendung siehe GetSpeaker)
        /// </summary>
        /// <returns>List von allen im der Datenbank enthalten Anwendungen</returns>
        public List<CalderixSpeakerTag> GetApplicationList()
        {
            List<CalderixSpeakerTag> list = new List<CalderixSpeakerTag>();

            foreach (int id in applicationList.Keys)
            {
                list.Add(new CalderixSpeakerTag(id, applicationList[id]));
            }

            return list;
        }

        /// <summary>
        /// Gibt alle in der Datenbank enthaltenen Kategorien als CalderixSpeakerTags zurück
		/// (Verwendung siehe GetSpeaker)
        /// </summary>
        /// <returns>List von allen im der Datenbank enthalten Kategorien</returns>
        public List<CalderixSpeakerTag> GetCategoryList()
        {
            List<CalderixSpeakerTag> list = new List<CalderixSpeakerTag>();

            foreach (int id in categoryList.Keys)
            {
                list.Add(new CalderixSpeakerTag(id, categoryList[id]));
            }

            return list;
        }

        /// <summary>
        /// Gibt alle in der Datenbank enthaltenen Lautsprechertypen als CalderixSpeakerTags zurück
		/// (Verwendung siehe GetSpeaker)
        /// </summary>
        /// <returns>List von allen im der Datenbank enthalten Lautsprechertypen</returns>
        public List<CalderixSpeakerTag> GetTypeList()
        {
            List<CalderixSpeakerTag> list = new List<CalderixSpeakerTag>();

            foreach (int id in typeList.Keys)
            {
                list.Add(new CalderixSpeakerTag(id, typeList[id]));
            }

            return list;

        }

        /// <summary>
        /// Sucht nach einem bestimmten Lautsprecher(Auswahl nach verschiedernen Kriterien)
        /// </summary>
        /// <param name="targetDevice">das Zielgerät/Target des Lautsprechers</param>
        /// <param name="company">die Firma/Company</param>
        /// <param name="application">die Anwendung(mit mehreren Ziffern möglich)</param>
        /// <param name="type">den Lautsprechertyp</param>
        /// <param name="category">die Kategorie</param>
        /// <param name="feature">das Feature(mit mehreren Ziffern möglich)</param>
        /// <param name="includeAllVersion">Flag zum angeben, ob alle Versionen angezeigt werden sollen</param>
        /// <param name="includeObsoleteSpeakers">Flag zum angeben, ob veraltete Lautsprecher angezeigt werden sollen</param>
        /// <returns>List von allen Lautsprechern, die den gegebenen Kriterien entsprechen</returns>
        public List<CalderixSpeakerData> GetSpeaker(UInt16 targetDevice, int company, int application, int type, int category, int feature, bool includeAllVersion, bool includeObsoleteSpeakers)
        {
            //neue List zum speichern der Lautsprecher mit den verlangten Eigenschaften
            List<CalderixSpeakerData> foundSpeakers = new List<CalderixSpeakerData>();


            //gehe durch die komplette Lautsprecher-Tabelle
            foreach (CalderixSpeakerData speaker in speakerList)
            {
                //überprüfe, ob ein Speaker mit dem richtigem Device vorhanden ist
                if (speaker.Target == targetDevice)
                {
                    //wenn Lautsprecher gefunden wurde, bool called wird auf true gesetzt
                    bool called = true;

                    //falls eine gültige Company angegeben wurde...
                    if (company > 0)
                    {
                        //überprüfe nun auch, ob der gefundene Lautsprecher der angegebenen Company entspricht
                        if (speaker.Company != company)
                            //Wenn nicht, wird bool called auf false gesetzt, d.h. der Speaker wird nicht in die List speakerList übernommen
                            called = false;
                    }

                    //falls eine gültige Application ausgewählt wurde...
                    if (application > 0)
                    {
                        //überprüfe nun auch, ob der gefundene Lautsprecher der angegebenen Application entspricht
                        //bit-and wird hier benutzt, da Applications mit mehreren Ziffern angesprochen werden können
                        if ((speaker.Application & application) != application)
                            //Wenn nicht, wird bool called auf false gesetzt, d.h. der Speaker wird nicht in die List speakerList übernommen
                            called = false;
                    }

                    //falls ein gültiger Type ausgewählt wurde...
                    if (type > 0)
                    {
                        //überprüfe nun auch, ob der gefundene Lautsprecher dem angegebenen Type entspricht
                        if (speaker.Type != type)
                            //Wenn nicht, wird bool called auf false gesetzt, d.h. der Speaker wird nicht in die List speakerList übernommen
                            called = false;
                    }

                    //falls eine gültige Kategorie ausgewählt wurde...
                    if (category > 0)
                    {
                        //überprüfe nun auch, ob der gefundene Lautsprecher der angegebenen Kategorie entspricht
                        if (speaker.Category != category)
                            //Wenn nicht, wird bool called auf false gesetzt, d.h. der Speaker wird nicht in die List speakerList übernommen
                            called = false;
                    }

                    //falls ein gültiges Feature ausgewählt wurde...
                    if (feature > 0)
                    {
                        //überprüfe nun auch, ob der gefundene Lautsprecher dem angegebenen Feature entspricht
                        //bit-and wird hier benutzt, da Features mit mehreren Ziffern angesprochen werden können
                        if ((speaker.Features & feature) != feature)
                            //Wenn nicht, wird bool called auf false gesetzt, d.h. der Speaker wird nicht in die List speakerList übernommen
                            called = false;
                    }

                    //falls Lautsprecher obsolet ist..
                    if (!includeObsoleteSpeakers && speaker.Obsolete == true)
                    {
                        //wird bool called auf false gesetzt, d.h. der Speaker wird nicht in die List speakerList übernommen
                        called = false;
                    }

                    //wenn alle oben überprüften Kriterien erfüllt wurden
                    //wird der gefundene Lautsprecher in die Liste "foundSpeaker" aufgenommen
                    if (called == true)
                        foundSpeakers.Add(speaker);
                }
            }

            //falls includeAllVersion auf false gesetzt ist, soll die List gefiltered werden, so das nur die neuste Version eines Lautsprechers in der Liste vorhanden ist
            if (includeAllVersion == false)
            {
                //neue List zum abspeichern der veralteten Lautsprecher
                List<CalderixSpeakerData> replacedSpeakers = new List<CalderixSpeakerData>();
                // Only when all versions are not wanted: an entry is dropped if another found
                // entry with the same Id has a higher VersionWord. Company plays no part here.
                // Entries that share the highest version all stay.
                foreach (CalderixSpeakerData firstSpeaker in foundSpeakers)
                {
                    // Both loops run over the same list, and removal only happens after they
                    // finish. Doing it during the loops would invalidate the enumerator.
                    foreach (CalderixSpeakerData secondSpeaker in foundSpeakers)
                    {
                        //vergleiche die IDs der Lautsprecher in der Liste foundSpeakers, ob mehrere Speaker mit der gleichen ID vorhanden sind
                        if (firstSpeaker.Id == secondSpeaker.Id && firstSpeaker.VersionWord < secondSpeaker.VersionWord)
                        {
                            //wenn ja, dann wird der ältere Lautsprecher dem "replacedSpeakers" hinzugefügt
                            replacedSpeakers.Add(firstSpeaker);
                        }
                    }
                }

                //aus der Liste der gefundenen Lautsprecher ("foundSpeakers") werden nun alle Lautsprecher, diese in den "replacedSpeakers" vorhanden sind, entfernt 
                foreach (CalderixSpeakerData replaced in replacedSpeakers)
                {
                    // An entry can be added to replacedSpeakers several times, and each Remove
                    // call removes at most one occurrence.
                    foundSpeakers.Remove(replaced);
                }

            }

            return foundSpeakers;
        }


        /// <summary>
        /// Gibt den Lautsprecher mit den gegebenen ID, Version, Company und Target zurück
        /// </summary>
        /// <param name="targetDevice">das Zielgerät/Target des Lautsprechers</param>
        /// <param name="company">die Firma/Company</param>
        /// <param name="speakerId">die ID des Lautsprechers</param>
        /// <param name="versionWord">die VersionWord des Lautsprechers</param>
        /// <returns>den Lautsprecher, falls eine oder mehrere Lautsprecher mit der ID-, Company-, und VersionWordkombination gefunden wird. Falls kein Lautsprecher gefunden wird, wird null zurück gegeben</returns>
        public CalderixSpeakerData GetSpeaker(UInt16 targetDevice, byte company, UInt16 speakerId, UInt16 versionWord)
        {
            // If several entries match all four keys, the last one in the database order wins.
            // Null means there is no match.
            CalderixSpeakerData lastFound = null;
            foreach (CalderixSpeakerData speaker in speakerList)
            {
                if (speaker.Target == targetDevice && speaker.Company == company && speaker.Id == speakerId && speaker.VersionWord == versionWord)
                {
                    lastFound = speaker;
                }
            }
            return lastFound;
        }

        /// <summary>
        ///Gibt den aktuellsten Wert des DeviceTyps zurück.
        /// </summary>
        /// <param name="device">das Zielgerät/Target des Lautsprechers</param>
        public UInt16 GetCurrentHwVersion(UInt16 device)
        {
            foreach (CalderixSpeakerData speaker in speakerList)
            {
                // The low 4 bits are masked off, so only targets sharing the upper 12 bits count
                // as the same device family. The highest such target is returned. Example: with
                // 0x1232 given and entries 0x1235 and 0x1240, the result is 0x1235. Without a
                // match the argument itself comes back.
                if((device & (0xFFF0)) == (speaker.Target & (0xFFF0)))
                {
                    if(speaker.Target > device)
                    {
                        device = speaker.Target;
                    }
                }
            }
            return device;
        }


        /// <summary>
        /// Gibt den Lautsprecher mit den gegebenem Target, Firma und Id zurück
        /// </summary>
        /// <param name="targetDevice">das Zielgerät/Target des zusuchenden Lautsprechers</param>
        /// <param name="company">die Firma/Company des zusuchenden Lautsprechers</param>
        /// <param name="speakerId">die ID des zusuchenden Lautsprechers</param>
        /// <returns>den Lautsprecher, falls Lautsprecher gefunden wird. Falls kein Lautsprecher gefunden wird, wird null zurückgegeben</returns>
        public CalderixSpeakerData GetSpeaker(UInt16 targetDevice, byte company, UInt16 speakerId)
        {
            // Null is returned when nothing matches. A company of 0 matches any company, while
            // Target and Id must match exactly.
            CalderixSpeakerData speaker = null;

            //neue List zum speichern der Lautsprecher mit den verlangten Eigenschaften
            List<CalderixSpeakerData> foundSpeakers = new List<CalderixSpeakerData>();

            //gehe durch die komplette Lautsprecher-Tabelle
            foreach (CalderixSpeakerData listEntry in speakerList)
            {
                //überprüfe, ob ein Speaker mit dem richtigem Device vorhanden ist
                if (listEntry.Target == targetDevice)
                {
                    //wenn Lautsprecher gefunden wurde, bool called wird auf true gesetzt
                    bool called = true;

                    //falls eine gültige Company angegeben wurde...
                    if (company > 0)
                    {
                        //überprüfe nun auch, ob der gefundene Lautsprecher der angegebenen Company entspricht
                        if (listEntry.Company != company)
                            //Wenn nicht, wird bool called auf false gesetzt, d.h. der Speaker wird nicht in die List speakerList übernommen
                            called = false;
                    }

                    //überprüfe nun auch, ob der gefundene Lautsprecher der angegebenen ID entspricht
                    if (listEntry.Id != speakerId)
                        //Wenn nicht, wird bool called auf false gesetzt, d.h. der Speaker wird nicht in die List speakerList übernommen
                        called = false;

                    
                    //wenn alle oben überprüften Kriterien erfüllt wurden
                    //wird der gefundene Lautsprecher in die Liste "foundSpeaker" aufgenommen
                    if (called == true)
                        foundSpeakers.Add(listEntry);
                }
            }


            //andere Liste wird benutzt, um alle veralteten Lautsprecher-Versionen zu speichern
            List<CalderixSpeakerData> oldSpeakers = new List<CalderixSpeakerData>();
            // Every version below the highest one for this Id is collected for removal. A pair
            // with unequal versions is seen twice, so the older entry is added more than once.
            foreach (CalderixSpeakerData firstSpeaker in foundSpeakers)
            {
                foreach (CalderixSpeakerData secondSpeaker in foundSpeakers)
                {
                    //überprüfe ob zwei Lautsprecher die gleiche ID haben 
                    if (firstSpeaker.Id == secondSpeaker.Id)
                    {
                        //ob der die Versionen der zwei Lautsprecher ungleich sind
                        if (firstSpeaker.VersionWord != secondSpeaker.VersionWord)
                        {
                            //Wenn ja, wird der ältere Lautsprecher in der Liste gefunden 
                            if (firstSpeaker.VersionWord < secondSpeaker.VersionWord)
                            {
                                // For an unequal pair, only the entry with the lower VersionWord
                                // is ever collected.
                                oldSpeakers.Add(firstSpeaker);
                            }
                            else
                            {
                                oldSpeakers.Add(secondSpeaker);
                            }
                        }
                    }
                    //falls die ID`s der zwei Lautsprecher ungleich sind, dann bleiben die 2 Lautsprecher in der Liste drin
                }
            }
            //nun können alle oben in der oldSpeakers-Liste gefundenen Lautsprecher aus der foundSpeakers-Liste gelöscht werden
            foreach (CalderixSpeakerData old in oldSpeakers)
            {
                foundSpeakers.Remove(old);
            }

            //Wenn nur einen einen Lautsprecher übrig ist, dann wird dieser aus der Liste rausgenommen und wird die "Funktion zurückgegeben"
            if (foundSpeakers.Count == 1)
            {
                speaker = foundSpeakers[0];
            }
            //Wenn mehrere Lautsprecher übrig sind, ist was falsch in der Datenbank --> Es wird eine Bescheid sagende Fehlermeldung hervorgerufen...
            else if(foundSpeakers.Count > 1)
            {
                throw new Exception(string.Format("Database error: targetDevice 0x{0:X4} - speakerId {1}",targetDevice,speakerId));
            }

            return speaker;
        }

        /// <summary>
        /// Sucht nach einem bestimmten Lautsprecher(Auswahl nach verschiedernen Kriterien mit mehreren Zielgeräten)
        /// </summary>
        /// <param name="targetDeviceList">die Zielgeräteliste/Target des Lautsprechers</param>
        /// <param name="company">die Firma/Company</param>
        /// <param name="application">die Anwendung(mit mehreren Ziffern möglich)</param>
        /// <param name="type">den Lautsprechertyp</param>
        /// <param name="category">die Kategorie</param>
        /// <param name="feature">das Feature(mit mehreren Ziffern möglich)</param>
        /// <param name="includeAllVersion">Flag zum angeben, ob alle Versionen angezeigt werden sollen</param>
        /// <param name="includeObsoleteSpeakers">Flag zum angeben, ob veraltete Lautsprecher angezeigt werden sollen</param>
        /// <returns>List von allen Lautsprechern, die den gegebenen Kriterien entsprechen</returns>
        public List<CalderixSpeakerData> GetSpeaker(List<UInt16> targetDeviceList, int company, int application, int type, int category, int feature, bool includeAllVersion, bool includeObsoleteSpeakers)
        {
            //neue List zum speichern der Lautsprecher mit den verlangten Eigenschaften
            List<CalderixSpeakerData> speakers;

            // With an empty target list, target 0 is queried.
            UInt16 currentSpeaker = 0;
            if (targetDeviceList.Count > 0)
            {
                currentSpeaker = targetDeviceList[0];
            }

            // The candidates come from the first target only. The loop below keeps a candidate
            // only if every target in the list has an entry with the same Company, Id and
            // VersionWord.
            speakers = GetSpeaker(currentSpeaker, company, application, type, category, feature, includeAllVersion, includeObsoleteSpeakers);

            //erstelle neue Liste, die die zu entfernenden Lautsprecher enthalten soll
            List<CalderixSpeakerData> remove = new List<CalderixSpeakerData>();
            // The first target is checked again as well, which always succeeds because the
            // candidates came from it.
            foreach (UInt16 targets in targetDeviceList)
            {
                foreach (CalderixSpeakerData speaker in speakers)
                {
                    //Filtern der zurückgegebenen "speakers" nach den Lautsprechern, die mit den "verschiedenen" Endstufen-Hardware-Versionen kompatibel sind
                    if (GetSpeaker(targets, speaker.Company, speaker.Id, speaker.VersionWord) == null)
                    {
                        //Falls für dieses Target kein Lautsprecher mit gleicher Company, Id und VersionWord existiert, wird er (einmalig) an die "RemoveList" angehängt
                        if (!remove.Contains(speaker))
                            remove.Add(speaker);
                    }
                }
            }
            foreach (CalderixSpeakerData removeEnabled in remove)
            {
                speakers.Remove(removeEnabled);
            }

            return speakers;
        }

        /// <summary>
        /// Gibt die Versionsnummer der Datenbank zurück
        /// </summary>
        public int Version
        {
            get { return version; }
        }
        
        private string date = "";
        
        /// <summary>
        /// Gibt das Erscheinungsdatum zurück
        /// </summary>
        public string Date
        {
            get { return date; }
        }
        
        /// <summary>
        /// Konstruktor der Klasse
        /// Lädt Datenbank, wenn direkt ein Dateiname mitgegeben wird
        /// </summary>
        /// <param name="filename">Dateiname der Datenbank</param>
        public SpeakerDatabase(string filename)
        {
            LoadFromFile(filename);
        }

		/// <summary>
        /// Lädt die Datenbank aus einer Datei
        /// </summary>
        /// <param name="filename">Dateiname der Datenbank</param>
        public void LoadFromFile(string filename)
        {
            // The lists are replaced before any check. If the load throws (wrong signature,
            // format, checksum), the object keeps empty lists instead of the previously loaded
            // data.
            createLists();

            FileStream inFile = new FileStream(filename, FileMode.Open, FileAccess.Read);
            byte[] headerBuffer = new byte[HEADER_SIZE];
            inFile.Read(headerBuffer, 0, HEADER_SIZE);

            MemoryStream headerMemoryStream = new MemoryStream(headerBuffer);
            BinaryReader headerBinaryReader = new BinaryReader(headerMemoryStream);

            // The first START.Length bytes of the header must equal the ASCII characters of START,
            // otherwise the file is rejected.
            for (int i = 0; i < START.Length; i++)
            {
                if (headerBuffer[i] != (byte)START[i])
                {
                    inFile.Close();
                    throw new Exception("Wrong file - no Calderix speaker data base");
                }
            }

            // The header fields follow START (offset 19), with BinaryReader little-endian order:
            // a format byte, an Int32 version, a UInt16 year, a month byte, a day byte and an
            // Int32 speaker count, ending right before the MD5 at offset 32.
            headerMemoryStream.Position = START.Length;

            if (headerBinaryReader.ReadByte() != DATABASE_FORMAT_VERSION)
            {
                inFile.Close();
                throw new Exception("Wrong database format version");
            }

            version = headerBinaryReader.ReadInt32();

            UInt16 year = headerBinaryReader.ReadUInt16();
            byte month = headerBinaryReader.ReadByte();
            byte day = headerBinaryReader.ReadByte();

            // Month and day are padded to two digits, the same way as the per-speaker Date
            // property.
            date = String.Format("{0}-{1:00}-{2:00}", year, month, day);
            int speakerCount = headerBinaryReader.ReadInt32();

            headerBinaryReader.Close();
            headerMemoryStream.Close();

            byte[] md5 = new byte[16];
            // The stored MD5 sits at header bytes 32..47 and is copied out before that range is
            // cleared.
            Array.Copy(headerBuffer, 32, md5, 0, 16);
			// die checksum im original-headerBuffer auf 0 setzen, damit dieses nicht in die Berechnung der Checksumme mit eingeht
            Array.Clear(headerBuffer, 32, 16);

            // Everything after the 48-byte header is treated as one gzip stream.
            int dataLength = (int)inFile.Length - HEADER_SIZE;
            byte[] dataBuffer = new byte[dataLength];
            inFile.Read(dataBuffer, 0, dataLength);
            inFile.Close();

            byte[] dataBufferUncompressed = decompressData(dataBuffer);

            // This must run after the checksum field has been cleared and after decompression. The
            // stored hash covers the header with bytes 32..47 set to zero plus the uncompressed
            // payload, so hashing the file as read would never match.
            checkMd5(combineArrays(headerBuffer, dataBufferUncompressed), md5);

            readDatabaseData(dataBufferUncompressed, speakerCount);
        }

 
        /// <summary>
        /// Builds the exact byte sequence the stored MD5 was computed over: the 48-byte header,
        /// with its checksum field already zeroed, followed by the decompressed data rather than
        /// the compressed bytes read from the file.
        /// </summary>
        private byte[] combineArrays(byte[] headerBuffer, byte[] dataBuffer)
        {
            byte[] result = new byte[dataBuffer.Length + HEADER_SIZE];
            Array.Copy(headerBuffer, 0, result, 0, HEADER_SIZE);
            Array.Copy(dataBuffer, 0, result, HEADER_SIZE, dataBuffer.Length);

            return result;
        }

        private void createLists()
        {
            speakerList = new List<CalderixSpeakerData>();
            companyList = new Dictionary<int, string>();
            applicationList = new Dictionary<int, string>();
            categoryList = new Dictionary<int, string>();
            typeList = new Dictionary<int, string>();
        }

        /// <summary>
        /// Inflates a gzip buffer completely in 128-byte steps. The loop ends only when Read
        /// returns 0, meaning the end of the compressed stream.
        /// </summary>
        private byte[] decompressData(byte[] gzBuffer)
        {
            MemoryStream inMemoryStream = new MemoryStream(gzBuffer);
            MemoryStream outMemoryStream = new MemoryStream();

            inMemoryStream.Seek(0, SeekOrigin.Begin);
            GZipStream gZipStream = new GZipStream(inMemoryStream, CompressionMode.Decompress);

            BinaryWriter outZipWriter = new BinaryWriter(outMemoryStream);

            const int bufSize = 128;
            byte[] buf = new byte[bufSize];
            while (true)
            {
                int bytesRead = gZipStream.Read(buf, 0, bufSize);
                if (bytesRead == 0)
                    break;

                outZipWriter.Write(buf, 0, bytesRead);
            }

            gZipStream.Close();
            outMemoryStream.Position = 0;
            return outMemoryStream.ToArray();
        }

        /// <summary>
        /// Compares all 16 bytes of the computed hash with the stored one and throws on the first
        /// difference. Nothing is returned on success.
        /// </summary>
        private void checkMd5(byte[] data, byte[] md5)
        {
            MD5CryptoServiceProvider md5Service = new MD5CryptoServiceProvider();
            byte[] hash = md5Service.ComputeHash(data);

            for (int i = 0; i < 16; i++)
            {
                if (md5[i] != hash[i])
                {
                    throw new Exception("checksum error");
                }
            }
        }

        private void readDatabaseData(byte[] dataBuf, int speakerCount)
        {
            // The five collections are replaced here even though createLists already did so, so
            // each parse starts from empty collections.
            speakerList = new List<CalderixSpeakerData>();
            companyList = new Dictionary<int, string>();
            applicationList = new Dictionary<int, string>();
            categoryList = new Dictionary<int, string>();
            typeList = new Dictionary<int, string>();

            MemoryStream ms = new MemoryStream(dataBuf);
            ms.Position = 0;

            BinaryReader br = new BinaryReader(ms);

            // The payload has two parts. It starts with speakerCount fixed records of SPEAKER_SIZE
            // (256) bytes each. Every record after those is a tag record: one tag byte, one id
            // byte, then a BinaryReader length-prefixed string.
            while (br.PeekChar() != -1)
            {
                // The order is strict. Tag records are only parsed once the header's speaker count
                // is used up, so a wrong count shifts every later field.
                if (speakerCount > 0)
                {
                    // ReadBytes returns fewer than 256 bytes at the end of the stream, and the
                    // CalderixSpeakerData constructor then throws on the short copy.
                    byte[] data = br.ReadBytes(SPEAKER_SIZE);
                    speakerList.Add(new CalderixSpeakerData(data));
                    speakerCount--;
                }
                else
                {
                    byte tag = br.ReadByte();
                    byte id = br.ReadByte();
                    string s = br.ReadString();

                    // Tag 5 is the company, 2 the application, 1 the category and 3 the type. Any
                    // other tag is read and then dropped, so unknown tags do not break loading.
                    switch (tag)
                    {
                        case 5:
                            // Dictionary.Add throws on a repeated id within the same tag, so a
                            // duplicate id aborts the load.
                            companyList.Add(id, s);
                            break;

                        case 2:
                            applicationList.Add(id, s);
                            break;

                        case 1:
                            categoryList.Add(id, s);
                            break;

                        case 3:
                            typeList.Add(id, s);
                            break;

                        default:
                            break;
                    }

                }
            }
        }

        protected List<CalderixSpeakerData> speakerList;

        private Dictionary<int, string> companyList;
        private Dictionary<int, string> applicationList;
        private Dictionary<int, string> categoryList;
        private Dictionary<int, string> typeList;

        /// <summary>
        /// The format byte in the header must equal this value, or the load is rejected.
        /// </summary>
        protected const byte DATABASE_FORMAT_VERSION = 2;
        protected const string START = "CalderixSpeakerData";
        /// <summary>
        /// The header is 48 bytes, and its MD5 occupies bytes 32..47.
        /// </summary>
        protected const int HEADER_SIZE = 48;
        /// <summary>
        /// Must equal CalderixSpeakerData.SPEAKER_DATA_SIZE, since each record read here is passed
        /// to that constructor.
        /// </summary>
        protected const int SPEAKER_SIZE = 256;

        protected int version;
    }
}
