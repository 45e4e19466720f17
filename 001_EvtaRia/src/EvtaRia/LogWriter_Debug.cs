using System;
using System.IO;

namespace EvtaRia
{
    /// <summary>
    /// Class to Log Debug messages for Tools
    /// </summary>
    public class LogWriter_Debug
    {

        //Instance of delegate to get tool static debug logwriter

        public static Debug_LogWriter_Handler Debug_LogWriter;

        //Variables
        public static string _toolName;
        public static string _directoryPath;

        //Var to store LogWriter_Error class instance
        LogWriter_Error logWriter_ERR = null;


        //Initialize with constructor
        public LogWriter_Debug()
        {
            // Each construction repoints the static delegate at this instance, so the most
            // recently created logger is the one callers reach.
            Debug_LogWriter = DebugLogWriter;
            logWriter_ERR = new LogWriter_Error();
        }

        //Property to return file path for the current tool name, directory and hour
        public static string filePath
        {
            get
            {
                return Create_Debug_Log_File();
            }
        }

        //Method to create file at specified location
        public static string Create_Debug_Log_File()
        {
            string pathString=null;

            // The path stays null until both statics are set; writing to a null path throws, and
            // the catch below logs that.
            if (_toolName != null && _directoryPath!=null)
            {  

                // Create new file at directory path using toolName

                Directory.CreateDirectory(_directoryPath);
                // The hour is part of the file name, so a new debug file starts every hour.
                pathString = Path.Combine(_directoryPath, _toolName + "_Debug_" +DateTime.Now.ToString("yyyyMMddHH")+ ".txt");
            }            

            return pathString;
        }


        /// <param name="Content">Content to be logged in file</param>
        /// <param name="toolName">Name of the tool</param>
        /// <param name="directoryPath">Path where file is to be created</param>
        public void DebugLogWriter(string Content, string toolName,string directoryPath)
        {
            try
            {                
                // The statics are overwritten on every call, so the path uses whichever caller
                // wrote them last.
                _toolName = toolName;
                _directoryPath = directoryPath;
                using (StreamWriter writer = new StreamWriter(filePath, true))
                {
                    writer.WriteLine(DateTime.Now.ToString("yyyy M d, dddd | HH':'mm':'ss") + " : " + Content+Environment.NewLine+
                        "-------------------------------------------------------------------------"+Environment.NewLine);
                }
            }
            catch (Exception e)
            {
                // Setting the flag sends this failure to the additional-errors file instead of the
                // normal error log.
                LogWriter_Error.isExceptionFound = true;
                logWriter_ERR.ExceptionWriter(e, "EvtaRia", directoryPath);
            }
        }

        public delegate void Debug_LogWriter_Handler(string Content, string toolName, string directoryPath);
    }
}
