using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool.UpdaterEvents;
using DOT_Tool_Utils.CommonData;
using Xunit;
using static GalriDor.Common.UI_Common;

namespace DOT_Tool.Tests
{
    // Add-in start: Revit calls App.OnStartup before any command
    [Collection("Revit model")]
    public class StartupTests
    {
        [Fact]
        public void OnStartup_LeavesUICommonDataUsable_UpdaterRegisteredOnce()
        {
            var application = new UIControlledApplication(new AddInId(Guid.NewGuid()));

            Assert.Equal(Result.Succeeded, new App().OnStartup(application));
            Assert.Same(application, CommonDataObj.uiCtrlApp);
            Assert.NotNull(UICommonData);
            new RegisterIUpdaterEvents();
            new RegisterIUpdaterEvents();
            Assert.True(UpdaterRegistry.IsUpdaterRegistered(new ElementAdditionEvent(application.ActiveAddInId).GetUpdaterId()));
        }
    }
}
