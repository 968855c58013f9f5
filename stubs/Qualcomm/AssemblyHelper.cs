// Stand-in for Qualcomm's .NET kernel interface: lets assemblies load from a subfolder of the
// application base.
using System;
using System.IO;
using System.Reflection;

namespace QTMDotNetKernelInterface
{
    public static class AssemblyHelper
    {
        public static void SetPrivateBinPath2(string folder)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string file = Path.Combine(dir, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
        }
    }
}
