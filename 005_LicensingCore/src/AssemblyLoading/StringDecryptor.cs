/*
 * Reads the JSON string table resource once, when the class is first used, into an int-keyed
 * dictionary; GetString then throws KeyNotFoundException for any key not in the table.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace AssemblyLoading
{
    internal static class StringDecryptor
    {
        private static readonly Dictionary<int, string> Strings = JsonConvert.DeserializeObject<Dictionary<int, string>>(Encoding.UTF8.GetString(
            ResourceDecoder.DecodeWithFallback(97L, Assembly.GetExecutingAssembly().GetManifestResourceStream("LicensingCore.StringTable.json"))));

        internal static string GetString(int offset)
        {
            return Strings[offset];
        }
    }
}
