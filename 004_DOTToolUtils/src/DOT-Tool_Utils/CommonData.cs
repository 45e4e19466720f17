using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool_Utils.Extension;

namespace DOT_Tool_Utils.CommonData
{
    /// <summary>
    /// State every part shares while Revit runs the add-in
    /// </summary>
    public static class CommonDataObj
    {
        public static UIApplication uiApp;
        public static UIControlledApplication uiCtrlApp;
        public static IntPtr windowHandle;
        public static System.Timers.Timer timer = new System.Timers.Timer { AutoReset = false };
        public static bool isUpdaterRegistered;
        public static bool IsRepeatMode;
        public static string AppData = "DOT-Tool";
        public static string ErrorLogPath = "DOT-Tool";

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Keeps Revit's main window handle and brings Revit to the front
        /// </summary>
        public static bool GetRevitHandle()
        {
            windowHandle = Process.GetCurrentProcess().MainWindowHandle;
            return SetForegroundWindow(windowHandle);
        }

        public static string GetErrorLogDirectory() => GetFolderPath("ErrorLog");

        /// <summary>
        /// The tool's folder of that name under the user's application data (created when missing)
        /// </summary>
        public static string GetFolderPath(string folderName) =>
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppData, folderName)).FullName;

        /// <summary>
        /// Number of elements of the category in the active view (View) or in the whole model
        /// </summary>
        public static int CheckElementsCount(Document doc, SelectionMethod method, int categoryId)
        {
            var collector = method == SelectionMethod.View ? new FilteredElementCollector(doc, doc.ActiveView.Id) : new FilteredElementCollector(doc);
            return collector.WhereElementIsNotElementType().OfCategory((BuiltInCategory)categoryId).ToElements().Count;
        }
    }
}
