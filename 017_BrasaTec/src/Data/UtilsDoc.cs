using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Services;
using BrasaTec.Data.Formats;

namespace BrasaTec.Data {
    public static class UtilsDoc {
        /// <summary>Lets the editor open the file formats its own readers do not know: .eml messages.</summary>
        public static void RegisterImporters(RichEditControl richEditControl) {
            richEditControl.GetService<IDocumentImportManagerService>().RegisterImporter(new EmlDocumentImporter());
        }
    }
}
