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
    // Parameter Setter auto-set: an element added later to the mapped category gets the values through ElementAdditionEvent and EventHandlerWithAuto
    [Collection("Revit model")]
    public class UIAutoSetTests
    {
        [Fact]
        public void AddedElementOfMappedCategory_GetsTheValues_OtherCategoryUntouched()
        {
            var doc = new Document();
            CommonDataObj.uiCtrlApp = new UIControlledApplication(new AddInId(Guid.NewGuid()));
            CommonDataObj.uiApp = new UIApplication(new UIDocument(doc));
            UICommonData.auto_SetParameterSetterMapping = new Auto_SetParameterSetterMapping
            {
                DestEleType = ConstantData.GetQualifiedCategoryName(BuiltInCategory.OST_Doors),
                AutoSetMapping_Checked = true,
                DesParam1 = "Comments",
                SrcParam1 = "Fire door",
            };
            var register = new RegisterIUpdaterEvents();
            register.RegisterAdditionEvent(null, BuiltInCategory.OST_Doors);
            register.RegisterAdditionEvent(null, BuiltInCategory.OST_Walls);

            Element Add(BuiltInCategory category, string name)
            {
                using (var transaction = new Transaction(doc, "Place " + name))
                {
                    transaction.Start();
                    var element = new FamilyInstance { Category = new Category(category, name) };
                    element.AddParameter("Comments", StorageType.String);
                    doc.Add(element);
                    transaction.Commit();
                    return element;
                }
            }
            var wall = Add(BuiltInCategory.OST_Walls, "Walls");
            var door = Add(BuiltInCategory.OST_Doors, "Doors");
            ExternalEvent.RunPendingHandlers(CommonDataObj.uiApp);

            Assert.Equal("Fire door", door.GetParameters("Comments").Single().AsString());
            Assert.Null(wall.GetParameters("Comments").Single().AsString());
        }
    }
}
