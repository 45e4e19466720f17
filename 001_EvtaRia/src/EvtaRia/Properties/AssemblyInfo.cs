using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyConfigurationAttribute("")]
[assembly: AssemblyFileVersionAttribute("1.0.0.0")]
[assembly: AssemblyTitleAttribute("EvtaRia")]
[assembly: AssemblyProductAttribute("EvtaRia")]
[assembly: AssemblyTrademarkAttribute("")]
[assembly: AssemblyVersionAttribute("1.0.0.0")]
[assembly: ComVisible(false)]
