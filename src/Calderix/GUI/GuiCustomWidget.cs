using System.Collections.Generic;
using System.Drawing;

namespace Calderix.GUI
{
    /// <summary>
    /// A custom group window holding the group's mute and preset buttons.
    /// </summary>
    public class GuiCustomWidget : GuiWidget
    {
        public GuiCustomWidget(Image background, Dict dict)
            : base(background, 0, 0)
        {
            SetDict(dict);
        }

        /// <summary>
        /// The buttons of the group, in the order they were added.
        /// </summary>
        public List<GuiElementBase> Elements
        {
            get { return Children; }
        }
    }
}
