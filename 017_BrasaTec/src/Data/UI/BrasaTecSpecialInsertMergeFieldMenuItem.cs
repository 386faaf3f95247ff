using DevExpress.XtraBars;
using DevExpress.XtraRichEdit;

namespace BrasaTec.Data.UI {
    /// <summary>A menu item that inserts a special field (DATE, PAGE, AUTHOR…) at the caret.</summary>
    public class BrasaTecSpecialInsertMergeFieldMenuItem : BarButtonItem {
        public BrasaTecSpecialInsertMergeFieldMenuItem(RichEditControl richEditControl, MergeFieldName mergeFieldName) {
            Caption = mergeFieldName.DisplayName;
            ItemClick += (sender, e) => richEditControl.InsertField(mergeFieldName.Name);
        }
    }
}
