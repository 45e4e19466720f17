using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace AssemblyLoading
{
    internal sealed class AssemblyResolver
    {
        private static readonly Assembly MainAssembly;

        static AssemblyResolver()
        {
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(HandleIt);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(HandleWS);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string s = EmbeddedAssemblyName(executingAssembly);
            MainAssembly = Assembly.Load(s);

        }
        internal static void EnsureInitialized()
        {
        }

        private static Assembly HandleWS(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string text2 = EmbeddedAssemblyName(executingAssembly);
            if (args.Name.StartsWith(text2))
            {
                Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(text2);
                byte[] array = ResourceDecoder.DecodeWithFallback(97L, manifestResourceStream);
                return Assembly.Load(array);
            }
            return null;
        }

        private static string EmbeddedAssemblyName(Assembly a)
        {
            string text = a.FullName;
            int num = text.IndexOf(',');
            if (num >= 0)
            {
                text = text.Substring(0, num);
            }
            return string.Concat(text, '&', '&');
        }
        private static Assembly HandleIt(object sender, ResolveEventArgs args)
        {
            if (MainAssembly != null)
            {
                string[] manifestResourceNames = MainAssembly.GetManifestResourceNames();
                string[] array = manifestResourceNames;
                int i = 0;
                while (i < array.Length)
                {
                    string name = args.Name;
                    if (array[i] == name)
                    {
                        return MainAssembly;
                    }
                    i++;
                }
                return null;
            }
            return MainAssembly;
        }
    }
}
