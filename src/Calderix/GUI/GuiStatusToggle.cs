/*
 * Shows a status or function state as an image, or as a coloured button or LED, and opens its
 * window through the view toggle mechanism. StatusId folds all connected data into one number per
 * draw, and Paint uses it to look up a state's images. The window's open state then picks that
 * state's on or off image, and a drawn colour stands in when there is no image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A status display that also opens its window (see GuiWidget.ConnectViewHideToggle). Its
    /// status id picks the images: for the Status type the worst status of the connected device
    /// status, controls, standby and amplifier status (0 ok, 1 warning, 2 fault); for a function
    /// type (Equalizer, Delay, ...) 1 while any connected function is switched on, else 0. The
    /// on image is shown while the window is open. With CatchNoMouse clicks go to what lies below.
    /// </summary>
    public class GuiStatusToggle : GuiElementBase
    {
        private Dictionary<int, StatusToggleState> states;
        private FunctionStatusType functionType;
        private bool catchNoMouse;
        private bool drawBorder = true;

        public GuiStatusToggle(Dictionary<int, StatusToggleState> statusImgList, FunctionStatusType currentFunctionStatusType)
        {
            // The caller's dictionary is copied, so later changes to it don't alter the images;
            // null gives an empty set, and every lookup then falls back to drawing.
            states = statusImgList != null ? new Dictionary<int, StatusToggleState>(statusImgList) : new Dictionary<int, StatusToggleState>();
            functionType = currentFunctionStatusType;
            Image size = null;
            // The size comes from the first state, in the dictionary's enumeration order, that has
            // an off or on image; 20, 20 are passed to SizeFrom alongside it.
            foreach (StatusToggleState s in states.Values)
            {
                size = s.Off ?? s.On;
                if (size != null)
                {
                    break;
                }
            }
            SizeFrom(size, 20, 20);
        }

        public FunctionStatusType FunctionType
        {
            get { return functionType; }
        }

        public bool CatchNoMouse
        {
            get { return catchNoMouse; }
            set { catchNoMouse = value; }
        }

        public bool DrawBorder
        {
            get { return drawBorder; }
            set { drawBorder = value; Invalidate(); }
        }

        internal override bool TakesMouse
        {
            // With CatchNoMouse set the element reports that it takes no mouse input, so clicks
            // reach what lies beneath it.
            get { return !catchNoMouse; }
        }

        /// <summary>
        /// The status shown now.
        /// </summary>
        internal int StatusId
        {
            get
            {
                int status = 0;
                foreach (DataType d in ConnectedDataList)
                {
                    if (functionType == FunctionStatusType.Status)
                    {
                        // Status keeps the highest value across all connected data; for example,
                        // data reporting 0, 2 and 1 give 2.
                        status = Math.Max(status, DataValue.Status(d));
                    }
                    else if (isActive(d))
                    {
                        // For function types the result is only ever 0 or 1, however many data are
                        // active.
                        status = 1;
                    }
                }
                return status;
            }
        }

        private static bool isActive(DataType d)
        {
            bool on;
            // A resolvable bool On member decides first; a datum without one falls back to a
            // public Flags property, where any nonzero value counts as active.
            string member = DataValue.Resolve(d, "On", true);
            if (member != null && DataValue.TryGetBool(d, member, out on))
            {
                return on;
            }
            PropertyInfo flags = d.GetType().GetProperty("Flags", BindingFlags.Public | BindingFlags.Instance);
            if (flags != null)
            {
                object v = flags.GetValue(d, null);
                return v != null && Convert.ToInt64(v) != 0;
            }
            return false;
        }

        internal override void Paint(Graphics g)
        {
            int status = StatusId;
            bool open = ViewShown;
            StatusToggleState state;
            // An unknown status falls back to state 0's images; if that is missing too, state
            // stays null and the colour drawing below is used.
            if (!states.TryGetValue(status, out state))
            {
                states.TryGetValue(0, out state);
            }
            Rectangle r = new Rectangle(0, 0, Width, Height);
            Image img = state != null ? (open ? state.On : state.Off) : null;
            if (!GuiDraw.Image(g, img, 0, 0))
            {
                Color c;
                if (functionType == FunctionStatusType.Status)
                {
                    // 2 draws red, 1 draws orange, and any other value draws green.
                    c = status == 2 ? CalteZaColor.Red : (status == 1 ? CalteZaColor.Orange : CalteZaColor.Green);
                }
                else
                {
                    c = status != 0 ? CalteZaColor.Blue : GuiDraw.Face;
                }
                // With a border the element is drawn as a button that looks pressed while the
                // window is open; without one it is an inset LED in the same colour.
                if (drawBorder)
                {
                    GuiDraw.Button(g, r, open, c);
                }
                else
                {
                    GuiDraw.Led(g, new Rectangle(1, 1, Width - 3, Height - 3), c);
                }
            }
            // The text is centred over the whole element and drawn on top of the image or the
            // drawn face.
            GuiDraw.Text(g, Text, GuiDraw.Font, GuiDraw.TextColor, r, GuiDraw.Center);
        }
    }
}
