using DevExpress.XtraBars;
using DevExpress.XtraRichEdit;
using BrasaTec.Data.Merge;

namespace BrasaTec.Data.UI {
    /// <summary>A menu item that inserts a picture field at the caret, whose picture the merge takes
    /// from the named picture column of the merge data (through ImageStreamProvider).</summary>
    public class BrasaTecPictureInsertMergeFieldMenuItemRichEdit : BarButtonItem {
        public BrasaTecPictureInsertMergeFieldMenuItemRichEdit(RichEditControl richEditControl, MergeFieldName mergeFieldName) {
            Caption = mergeFieldName.DisplayName;
            ItemClick += (sender, e) => richEditControl.InsertField("INCLUDEPICTURE \"" + ImageStreamProvider.Scheme + mergeFieldName.Name + "\"");
        }
    }
}
