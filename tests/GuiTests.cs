using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Calderix.Communication.Types;
using Calderix.GUI;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    public class GuiTests
    {
        private static GuiWidget window(GuiPanel panel, int x, int y, string image)
        {
            GuiWidget w = new GuiWidget(new GfxLoader().Image(image), 1, 1, true);
            w.X = x;
            w.Y = y;
            w.Visible = true;
            panel.Add(w);
            return w;
        }

        private static Volume volume()
        {
            Volume v = new Volume(1, 1, 1, 0.0, true, ChannelType.Output);
            v.Changed = false;
            return v;
        }

        /// <summary>
        /// A fader of 92 pixels for -80..12 dB, as a device layout's fader tag makes it, dragged
        /// 20 pixels down from 0 dB: the channel's volume is at -20 dB and waits to be sent.
        /// </summary>
        [Fact]
        public void FaderDragSetsTheVolumeGain()
        {
            GuiPanel panel = new GuiPanel(400, 400);
            GuiWidget w = window(panel, 0, 0, "widget200x300.png");
            Volume v = volume();
            GuiFader fader = new GuiFader(new GfxLoader().Image("fader_knob24x12.png"), null, 92, 20, 30, -80, 12, false);
            fader.ConnectData(new List<DataType> { v });
            w.Add(fader);

            // The 0 dB knob spans y 12..24 of the fader.
            mouse(panel, "OnMouseDown", 32, 30 + 18);
            mouse(panel, "OnMouseMove", 32, 30 + 38);
            mouse(panel, "OnMouseUp", 32, 30 + 38);

            Assert.Equal(-20.0, v.Gain, 1);
            Assert.True(v.Changed);
        }

        /// <summary>
        /// A polarity toggle of a channel's volume: one click inverts it and marks it for sending.
        /// </summary>
        [Fact]
        public void ToggleClickWritesItsFlag()
        {
            GuiPanel panel = new GuiPanel(400, 400);
            GuiWidget w = window(panel, 0, 0, "widget200x300.png");
            Volume v = volume();
            GuiToggleButton toggle = new GuiToggleButton(null, null);
            toggle.X = 10;
            toggle.Y = 30;
            toggle.SetType("Inv");
            toggle.ConnectData(new List<DataType> { v });
            w.Add(toggle);

            click(panel, 20, 35);

            Assert.True(v.Inv);
            Assert.True(v.Changed);
        }

        /// <summary>
        /// At 200 % a click at control point 700,100 is canvas point 350,50, inside the second
        /// window, which alone becomes marked.
        /// </summary>
        [Fact]
        public void ZoomedClickMarksTheWindowUnderTheMouse()
        {
            GuiPanel panel = new GuiPanel(true);
            panel.MouseSelectionEnabled = true;
            panel.ZoomEnabled = true;
            GuiWidget first = window(panel, 0, 0, "widget100x100.png");
            GuiWidget second = window(panel, 300, 0, "widget100x100.png");
            int changes = 0;
            panel.SelectionChanged += (s, e) => changes++;
            panel.Zoom = 2.0f;

            click(panel, 700, 100);

            Assert.Equal(new List<GuiWidget> { second }, panel.MarkedWidgets);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void DictFormatsTextsAndFallsBackToEnglish()
        {
            Dict dict = new Dict("FRA");

            Assert.Equal("Volume (3)", string.Format(dict.Get(69), 3));
            Assert.Equal("loading...", dict.Get(154));
        }

        /// <summary>
        /// A reply loaded on the communication thread only marks the panel; the form's timer reads
        /// UpdateGui once.
        /// </summary>
        [Fact]
        public void NewDataMarksThePanelForUpdate()
        {
            GuiPanel panel = new GuiPanel(400, 400);
            GuiWidget w = window(panel, 0, 0, "widget200x300.png");
            Volume v = volume();
            GuiFader fader = new GuiFader(null, null, 92, 20, 30, -80, 12, false);
            fader.ConnectData(v);
            w.Add(fader);
            bool initial = panel.UpdateGui;
            Assert.False(panel.UpdateGui);

            Thread com = new Thread(() => v.Load(new Volume(1, 1, 1, -6.0, true, ChannelType.Output), DataTypeNewDataEventTrigger.Device));
            com.Start();
            com.Join();

            Assert.True(panel.UpdateGui);
            Assert.False(panel.UpdateGui);
        }
    }
}
