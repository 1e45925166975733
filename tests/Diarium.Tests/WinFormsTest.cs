using System;
using System.Reflection;
using System.Windows.Forms;

namespace Diarium.Tests
{
    /// <summary>
    /// Helpers for driving the windows under test
    /// </summary>
    static class WinFormsTest
    {
        public static void Pump()
        {
            for (int i = 0; i < 5; ++i)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Calls a protected event method, as the window's own message would
        /// </summary>
        public static void Raise(object target, string method, EventArgs e)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null,
                new Type[] { e.GetType() }, null).Invoke(target, new object[] { e });
        }
    }
}
