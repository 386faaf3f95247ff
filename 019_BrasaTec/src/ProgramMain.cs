/*
 * Opens the multi-service manager form with the command-line arguments and runs its message loop.
 */
using System;
using System.Windows.Forms;

namespace BrasaTec
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.Run(new MultiServiceManagerForm(args));
        }
    }
}
