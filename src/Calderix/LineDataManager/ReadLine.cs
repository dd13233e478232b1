/*
 * Loads a line definition from a file path or a memory stream through BuilderPanel and copies it
 * into a LineDataSet supplied by the caller, writing each listed speaker into the slot given by
 * its index.
 */
using Calderix.Linebuilder;
using System;
using System.IO;

namespace Calderix.LineDataManager
{
    public class ReadLine
    {
        public void ReadLineDataSet(string strFileName,LineDataSet cpl)
        {
                //Readline
            BuilderPanel b=new BuilderPanel();
            b.newline = b.xmlreadfile(strFileName);
            cpl.name = b.newline.name;
            cpl.Version = b.newline.Version;
            cpl.spkcount = b.newline.spkcount;
            cpl.graficbox.PosZ = b.newline.graficheight;

            // Speakers absent from the file keep their old values, and an index of 0 or above 64
            // reaches a null or out-of-range slot.
            foreach (Speaker s in b.newline.speakerlist)
            {
                cpl.spkarray[s.index].spkindex = s.index;
                cpl.spkarray[s.index].spkposrel = s.position;
                cpl.spkarray[s.index].spksize = b.newline.spksize;
                cpl.spkarray[s.index].spkSPL = b.newline.spkspl;
            }

        }
        /// <summary>
        /// Unlike the file overload, this one also copies offset, spacing, size and SPL into the
        /// set-wide fields; neither overload sets local_adr.
        /// </summary>
        public void ReadLineDataSet(MemoryStream stream, LineDataSet cpl)
        {
            BuilderPanel b = new BuilderPanel();
            b.newline = b.xmlreadstream(stream);
            cpl.name = b.newline.name;
            cpl.Version = b.newline.Version;
            cpl.spkcount = b.newline.spkcount;
            cpl.graficbox.PosZ = b.newline.graficheight;
            cpl.speakeroffset = b.newline.graficoffset;
            cpl.speakerspacing=b.newline.spkspacing;
            cpl.speakersize = b.newline.spksize;
            cpl.spl0 = b.newline.spkspl;
   
            foreach (Speaker s in b.newline.speakerlist)
            {
                cpl.spkarray[s.index].spkindex = s.index;
                cpl.spkarray[s.index].spkposrel = s.position;
                cpl.spkarray[s.index].spksize = b.newline.spksize;
                cpl.spkarray[s.index].spkSPL = b.newline.spkspl;
            }

        }
    }
}
