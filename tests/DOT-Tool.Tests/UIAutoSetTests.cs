/*
 * Checks auto-set end to end. A doors mapping is stored, addition events are registered for doors
 * and walls, and elements are placed in transactions. Once the pending external event handlers
 * run, every new door holds the mapped Comments value and the wall is left unchanged.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool.UpdaterEvents;
using DOT_Tool_Utils;
using DOT_Tool_Utils.CommonData;
using GalriDor.Common;
using Xunit;
using static GalriDor.Common.UI_Common;

namespace DOT_Tool.Tests
{
    // Parameter Setter auto-set: each element added later to the mapped category gets the values through ElementAdditionEvent and EventHandlerWithAuto
    [Collection("Revit model")]
    public class UIAutoSetTests
    {
        [Fact]
        public void AddedElementsOfMappedCategory_AllGetTheValues_OtherCategoryUntouched()
        {
            var doc = new Document();
            CommonDataObj.uiCtrlApp = new UIControlledApplication(new AddInId(Guid.NewGuid()));
            // The UI application wraps this document, so the handlers act on the elements placed
            // below.
            CommonDataObj.uiApp = new UIApplication(new UIDocument(doc));
            UICommonData.auto_SetParameterSetterMapping = new Auto_SetParameterSetterMapping
            {
                DestEleType = ConstantData.GetQualifiedCategoryName(BuiltInCategory.OST_Doors),
                AutoSetMapping_Checked = true,
                DesParam1 = "Comments",
                SrcParam1 = "Fire door",
                DesParam2 = "Fire Rating", // neither the doors nor a type of theirs have it: that pair is skipped
                SrcParam2 = "60 min",
            };
            var register = new RegisterIUpdaterEvents();
            // Walls are registered as well, but the mapping names doors, so the wall shows that a
            // registered category outside the mapping is left alone.
            register.RegisterAdditionEvent(null, BuiltInCategory.OST_Doors);
            register.RegisterAdditionEvent(null, BuiltInCategory.OST_Walls);

            // each name is one element, all placed in one transaction (as a copy or array does)
            Element[] Add(BuiltInCategory category, params string[] names)
            {
                // names[0] names the transaction, so at least one name is required.
                using (var transaction = new Transaction(doc, "Place " + names[0]))
                {
                    transaction.Start();
                    var elements = names.Select(name => new FamilyInstance { Category = new Category(category, name) }).ToArray();
                    foreach (var element in elements)
                    {
                        // Comments exists but stays empty before the element is added, so any
                        // value found later was written by the handler.
                        element.AddParameter("Comments", StorageType.String);
                        doc.Add(element);
                    }
                    transaction.Commit();
                    return elements;
                }
            }
            var wall = Add(BuiltInCategory.OST_Walls, "Walls")[0];
            // Two doors placed in one transaction must both be handled, not just the first.
            var doors = Add(BuiltInCategory.OST_Doors, "Doors", "Doors");
            // The assertions follow this call, so the values are checked only after the queued
            // handlers have run.
            ExternalEvent.RunPendingHandlers(CommonDataObj.uiApp);

            Assert.All(doors, door => Assert.Equal("Fire door", door.GetParameters("Comments").Single().AsString()));
            // The wall's Comments remains null.
            Assert.Null(wall.GetParameters("Comments").Single().AsString());
        }
    }
}
