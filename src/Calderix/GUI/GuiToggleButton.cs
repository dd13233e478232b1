using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// An on/off button. Its type names the bool member it switches on its data ("On" when none
    /// is given: mute buttons, filter and crossover switches; "Inv" for polarity, ...). Special
    /// types: "WindowFunction" opens and closes the windows connected to it,
    /// "EqualizerMasterSwitch" switches all its filters at once; a link button switches its bit
    /// (link id) of the device's channel link. Without data it keeps its own state.
    /// </summary>
    public class GuiToggleButton : GuiElementBase
    {
        protected Image imgOff;
        protected Image imgOn;
        protected string type = "";
        private bool isLinkButton;
        private int linkId;
        private int exclusive;
        private bool localPressed;
        private Color textColor = GuiDraw.TextColor;
        private Font font = GuiDraw.Font;

        public event ToggleButtonEventHandler Toggled;

        protected GuiToggleButton()
        {
            width = 60;
            height = 20;
        }

        public GuiToggleButton(Image imgOff, Image imgOn)
        {
            this.imgOff = imgOff;
            this.imgOn = imgOn;
            SizeFrom(imgOff ?? imgOn, 60, 20);
        }

        /// <summary>
        /// Buttons of one exclusive group (not 0) in a window switch each other off.
        /// </summary>
        public int Exclusive
        {
            get { return exclusive; }
            set { exclusive = value; }
        }

        public void SetType(string type)
        {
            this.type = (type ?? "").Trim();
        }

        public void SetIsLinkButton()
        {
            isLinkButton = true;
        }

        public void SetLinkId(int linkId)
        {
            this.linkId = linkId;
        }

        /// <summary>
        /// An HTML colour name or #rrggbb value for the caption.
        /// </summary>
        public void SetTextColor(string color)
        {
            try
            {
                textColor = ColorTranslator.FromHtml(color.Trim());
            }
            catch (Exception)
            {
                textColor = GuiDraw.TextColor;
            }
        }

        public void SetTinyFont()
        {
            font = GuiDraw.TinyFont;
        }

        private bool actsOnAll
        {
            get { return isGroup || type == "EqualizerMasterSwitch"; }
        }

        private List<DataType> switchTargets()
        {
            List<DataType> result = new List<DataType>();
            foreach (DataType d in (actsOnAll ? ConnectedDataList : Targets()))
            {
                if (!(d is Link) && DataValue.Resolve(d, switchType, true) != null)
                {
                    result.Add(d);
                }
            }
            return result;
        }

        private string switchType
        {
            get { return (type == "EqualizerMasterSwitch" || type == "WindowFunction") ? "On" : type; }
        }

        private Link link
        {
            get
            {
                foreach (DataType d in ConnectedDataList)
                {
                    if (d is Link)
                    {
                        return (Link)d;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The state shown: the open state of connected windows, the link bit, the (for the master
        /// switch: any) switched data, or the button's own state.
        /// </summary>
        internal virtual bool Pressed
        {
            get
            {
                if (ViewWidgets.Count > 0)
                {
                    return ViewShown;
                }
                if (isLinkButton)
                {
                    Link l = link;
                    return l != null ? l.GetLink(linkId) : localPressed;
                }
                List<DataType> targets = switchTargets();
                if (targets.Count == 0)
                {
                    return localPressed;
                }
                if (type == "EqualizerMasterSwitch")
                {
                    foreach (DataType d in targets)
                    {
                        bool on;
                        if (DataValue.TryGetBool(d, DataValue.Resolve(d, switchType, true), out on) && on)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                bool value;
                DataValue.TryGetBool(targets[0], DataValue.Resolve(targets[0], switchType, true), out value);
                return value;
            }
        }

        /// <summary>
        /// Switches the data (or the link bit, or the button's own state).
        /// </summary>
        internal virtual void SetPressed(bool pressed)
        {
            localPressed = pressed;
            if (isLinkButton)
            {
                Link l = link;
                if (l != null)
                {
                    l.SetLink(linkId, pressed);
                    l.Readback = false;
                    l.Changed = true;
                }
            }
            else
            {
                foreach (DataType d in switchTargets())
                {
                    DataValue.Set(d, DataValue.Resolve(d, switchType, true), pressed);
                }
            }
            Invalidate();
        }

        internal override void MouseDown(Point p, MouseButtons button, Keys modifiers)
        {
            if (button != MouseButtons.Left)
            {
                return;
            }
            if (ViewWidgets.Count > 0)
            {
                ToggleViewWidgets();
                return;
            }
            Click();
        }

        /// <summary>
        /// What a click does: switch to the other state and tell the window.
        /// </summary>
        protected virtual void Click()
        {
            bool pressed = !Pressed;
            SetPressed(pressed);
            if (Toggled != null)
            {
                Toggled(this, new ToggleButtonEventArgs(pressed));
            }
        }

        internal override void Paint(Graphics g)
        {
            bool on = Pressed;
            Rectangle r = new Rectangle(0, 0, Width, Height);
            if (!GuiDraw.Image(g, on ? imgOn : imgOff, 0, 0))
            {
                GuiDraw.Button(g, r, on, on ? CalteZaColor.Green : (hovered ? GuiDraw.FaceLight : GuiDraw.Face));
            }
            GuiDraw.Text(g, Text, font, textColor, r, GuiDraw.Center);
        }
    }
}
