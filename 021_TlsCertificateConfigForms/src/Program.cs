/*
 * Runs the Windows Forms message loop with MainForm.Instance as the application's main window.
 */
using System;
using System.Windows.Forms;
using TlsCertificateConfig.Forms;

namespace TlsCertificateConfig
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(MainForm.Instance);
        }
    }
}
