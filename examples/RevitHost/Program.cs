/*
 * Drives the add-in's App and then six commands in turn against one in-memory Document: one level,
 * a door type with a Fire Rating, and three doors whose marks are D1, D2 and empty.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool;
using DOT_Tool.Commands;
using DotTool.Commands;

namespace RevitHost
{
    // Plays Revit's part: starts the add-in, builds a small model and runs each command, printing its Result or what stopped it.
    static class Program
    {
        static void Main()
        {
            // Startup runs first with a fresh add-in id, so the shared controlled application is
            // set before any command runs.
            Console.WriteLine("OnStartup: " + new App().OnStartup(new UIControlledApplication(new AddInId(Guid.NewGuid()))));

            var doc = new Document();
            doc.Add(new Level { Name = "Level 1" });
            var doorType = doc.Add(new FamilySymbol { Category = new Category(BuiltInCategory.OST_Doors, "Doors"), Name = "Single" });
            doorType.AddParameter("Fire Rating", StorageType.String, "60 min");
            // The empty mark gives the commands a door with no mark text; each door also gets an
            // empty Comments parameter that commands can fill.
            foreach (var mark in new[] { "D1", "D2", "" })
            {
                var door = doc.Add(new FamilyInstance { Category = doorType.Category, Name = "Single", TypeId = doorType.Id });
                door.AddParameter("Mark", StorageType.String, mark);
                door.AddParameter("Comments", StorageType.String);
            }
            // Every command gets this same UIApplication and document, so any change one command
            // makes is seen by the commands after it.
            var commandData = new ExternalCommandData { Application = new UIApplication(new UIDocument(doc)) };

            foreach (IExternalCommand command in new IExternalCommand[] { new MainWindowCommand(), new LinkedModelMapperCommand(), new ParameterSetterCommand(),
                new ProximityParameterMapperCommand(), new RenumberParameterCommand(), new FamilyConfiguratorCommand() })
            {
                // The command can write failure text into message through the ref parameter, so it
                // starts empty for each command.
                string message = "";
                // Each command is caught on its own, so one that throws does not stop the rest;
                // for example, a command that asks for a pick stops with
                // OperationCanceledException, because no pick was queued with AddPick.
                try
                {
                    Console.WriteLine(command.GetType().Name + ": " + command.Execute(commandData, ref message, new ElementSet()));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(command.GetType().Name + " stopped: " + ex.GetType().Name + ": " + ex.Message);
                }
            }
        }
    }
}
