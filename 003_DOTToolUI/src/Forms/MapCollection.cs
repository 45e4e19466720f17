using System.Collections.Generic;

namespace GalriDor.Forms
{
    public static class MapCollection
    {
        static readonly Dictionary<int, string> InfoParameter = new Dictionary<int, string>
        {
            { 7410, "Host Model Mapper" },
            { 7429, "Linked Model Mapper" },
        };

        /// <summary>
        /// An unknown line number throws KeyNotFoundException from the indexer.
        /// </summary>
        public static string GetLine_InfoParameter(int line) => InfoParameter[line];
    }
}
