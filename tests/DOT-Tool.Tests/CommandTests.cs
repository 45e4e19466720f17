/*
 * Checks what the commands pass to their screens: ExecutionHandler's parameter names and
 * per-parameter value lists for a set of elements, and the category id a Linked Model Mapper
 * setting gives LinkedModelPickFilter. The first test builds two instances that share one type,
 * and the second picks a setting by its model name.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using DOT_Tool.Handler;
using DOT_Tool_Utils;
using DOT_Tool.Commands;
using GalriDor.Common;
using Xunit;

namespace DOT_Tool.Tests
{
    // What the commands hand their screens: parameter names and values per category (ExecutionHandler), and the Linked Model Mapper's settings and pick filter
    public class CommandTests
    {
        [Fact]
        public void ParamsAndValues_ValuesPerParameter_EmptyAsNA_ElementListLeftAsItWas()
        {
            var doc = new Document();
            var type = doc.Add(new ElementType());
            type.AddParameter("Fire Rating", StorageType.String, "60 min");
            var first = doc.Add(new FamilyInstance { TypeId = type.Id });
            first.AddParameter("Mark", StorageType.String, "A1");
            first.AddParameter("Width", StorageType.Double, 2.5);
            var second = doc.Add(new FamilyInstance { TypeId = type.Id });
            second.AddParameter("Mark", StorageType.String);
            second.AddParameter("Width", StorageType.Double, 3.0);
            // Area is added with the extra true flag, and it is the one parameter missing from
            // both expected name lists.
            second.AddParameter("Area", StorageType.Double, 1.0, true);
            var elements = new List<Element> { first, second };
            var values = new Dictionary<string, List<string>>();

            // Names come back sorted and include the type's Fire Rating. Values are filled per
            // parameter in element order, with the empty Mark as NA and 3.0 as 3.
            Assert.Equal(new[] { "Fire Rating", "Mark", "Width" }, ExecutionHandler.GetNotReadOnlyParamsAndValues(elements, values));
            Assert.Equal(new[] { "A1", "NA" }, values["Mark"]);
            Assert.Equal(new[] { "2.5", "3" }, values["Width"]);
            // Both instances share the type, yet Fire Rating holds only one value.
            Assert.Equal(new[] { "60 min" }, values["Fire Rating"]);
            Assert.Equal(new Element[] { first, second }, elements);
            // Without a values dictionary the names cover only instance parameters, so Fire Rating
            // drops out.
            Assert.Equal(new[] { "Mark", "Width" }, ExecutionHandler.GetNotReadOnlyParamNames(elements));
        }

        [Fact]
        public void LinkedModelMapper_FindsLinkSettingsByModelName_PicksHostElementsOfDestinationCategoryOnly()
        {
            LinkModel.Data = new Structure { DestEleType = ConstantData.GetQualifiedCategoryName(BuiltInCategory.OST_Doors) };
            var settings = new List<Structure> { LinkModel.Data, HostModel.Data };
            // Single throws unless exactly one setting has this model name, so LinkModel.Data must
            // carry it and HostModel.Data must not.
            var filter = new LinkedModelPickFilter<int> { categoryId = ConstantData.GetCategoryId(settings.Single(x => x.Model == "Linked Model Mapper").DestEleType) };

            Assert.True(filter.AllowElement(new FamilyInstance { Category = new Category(BuiltInCategory.OST_Doors, "Doors") }));
            Assert.False(filter.AllowElement(new FamilyInstance { Category = new Category(BuiltInCategory.OST_Walls, "Walls") }));
            // An element with no category is refused, as is the wall.
            Assert.False(filter.AllowElement(new Element()));
        }
    }
}
