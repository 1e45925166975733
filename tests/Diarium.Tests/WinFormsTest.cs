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
        /// A main window over a new journal, which opens no file at its start
        /// </summary>
        public static FormMain NewMainWindow()
        {
            DiariumData.Journal = new Journal();
            DiariumData.Options.AutoLoadDataFile = false;
            return new FormMain();
        }

        /// <summary>
        /// Runs the action and closes the first message box it shows; gives the box's caption,
        /// or null when none was shown
        /// </summary>
        public static string CloseMessageBox(Action action)
        {
            string caption = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Modal)
                    {
                        caption = form.Text;
                        timer.Stop();
                        form.Close();
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
            }
            return caption;
        }

        /// <summary>
        /// The first control of the type inside the given one
        /// </summary>
        public static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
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
