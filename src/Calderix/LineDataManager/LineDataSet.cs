/*
 * Holds per-line speaker data for the line data manager. A LineDataSet owns a 65-slot
 * SingleSpeaker array; its constructor gives slots 1 to 64 default values. PreReadLineData then
 * overwrites those defaults from a line definition file chosen by devicetype. The file is parsed
 * through BuilderPanel.xmlreadfile, and each listed speaker is copied into the array slot named by
 * its index.
 */
using Calderix.Communication.Types;
using System;
using System.Windows.Forms;
using System.IO;
using Calderix.Linebuilder;



namespace Calderix.LineDataManager
{
    public class SpeakerID
    {
        public byte id0;
        public byte id1;
        public byte id2;
        public byte id4;
    }
    public class SpeakerPosition
    {
        public double PosX=1;
        public double PosY=2;
        public double PosZ;
    }
    public class SingleSpeaker
    {
        public int spkindex;
        public double spkposrel;
        public double spksize=0.105;
        public double spkSPL=104;
        public int frqrange=20000;
        public int local_adr;

        public SystemDelay Delay;
        public DynamicGain Gain;
        public bool readbackfinished;
    }
    public class LineDataSet
    {
        public bool readback;
        public bool readbackrequest;
        public bool readbackactive;
        public bool recalculate;
        public int onlinestatus;
        public string name;
        public string devicetype;
        public int global_adr;
        public SpeakerID ID=new SpeakerID();
        public int spkcount=16;
        public int type;
        
        public double spl0=104;
        public SpeakerPosition graficbox=new SpeakerPosition();
        public double speakeroffset=0.3;
        public double speakerspacing=0.101;
        public double graficwidth=0.2;
        public string Version = "1.0";
        public byte[] fwversion = { 2, 4, 0 };
        public double speakersize = 0.100;
        /// <summary>
        /// Slot 0 stays null because the constructor fills only 1 to 64, so speaker indices are
        /// 1-based.
        /// </summary>
        public SingleSpeaker[] spkarray = new SingleSpeaker[65];

        public LineDataSet()
        {
            name="testspeaker";
            devicetype = "-";
            ID.id0 = 0x1;
            ID.id1 = 2;
            //Create Speakerdata for 64 lines
            for (int i = 1; i <= 64; i++)
            {
                spkarray[i] = new SingleSpeaker();
                spkarray[i].spkindex = i;
                spkarray[i].spksize = 0.105;
                // Positions step by the speaker size, so speaker 3 sits at 3 * 0.105 = 0.315.
                spkarray[i].spkposrel = i * spkarray[i].spksize;
                spkarray[i].spkSPL = 104;
            }
        }

        /// <summary>
        /// Loads &lt;StartupPath&gt;\Linedata\&lt;devicetype&gt;.fln and returns 0, or returns -1
        /// without changing any field when that file does not exist. id is written into local_adr
        /// of every speaker listed in the file, while slots the file does not list keep their
        /// previous values.
        /// </summary>
        public int PreReadLineData(int id)
        {
            int result = -1;
            string name;
            name = this.devicetype;
            string date = "";
            date =Application.StartupPath + "\\Linedata\\" + name + ".fln";
            if (File.Exists(date))
            {
                BuilderPanel b = new BuilderPanel();
                b.newline = b.xmlreadfile(date);
                this.name = b.newline.name;
                this.Version = b.newline.Version;
                this.spkcount = b.newline.spkcount;
                // The file's graphic height is kept in the PosZ field of graficbox.
                this.graficbox.PosZ = b.newline.graficheight;

                // Each s.index must be 1 to 64, since slot 0 is null and higher indices lie
                // outside the array.
                foreach (Speaker s in b.newline.speakerlist)
                {
                    spkarray[s.index].spkindex = s.index;
                    spkarray[s.index].spkposrel = s.position;
                    spkarray[s.index].spksize = b.newline.spksize;
                    spkarray[s.index].spkSPL = b.newline.spkspl;
                    spkarray[s.index].local_adr = id;
                }
                result = 0; //Daten zum Senden bereit
            }
            return result;
        }
    }



}
