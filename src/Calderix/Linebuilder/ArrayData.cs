using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace Calderix.Linebuilder
{
    //####SpeakerClass
    public class Speaker
    {
        /// <summary>
        /// This value is used as a direct slot number in LineDataSet.spkarray, so it must be 1 to
        /// 64.
        /// </summary>
        public int index;//Index of the used Array Speaker
        public double position = 0;//Speaker Position
        public int channel=0;//DSP Channel
        public int segment=1;//Segment for DSP load control
        public int id=-1;//DSP ID of the DSP controlling this speaker
        public Speaker()
        { 
        }
    }
    //####end SpeakerClass
    public class ArrayData //Main Contanier for valid Speaker details
    {
        public string name="name";
        public string Version="1.0";
        public int spkcount= 16;
        public int stack = 1;
        public double graficwidth=0.200;
        public double graficheight=2.200;
        public double graficdepth=0.2;
        public double graficoffset=0.4;

        public double spksize=0.1;
        public double spkspacing=0.105;
        public double spkspl=104;

        public List<Speaker> speakerlist=new List<Speaker>();//List of all line speakers

        public ArrayData()
        {
            speakerlist.Clear();
        }
        
    }

}
