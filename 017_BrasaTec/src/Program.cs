/*
 * Creates the editor form, loads the first command-line argument as a file if one is given, then
 * runs the form.
 */
using System;
using System.Windows.Forms;

namespace BrasaTec {
    static class Program {
        [STAThread]
        static void Main(string[] args) {
            var form = new DocEditorForm();
            if (args.Length > 0) { form.LoadFile(args[0]); }
            Application.Run(form);
        }
    }
}
