/*
 * Tests UI_Common's shared helpers on one door instance and its type. It covers writing a value to
 * the instance or else the type, comparing values with empty read as NA, and copying a linked
 * parameter to a host parameter. It also covers crossing grids, ordering elements by position and
 * widening a Z range within a level. xUnit builds a new instance for each test, so every test gets
 * a fresh document. Static fields such as intersectgrids and LevelInfo are set inside the tests
 * that read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;
using Xunit;
using static GalriDor.Common.UI_Common;

namespace DOT_Tool.Tests
{
    // UI_Common's rules as the Parameter Setter, the Linked Model Mapper, the Proximity Mapper and Renumber Parameter use them, on the stand-in model
    [Collection("Revit model")]
    public class UICommonTests
    {
        readonly Document doc = new Document();
        /// <summary>
        /// type holds only an empty Fire Rating, so values for it can only go to the type.
        /// </summary>
        readonly Element type, element;

        public UICommonTests()
        {
            CommonDataObj.uiCtrlApp = new UIControlledApplication(new AddInId(Guid.NewGuid()));
            type = doc.Add(new ElementType());
            type.AddParameter("Fire Rating", StorageType.String);
            element = doc.Add(new FamilyInstance { Category = new Category(BuiltInCategory.OST_Doors, "Doors"), TypeId = type.Id });
            element.AddParameter("Comments", StorageType.String, "old");
            element.AddParameter("Mark", StorageType.String, "A1");
            element.AddParameter("Width", StorageType.Double, 1.0);
            // Height carries the feet-and-fractional-inches unit, so text in that format is parsed
            // into feet.
            element.AddParameter("Height", StorageType.Double, 1.0, false, UnitTypeId.FeetFractionalInches);
            element.AddParameter("Count", StorageType.Integer, 1);
            element.AddParameter("None", StorageType.String, "old");
            element.AddParameter("Remarks", StorageType.String);
        }

        /// <summary>
        /// Reads the instance parameter first and falls back to the type. First throws if neither
        /// one has the name.
        /// </summary>
        string Value(string name) => UICommonData.GetParameterValue(element.GetParameters(name).FirstOrDefault() ?? type.GetParameters(name).First());

        /// <summary>
        /// The Height case works as 5' 6" = 5 + 6/12 = 5.5 feet. Fire Rating is written to the
        /// type, and None keeps "old".
        /// </summary>
        [Theory]
        [InlineData("Comments", "Fire door", "Fire door")]
        [InlineData("Width", "2.5", "2.5")]
        [InlineData("Height", "5' 6\"", "5.5")]
        [InlineData("Count", "3", "3")]
        [InlineData("Fire Rating", "60 min", "60 min")]
        [InlineData("None", "new", "old")]
        public void CheckAndSetParameter_WritesInstanceElseTypeParameter_SkipsNone(string parameter, string value, string expected)
        {
            using (var transaction = new Transaction(doc, "SetConcurrentParameter"))
            {
                transaction.Start();
                // Called inside a started transaction, as the setter requires for any write.
                UICommonData.CheckAndSetParameter(parameter, value, element, type);
                transaction.Commit();
            }
            Assert.Equal(expected, Value(parameter));
        }

        [Theory]
        [InlineData("Mark", "A1", true)]
        [InlineData("Mark", "B2", false)]
        [InlineData("Remarks", "NA", true)]
        public void IsValidationSuccess_ComparesTheValueEmptyAsNA(string parameter, string value, bool expected)
        {
            Assert.Equal(expected, UICommonData.IsValidationSuccess(element, type, parameter, value));
        }

        /// <summary>
        /// Source and destination names differ, so the copy goes by storage type: double 12.5
        /// becomes "12.5" and integer 4 becomes "4".
        /// </summary>
        [Theory]
        [InlineData("Mark", StorageType.String, "L-101", "Comments", "L-101")]
        [InlineData("Area", StorageType.Double, 12.5, "Width", "12.5")]
        [InlineData("Doors", StorageType.Integer, 4, "Count", "4")]
        public void SetParamValue_CopiesLinkedParameterToHostParameter(string source, StorageType storageType, object value, string destination, string expected)
        {
            // The linked element lives in a separate document, as a linked model's elements would.
            var linkedElement = new Document().Add(new Element());
            var linkedParameter = linkedElement.AddParameter(source, storageType, value);
            string written;
            using (var transaction = new Transaction(doc, "Linked Model Mapper"))
            {
                transaction.Start();
                written = UICommonData.SetParamValue(linkedParameter, element.GetParameters(destination).First());
                transaction.Commit();
            }
            // The returned text matches what the host parameter reads afterwards.
            Assert.Equal(expected, written);
            Assert.Equal(expected, Value(destination));
        }

        [Fact]
        public void GridIntersection_NamesCrossingGridsUpToTheLowerTop_SkipsParallel()
        {
            // Each grid is a line in the XY plane, and its bounding box top is raised to the given
            // height.
            Grid Add(string name, double x1, double y1, double x2, double y2, double top)
            {
                var grid = doc.Add(new Grid(Line.CreateBound(new XYZ(x1, y1, 0), new XYZ(x2, y2, 0))) { Name = name });
                grid.Bounds.Max = new XYZ(grid.Bounds.Max.X, grid.Bounds.Max.Y, top);
                return grid;
            }
            // A runs along x = 0 up to 30, and 1 runs along y = 0 up to 20. They cross at (0, 0)
            // with top min(30, 20) = 20.
            var a = Add("A", 0, -10, 0, 10, 30);
            var b = Add("1", -10, 0, 10, 0, 20);
            // B runs parallel to A at x = 5, so it yields no crossing.
            var c = Add("B", 5, -10, 5, 10, 30);
            // The field is static, so this test sets it to an empty list before the call.
            UICommonData.intersectgrids = new List<Tuple<IntersectionResult, List<string>, double>>();

            var intersections = UICommonData.GridIntersection(a, new List<Grid> { b, c });

            var crossing = Assert.Single(intersections);
            Assert.Equal(new[] { "A", "1" }, crossing.Item2);
            Assert.Equal(0, crossing.Item1.XYZPoint.X);
            Assert.Equal(0, crossing.Item1.XYZPoint.Y);
            Assert.Equal(20, crossing.Item3);
        }

        [Fact]
        public void SortElementsBasedOnXYZ_OrdersPointAndCurveElementsByTheRenumberScreensChoice()
        {
            Element At(double x, double y) => doc.Add(new FamilyInstance { Location = new LocationPoint(new XYZ(x, y, 0)) });
            var a = At(1, 3);
            var b = At(2, 1);
            // a stands at (1,3) and b at (2,1), and the wall runs from (2,1) to (4,3). In the
            // expected orders the wall comes after b on X and between b and a on Y.
            var c = doc.Add(new Wall { Location = new LocationCurve(Line.CreateBound(new XYZ(2, 1, 0), new XYZ(4, 3, 0))) });
            var elements = new List<Element> { b, c, a };

            Assert.Equal(new[] { a, b, c }, UICommonData.SortElementsBasedOnXYZ(elements, SortingFilter.XAscend));
            Assert.Equal(new[] { c, b, a }, UICommonData.SortElementsBasedOnXYZ(elements, SortingFilter.XDescend));
            Assert.Equal(new[] { b, c, a }, UICommonData.SortElementsBasedOnXYZ(elements, SortingFilter.YAscend));
            Assert.Equal(new[] { a, c, b }, UICommonData.SortElementsBasedOnXYZ(elements, SortingFilter.YDescend));
        }

        [Theory]
        [InlineData(2, 8, "Level 1", 1, 1, 9)]
        [InlineData(2, 8, "Level 1", 3, 0, 9.9)]
        [InlineData(2, 8, "Roof", 1, 0, 0)]
        public void GetZValue_GrowsTheBoxWithinTheLevelBand(double minZ, double maxZ, string level, double outline, double expectedMin, double expectedMax)
        {
            // Each tuple holds a level name, then a low and a high Z.
            UICommonData.LevelInfo = new List<Tuple<string, double, double>> { Tuple.Create("Level 1", 0.0, 10.0), Tuple.Create("Level 2", 10.0, 20.0) };
            // Range 2 to 8 on Level 1 with outline 1 gives 1 to 9. With outline 3 the low end
            // stops at the band's 0 and the high end at 9.9. Roof is not listed, so both outputs
            // are 0.
            UICommonData.GetZValue(minZ, maxZ, level, outline, out double min, out double max);
            // The comparison is rounded to 6 decimal places.
            Assert.Equal(expectedMin, min, 6);
            Assert.Equal(expectedMax, max, 6);
        }
    }
}
