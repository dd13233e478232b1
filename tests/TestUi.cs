using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CalveZa.Tests
{
    /// <summary>
    /// Helpers the test classes share (imported with using static): waiting, private fields,
    /// named controls, mouse input, and modal forms on a thread of their own.
    /// </summary>
    internal static class TestUi
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static void waitFor(Func<bool> condition, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(10);
        }

        internal static T field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, All).GetValue(o);
        }

        internal static T find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        internal static void mouse(Control panel, string handler, int x, int y)
        {
            MethodInfo m = typeof(Control).GetMethod(handler, All, null, new[] { typeof(MouseEventArgs) }, null);
            m.Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        internal static void click(Control panel, int x, int y)
        {
            mouse(panel, "OnMouseDown", x, y);
            mouse(panel, "OnMouseUp", x, y);
        }

        /// <summary>
        /// Runs the modal form on an STA thread; act is called on it every 50 ms until it closes.
        /// </summary>
        internal static void showDialog(Form form, Action<Form> act)
        {
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    timer.Interval = 50;
                    timer.Tick += (s, e) => act(form);
                    timer.Start();
                    form.ShowDialog();
                    timer.Dispose();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(30000), form.GetType().Name + " did not close");
            Assert.Null(error);
        }
    }
}
