/*
 * Shows the licence window for the hashed DOT-Tool key and runs a Windows Forms message loop until
 * that window is closed.
 */
using System;
using System.Windows.Forms;
using LicensingCore;

namespace LicenseInfo
{
    // Opens LicensingCore's licence window for DOT-Tool; "LicenseInfo.exe 10" closes it after 10 seconds.
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            LicenseInfoWindow window = new LicenseInfoWindow(DALTATRO_EData.GetDALTATROHashCode("DOT-Tool"), "support@example.com");
            if (args.Length > 0)
            {
                // The argument is in seconds, so 10 gives 10000 ms; int.Parse throws on
                // non-numeric text, and an Interval below 1 is rejected.
                Timer timer = new Timer { Interval = int.Parse(args[0]) * 1000 };
                timer.Tick += (s, e) => window.Close();
                timer.Start();
            }
            Application.Run(window);
        }
    }
}
