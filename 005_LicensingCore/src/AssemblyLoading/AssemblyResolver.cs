/*
 * Supplies an assembly stored as a manifest resource of this one when the runtime fails to find
 * it, and serves resource requests from that assembly. The static constructor registers both
 * AppDomain handlers before loading the embedded name, so that load is answered by
 * ResolveAssembly. EnsureInitialized is empty and only forces the static constructor to run.
 */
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
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(ResolveResource);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string embeddedName = EmbeddedAssemblyName(executingAssembly);
            MainAssembly = Assembly.Load(embeddedName);

        }
        internal static void EnsureInitialized()
        {
        }

        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string embeddedName = EmbeddedAssemblyName(executingAssembly);
            // StartsWith matches both the bare embedded name and a display name that begins with
            // it; other requests return null so normal resolution carries on.
            if (args.Name.StartsWith(embeddedName))
            {
                Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(embeddedName);
                byte[] assemblyBytes = ResourceDecoder.DecodeWithFallback(97L, manifestResourceStream);
                return Assembly.Load(assemblyBytes);
            }
            return null;
        }

        /// <summary>
        /// Builds the simple name plus "&amp;&amp;": a full name "Abc, Culture=neutral" gives
        /// "Abc&amp;&amp;", which is also the resource name read above.
        /// </summary>
        private static string EmbeddedAssemblyName(Assembly a)
        {
            string name = a.FullName;
            int comma = name.IndexOf(',');
            if (comma >= 0)
            {
                name = name.Substring(0, comma);
            }
            return string.Concat(name, '&', '&');
        }
        private static Assembly ResolveResource(object sender, ResolveEventArgs args)
        {
            // Hands back MainAssembly only when it lists exactly the requested resource name.
            if (MainAssembly != null)
            {
                string[] manifestResourceNames = MainAssembly.GetManifestResourceNames();
                int i = 0;
                while (i < manifestResourceNames.Length)
                {
                    if (manifestResourceNames[i] == args.Name)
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
