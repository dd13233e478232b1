namespace CalveZa
{
    /// <summary>
    /// Name and position of one group of the group view as read from a project file. The size is
    /// not kept; the group widgets size themselves when they are rebuilt.
    /// </summary>
    public class GroupData
    {
        private string name;
        private int x;
        private int y;

        public GroupData(string name, int x, int y, int width, int height)
        {
            this.name = name;
            this.x = x;
            this.y = y;
        }

        public string Name
        {
            get { return name; }
        }

        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }
    }
}
