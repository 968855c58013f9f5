// Stand-in for Qualcomm's phone library (QMSL): talks to simulated phones instead of a COM port.
// Each subfolder of $SUA_PHONES (default "phones" in the working directory) is one phone, named
// by its port's friendly name, e.g. "Qualcomm HS-USB Diagnostics 9091 (COM12)". In it: "nv71531"
// (the software version), "efs/" (the phone's file system) and one file per flashed partition.
using System;
using System.IO;
using System.Xml;

namespace MESUtils
{
    public static class QMSLWrapper2
    {
        private static string sPhone;

        private static string Efs(string path)
        {
            return Path.Combine(sPhone, "efs", path.TrimStart('/'));
        }

        public static bool ConnectServer(int comPort)
        {
            string phones = Environment.GetEnvironmentVariable("SUA_PHONES") ?? "phones";
            sPhone = null;
            if (Directory.Exists(phones))
            {
                foreach (string dir in Directory.GetDirectories(phones))
                {
                    if (dir.EndsWith("(COM" + comPort + ")"))
                    {
                        sPhone = dir;
                    }
                }
            }
            return sPhone != null;
        }

        public static void DisconnectServer()
        {
            sPhone = null;
        }

        /// <summary>
        /// The software version kept in NV item 71531.
        /// </summary>
        public static string ReadNv71531()
        {
            try
            {
                return File.ReadAllText(Path.Combine(sPhone, "nv71531")).Trim();
            }
            catch (Exception ex)
            {
                return "exception occurred: " + ex.Message;
            }
        }

        /// <summary>
        /// Names of the files in a folder of the phone's EFS.
        /// </summary>
        public static string[] EfsDirectory(string path)
        {
            string[] files = Directory.GetFiles(Efs(path));
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = Path.GetFileName(files[i]);
            }
            return files;
        }

        public static bool EfsReadFile(string path, string localFile)
        {
            try
            {
                File.Copy(Efs(path), localFile, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool EfsWriteFile(string localFile, string path)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Efs(path)));
                File.Copy(localFile, Efs(path), true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Flashes each image that rawprogram lists (program filename, label) from rawprogram's
        /// folder; the label "userdata" also wipes the EFS. False when a file is missing.
        /// </summary>
        public static bool FirehoseDownload(string programmer, string rawprogram, string patch)
        {
            if (sPhone == null || !File.Exists(programmer) || !File.Exists(rawprogram) || !File.Exists(patch))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(rawprogram);
            string dir = Path.GetDirectoryName(rawprogram);
            foreach (XmlElement program in doc.SelectNodes("//program[@filename!='']"))
            {
                string image = Path.Combine(dir, program.GetAttribute("filename"));
                if (!File.Exists(image))
                {
                    return false;
                }
                string label = program.GetAttribute("label");
                File.Copy(image, Path.Combine(sPhone, label), true);
                if (label == "userdata" && Directory.Exists(Path.Combine(sPhone, "efs")))
                {
                    Directory.Delete(Path.Combine(sPhone, "efs"), true);
                    Directory.CreateDirectory(Path.Combine(sPhone, "efs"));
                }
            }
            return true;
        }
    }
}
