using System;
using System.Windows.Forms;

namespace MESUtils
{
    public static class ThreadUtils
    {
        /// <summary>
        /// Runs the action on the control's UI thread.
        /// </summary>
        public static void SafeExecute<T>(Control c, Action<T> a, T arg)
        {
            if (c.InvokeRequired)
            {
                c.Invoke(a, arg);
            }
            else
            {
                a(arg);
            }
        }
    }
}
