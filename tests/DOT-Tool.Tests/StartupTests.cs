/*
 * Checks that starting the add-in stores Revit's application object in the shared CommonDataObj.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool_Utils.CommonData;
using Xunit;

namespace DOT_Tool.Tests
{
    // Add-in start: Revit calls App.OnStartup before any command
    [Collection("Revit model")]
    public class StartupTests
    {
        [Fact]
        public void OnStartup_HandsRevitsApplicationToCommonData()
        {
            var application = new UIControlledApplication(new AddInId(Guid.NewGuid()));
            new App().OnStartup(application);
            // Same compares references, so a copy or wrapper would fail.
            Assert.Same(application, CommonDataObj.uiCtrlApp);
        }
    }
}
