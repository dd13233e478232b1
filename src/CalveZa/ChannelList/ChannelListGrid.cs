using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    class ChannelListGrid : DataGridView
    {
        public ChannelListGrid()
        {
            // Cuts flicker from the frequent repaints of the custom-drawn cells.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Runs update on the settled selection: Mono raises SelectionChanged for each row a click
        /// deselects, .NET once. While the grid is disposed (Mono takes it off its panel first and
        /// then clears the selection) update does not run.
        /// </summary>
        public void AfterSelectionSettles(MethodInvoker update)
        {
            if (Parent == null)
                return;
            if (IsHandleCreated)
                BeginInvoke(update);
            else
                update();
        }
    }
}
