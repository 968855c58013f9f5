/*
 * Watches serial-port devices through WMI. Start runs Poll on a thread-pool timer right away and
 * then every second. Poll raises OnPortChanged with the device names on the first poll and
 * whenever the joined list differs from the last one reported. Stop disposes the timer, after
 * which polls raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;

namespace SUA
{
    /// <summary>
    /// Polls the serial ports every second and tells their names on the first poll and whenever
    /// they change.
    /// </summary>
    public class WMIPortDetector
    {
        public delegate void OnPortChangedHandler(string[] ports);

        public event OnPortChangedHandler OnPortChanged;

        private Timer mTimer;
        private string mLastPorts;

        public void Start()
        {
            mLastPorts = null;
            mTimer = new Timer(Poll, null, 0, 1000);
        }

        public void Stop()
        {
            if (mTimer != null)
            {
                mTimer.Dispose();
                mTimer = null;
            }
        }

        private void Poll(object state)
        {
            lock (this)
            {
                try
                {
                    List<string> ports = new List<string>();
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Name LIKE '%(COM%'"))
                    {
                        foreach (ManagementObject port in searcher.Get())
                        {
                            ports.Add(port["Name"].ToString());
                        }
                    }
                    // Joining lets a single string comparison detect any change. Because
                    // mLastPorts starts as null, the first poll reports even an empty list, whose
                    // join is an empty string.
                    string joined = string.Join("\n", ports);
                    if (mTimer != null && joined != mLastPorts && OnPortChanged != null)
                    {
                        mLastPorts = joined;
                        // The handler runs on a thread-pool thread, not the UI thread.
                        OnPortChanged(ports.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    // A failed query is only logged; the next poll a second later tries again.
                    HelperClass.Log.E(ex);
                }
            }
        }
    }
}
