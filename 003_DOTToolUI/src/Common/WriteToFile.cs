/*
 * Appends text plus a newline to a file, creating the file if it is absent.
 */
using System;
using System.IO;

namespace GalriDor.Common
{
    public class WriteToFile
    {
        public static void Save(string filePath,string content)
        {
            File.AppendAllText(filePath,content+Environment.NewLine);
        }

    }
}
