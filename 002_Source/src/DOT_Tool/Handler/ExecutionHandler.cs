/*
 * Collects parameter names and string values from Revit elements, and converts points into the
 * active project location's east/west, north/south and elevation values. The value collector fills
 * a dictionary the caller supplies and can keep across calls, so values pile up under each
 * parameter name. GetParameterValue turns a parameter into text based on its storage type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
using DotTool.Commands;

namespace DOT_Tool.Handler
{
    public class ExecutionHandler
    {
        public ExecutionHandler()
        {
        }

        /// <summary>
        /// Reads only the first element and keeps every parameter name, read-only ones included;
        /// the list must not be empty.
        /// </summary>
        public static List<string> GetNotReadOnlyParamNames(IList<Element> lstElements)
        {
            var firstElement = lstElements.FirstOrDefault();
            var parameters = firstElement.Parameters.OfType<Parameter>().ToList();
            var paramNames = parameters.Select(c => c.Definition.Name).ToList();
            paramNames.Sort();
            return paramNames;
        }

        /// <summary>
        /// For each writable parameter on every element and on the first element's type, adds one
        /// string per occurrence under its name, then returns all keys sorted.
        /// </summary>
        public static List<string> GetNotReadOnlyParamsAndValues(IList<Element> lstElements,
            Dictionary<string, List<string>> dicParamValue)
        {
            var paramNames = new List<string>();
            var firstElement = lstElements.FirstOrDefault();
            var doc = firstElement.Document;
            bool typeAdded = false;
            // The first element's type is added to the end of the caller's list for the loop. The
            // list must therefore be modifiable.
            var firstElmType = doc.GetElement(firstElement.GetTypeId());
            if (firstElmType != null)
            {
                lstElements.Add(firstElmType);
                typeAdded = true;
            }

            foreach (var element in lstElements)
            {
                var parameters = element.Parameters.OfType<Parameter>().ToList();
                foreach (var param in parameters)
                {
                    if (!param.IsReadOnly)
                    {
                        if (!dicParamValue.ContainsKey(param.Definition.Name))
                        {
                            string value = GetParameterValue(param);
                            // An empty value becomes resource string 1621, so each occurrence
                            // still adds one entry. For example, two elements and their type, each
                            // with a writable "Mark", give three entries.
                            if (string.IsNullOrEmpty(value))
                                value = StringResources.ReadString(1621);
                            dicParamValue.Add(param.Definition.Name, new List<string>() {value});
                        }
                        else
                        {
                            var lstValue = dicParamValue[param.Definition.Name];
                            string value = GetParameterValue(param);
                            if (string.IsNullOrEmpty(value)) value = StringResources.ReadString(1621);
                            lstValue.Add(value);
                        }
                    }
                }
            }

            if (typeAdded)
            {
                // Takes the added type back off the end, leaving the caller's list as it was.
                lstElements.RemoveAt(lstElements.Count - 1);
            }

            // The keys include any names that were already in the dictionary before this call.
            paramNames.AddRange(dicParamValue.Keys.ToList());
            paramNames.Sort();
            return paramNames;
        }

        public static string GetParameterValue(Parameter param)
        {
            string value = string.Empty;
            // ElementId and String give display text, Double gives the raw stored number, and any
            // other storage type gives an empty string.
            if (param.StorageType == StorageType.ElementId)
                value = param.AsValueString();
            else if (param.StorageType == StorageType.String)
                value = param.AsValueString() != null ? param.AsValueString() : param.AsString();
            else if (param.StorageType == StorageType.Double)
                value = param.AsDouble().ToString();
            else if (param.StorageType == StorageType.Integer)
                value = param.AsInteger().ToString();

            return value;
        }

        #region Coordinate Referenece System

        public static XYZ GetProjectBasePoint(Document doc)
        {
            var basePoints = new FilteredElementCollector(doc)
                .OfClass(typeof(BasePoint))
                .ToList();
            // The project base point is the BasePoint that is not shared.
            var projectBasePoint = basePoints
                .Where(x => x is BasePoint && !(x as BasePoint).IsShared).FirstOrDefault();

            // Uses the minimum corner of its bounding box as its location.
            var point = projectBasePoint.get_BoundingBox(null).Min;
            var position = doc.ActiveProjectLocation.GetProjectPosition(point);

            return new XYZ(position.EastWest, position.NorthSouth, position.Elevation);
        }

        public static XYZ GetSharedCoordinates(Document doc)
        {
            var projectLocation = doc.ActiveProjectLocation;
            // Uses the position of the internal origin.
            var position = projectLocation.GetProjectPosition(XYZ.Zero);
            return new XYZ(position.EastWest, position.NorthSouth, position.Elevation);
        }

        #endregion
    }
}
