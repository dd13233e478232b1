using System;
using System.Reflection;
using System.Windows.Forms;

namespace CalveZa
{
    /// <summary>
    /// About box: program name, version of the running program and the maker. The caller sets the
    /// title.
    /// </summary>
    public partial class Info : Form
    {
        public Info()
        {
            InitializeComponent();

            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            labelVersion.Text = String.Format("Version {0}.{1}.{2}", version.Major, version.Minor, version.Build);
            labelRuntime.Text = ".NET " + Environment.Version;
        }
    }
}
