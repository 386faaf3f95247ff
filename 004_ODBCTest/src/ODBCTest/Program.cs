/*
 * Registers the ODBC metadata resource, then runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;

namespace ODBCTest
{
  internal static class Program
  {
    [STAThread]
    private static void Main()
    {
      OdbcMetaDataResource.Register();
      Application.Run(new MainForm());
    }
  }
}
