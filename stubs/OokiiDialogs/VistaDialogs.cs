// Replacement for Ookii.Dialogs.WinForms (not served): only the members that BrasaTec.Common
// (FileIO/Gui/IoUtilGui.cs) calls, handed on to the standard WinForms file and folder dialogs.
using System.Windows.Forms;

namespace Ookii.Dialogs.WinForms
{
    public class VistaOpenFileDialog
    {
        public string Title { get; set; } = "";
        public string Filter { get; set; } = "";
        public bool CheckFileExists { get; set; } = true;
        public bool Multiselect { get; set; }
        /// <summary>
        /// Ookii's dialog also offers FileNames for a multiple selection; this stub has none, so
        /// with Multiselect only FileName can be read, which WinForms sets to the first selected
        /// file.
        /// </summary>
        public string FileName { get; set; } = "";
        public string InitialDirectory { get; set; } = "";

        public DialogResult ShowDialog()
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = Title;
                if (!string.IsNullOrEmpty(Filter))
                    dlg.Filter = Filter;
                dlg.CheckFileExists = CheckFileExists;
                dlg.Multiselect = Multiselect;
                dlg.FileName = FileName;
                dlg.InitialDirectory = InitialDirectory;
                var result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                    FileName = dlg.FileName;
                return result;
            }
        }
    }

    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; } = "";
        // The WinForms folder dialog always shows the description inside the dialog.
        public bool UseDescriptionForTitle { get; set; }
        public string SelectedPath { get; set; } = "";

        public DialogResult ShowDialog()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = Description;
                dlg.SelectedPath = SelectedPath;
                var result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                    SelectedPath = dlg.SelectedPath;
                return result;
            }
        }
    }
}
