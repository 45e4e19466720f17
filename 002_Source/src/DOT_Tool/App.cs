/*
 * Stores the application Revit hands over at startup in the shared CommonDataObj state; shutdown
 * does nothing, and both report success.
 */
using Autodesk.Revit.UI;

namespace DOT_Tool
{
    public class App : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            CommonData.CommonDataObj.uiCtrlApp = application;
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
