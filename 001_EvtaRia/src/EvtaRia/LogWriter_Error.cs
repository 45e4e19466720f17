using System;
using System.Diagnostics;
using System.IO;

namespace EvtaRia
{
    public class LogWriter_Error
    {

        //Instance of delegate to get other tool static error logwriter

        public static LogWriter_Handler LogWriter;

        #region PublicVaribles

        //Check status flag to know exception is found or not

        public  static bool isExceptionFound=false;

        #endregion

        //File path
        string path=null;
        //Import log writer delegate in constructor
        public LogWriter_Error()
        {
            // The most recently constructed instance becomes the target of the static delegate.
            LogWriter = ExceptionWriter;
        }

        /// <param name="exception">Exceptions that are to be logged</param>
        /// <param name="toolName">Tool name</param>
        /// <param name="directoryPath">path of folder where file is going to be saved</param>
        public void ExceptionWriter(Exception exception, string toolName, string directoryPath)
        {
            // Capture the flag before it is cleared below, so the catch can tell whether this call
            // was already logging a logging failure.
            bool isAdditionalError = isExceptionFound;
            try
            {
                // If directory is not existing then first create it and store addition error logs of logwrieter

                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // A set flag means the failure came from a logger, so it goes to a separate file
                // and the flag is consumed.
                if (isExceptionFound)
                {
                    path = Path.Combine(directoryPath, toolName +"_Error_From_Additional_Errors.txt");
                    isExceptionFound = false;
                }
                else
                    path = Path.Combine(directoryPath, toolName +"_Error.txt");

                using (StreamWriter writer = new StreamWriter(path, true))
                {

                    writer.WriteLine("Exception Message: " + exception.Message + Environment.NewLine +
                    "Stack Trace: " + exception.StackTrace + (exception.InnerException == null ? "" : Environment.NewLine + "InnerException: " + exception.InnerException?.Message) + Environment.NewLine +
                    "Function Name: " + new StackTrace(exception).GetFrame(0).GetMethod().Name + Environment.NewLine +
                    "Created At: " + DateTime.Now.ToString());                    
                    writer.WriteLine(Environment.NewLine + "-------------------------------------------------------------------------" + Environment.NewLine);

                }
            }
            catch (Exception e)
            {
                // Give up if this call was already the retry, so a failing write recurses at most
                // once.
                if (isAdditionalError)
                    return;
                isExceptionFound = true;
                // Retry once, logging this writer's own failure under "EvtaRia" in the
                // additional-errors file.
                ExceptionWriter(e, "EvtaRia", directoryPath);
            }
        }

        public delegate void LogWriter_Handler(Exception exception, string toolName, string directoryPath);
    }
}
