/*
 * Entry point: wraps an OtaServer over empty device options in the OTA control, shows it in a
 * 1200x800 window, and disconnects the control when the window closes.
 */
using System;
using System.Windows;
using Galvitor.Acs.Core.Regions;

namespace Galvitor.Tool.Ota
{
    static class Program
    {
        /// <summary>
        /// WPF requires the UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // UclOta1 sets the resources' language first
            var ota = new UclOta1 { OtaServer = new OtaServer(new DefaultDeviceOptions()) };
            var window = new Window { Title = Properties.Resources.String16, Width = 1200, Height = 800, Content = ota };
            window.Closed += (s, e) => ota.disconn();
            new Application().Run(window);
        }
    }
}
