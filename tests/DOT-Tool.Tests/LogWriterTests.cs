/*
 * Checks the error and debug log writers against fresh temporary folders. Errors go to a file
 * named after the tool, a failure while writing goes to a separate additional-errors file, and
 * debug text goes to a per-tool file inside the folder it was given.
 */
using System;
using System.IO;
using EvtaRia;
using Xunit;

namespace DOT_Tool.Tests
{
    public class LogWriterTests
    {
        /// <summary>
        /// The exception is really thrown, so its stack trace names Thrown. That name is what the
        /// log's Function Name line shows.
        /// </summary>
        static Exception Thrown()
        {
            try { throw new InvalidOperationException("mapping failed"); }
            catch (Exception ex) { return ex; }
        }

        [Fact]
        public void ExceptionWriter_WritesMessageAndMethodIntoToolFile()
        {
            // A new GUID folder per test keeps runs from reading each other's files.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            new LogWriter_Error();
            LogWriter_Error.LogWriter(Thrown(), "DOT-Tool", dir);
            var text = File.ReadAllText(Path.Combine(dir, "DOT-Tool_Error.txt"));
            Assert.Contains("mapping failed", text);
            Assert.Contains("Function Name: " + nameof(Thrown), text);
        }

        [Fact]
        public void ExceptionWriter_FailureWhileWritingGoesToAdditionalErrorsFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // A tool name inside a folder that doesn't exist makes the write fail. That failure
            // must land in the additional-errors file without setting isExceptionFound.
            new LogWriter_Error().ExceptionWriter(Thrown(), Path.Combine("no-such-folder", "DOT-Tool"), dir);
            Assert.True(File.Exists(Path.Combine(dir, "EvtaRia_Error_From_Additional_Errors.txt")));
            Assert.False(LogWriter_Error.isExceptionFound);
        }

        [Fact]
        public void DebugWriter_WritesEachToolIntoItsOwnDirectory()
        {
            var first = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var second = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            new LogWriter_Debug();
            LogWriter_Debug.Debug_LogWriter("first run", "DOT-Tool", first);
            LogWriter_Debug.Debug_LogWriter("second run", "Renumber", second);
            Assert.Contains("second run", File.ReadAllText(Assert.Single(Directory.GetFiles(second, "Renumber_Debug_*.txt"))));
            // The first folder still holds exactly one file, and it doesn't contain the second
            // message.
            Assert.DoesNotContain("second run", File.ReadAllText(Assert.Single(Directory.GetFiles(first))));
        }
    }
}
