using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A button of a custom group: a mute button switches the volumes and routings of its
    /// members together (and, in an exclusive group, switches the group's other buttons off); a
    /// preset button ("Preset" type) loads each member device's preset of PresetList and shows
    /// pressed while all of them have it loaded. A momentary button acts only while held.
    /// </summary>
    public class GuiGroupToggleButton : GuiToggleButton
    {
        private bool momentary;
        private Dictionary<int, int> presetList;

        public GuiGroupToggleButton(Image imgOff, Image imgOn, bool momentary, Dict dict)
            : base(imgOff, imgOn)
        {
            this.momentary = momentary;
        }

        public bool IsPresetButton
        {
            get { return type == "Preset"; }
        }

        /// <summary>
        /// Preset number per device address; null until a preset function is added.
        /// </summary>
        public Dictionary<int, int> PresetList
        {
            get { return presetList; }
        }

        public void AddPresetFunction(int deviceAddr, int presetNr)
        {
            if (presetList == null)
            {
                presetList = new Dictionary<int, int>();
            }
            presetList[deviceAddr] = presetNr;
            Invalidate();
        }

        protected override bool Accepts(DataType data)
        {
            return IsPresetButton ? data is CurrentPreset : true;
        }

        internal override bool Pressed
        {
            get
            {
                if (!IsPresetButton)
                {
                    return base.Pressed;
                }
                bool any = false;
                foreach (DataType d in ConnectedDataList)
                {
                    int nr;
                    CurrentPreset p = d as CurrentPreset;
                    if (p == null || presetList == null || !presetList.TryGetValue(d.DeviceAddr, out nr))
                    {
                        continue;
                    }
                    if (p.Nr != nr)
                    {
                        return false;
                    }
                    any = true;
                }
                return any;
            }
        }

        internal override void SetPressed(bool pressed)
        {
            if (!IsPresetButton)
            {
                base.SetPressed(pressed);
            }
            else if (pressed && presetList != null)
            {
                foreach (DataType d in ConnectedDataList)
                {
                    int nr;
                    if (d is CurrentPreset && presetList.TryGetValue(d.DeviceAddr, out nr))
                    {
                        ((CurrentPreset)d).Nr = nr;
                        d.Readback = false;
                        d.Changed = true;
                    }
                }
                Invalidate();
            }
        }

        protected override void Click()
        {
            if (IsPresetButton || momentary)
            {
                SetPressed(true);
            }
            else
            {
                base.Click();
            }
        }

        internal override void MouseUp(Point p, MouseButtons button)
        {
            if (momentary && !IsPresetButton && button == MouseButtons.Left)
            {
                SetPressed(false);
            }
        }
    }
}
