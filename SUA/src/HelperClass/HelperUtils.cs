using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;

namespace SUA.HelperClass
{
    public static class HelperUtils
    {
        public static bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Content length of a remote file by a HEAD request, 0 when it can't be had.
        /// </summary>
        public static long GetHttpLength(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.ContentLength;
                }
            }
            catch (Exception ex)
            {
                Log.E(ex);
                return 0;
            }
        }

        /// <summary>
        /// Free space in KB of a drive ("C") or mount point ("/").
        /// </summary>
        public static long GetHardDiskSpace(string drive)
        {
            return new DriveInfo(drive).AvailableFreeSpace / 1024;
        }
    }
}
