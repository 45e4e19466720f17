using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalriDor.Common
{
    public class ParamValue
    {
        public string parameter { get; set; }
        public string value { get; set; }
    }

    public class SourceEleTypeStruct
    {
        public string name { get; set; }
        public string elementId { get; set; }
        public List<ParamValue> sourceParamValue { get; set; }
    }

    public class DesEleTypeStruct
    {
        public string name { get; set; }
        public string elementId { get; set; }
        public List<ParamValue> desParamValue { get; set; }
    }

    public class ExportStructure
    {
        public SourceEleTypeStruct sourceEleTypeStruct { get; set; }
        public List<DesEleTypeStruct> destEleTypeStruct { get; set; }
    }

    public static class ProximityExport
    {
        /// <summary>
        /// Writes the source elements and the destination elements mapped from them, one csv row each.
        /// </summary>
        public static void ProximityParameterMapperExport(List<ExportStructure> exportStructures, string sourceType, string destinationType, string sourceCount, string destinationCount, string exportPath)
        {
            List<string> lines = new List<string> { "Source," + sourceType + "," + sourceCount, "Destination," + destinationType + "," + destinationCount };
            foreach (var export in exportStructures)
            {
                lines.Add(Row(export.sourceEleTypeStruct.name, export.sourceEleTypeStruct.elementId, export.sourceEleTypeStruct.sourceParamValue));
                lines.AddRange(export.destEleTypeStruct.Select(x => Row(x.name, x.elementId, x.desParamValue)));
            }
            File.WriteAllLines(exportPath, lines);
        }

        static string Row(string name, string elementId, List<ParamValue> paramValues)
        {
            return string.Join(",", new[] { name, elementId }.Concat(paramValues.Select(x => x.parameter + "=" + x.value)).Select(Field));
        }

        // a field holding a comma, quote or line break is quoted, its quotes doubled
        static string Field(string text)
        {
            return text != null && text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }
    }
}
