namespace BrasaTec {
    partial class DocEditorForm {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.ribbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.fileRibbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.fileRibbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.homeRibbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.mailMergeRibbonPageGroup = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.skinsRibbonPageGroup = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.fileNewItem1 = new DevExpress.XtraRichEdit.UI.FileNewItem();
            this.iExit = new DevExpress.XtraBars.BarButtonItem();
            this.loadMergeDataBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.insertMergeFieldItem1 = new DevExpress.XtraRichEdit.UI.InsertMergeFieldItem();
            this.insertPictureMergeFieldItem = new DevExpress.XtraBars.BarButtonItem();
            this.insertSpecialMergeFieldItem = new DevExpress.XtraBars.BarButtonItem();
            this.saveMergedDocBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.exportMergedToPDFBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.rgbiSkins = new DevExpress.XtraBars.Ribbon.RibbonGalleryBarItem();
            this.popupMenuInsertPicture = new DevExpress.XtraBars.PopupMenu();
            this.popupMenuInsertSpecial = new DevExpress.XtraBars.PopupMenu();
            this.richEditControl = new DevExpress.XtraRichEdit.RichEditControl();
            this.SuspendLayout();
            //
            // ribbonControl
            //
            this.ribbonControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ribbonControl.Name = "ribbonControl";
            this.ribbonControl.AddPages(this.fileRibbonPage1, this.homeRibbonPage1);
            //
            // fileRibbonPage1
            //
            this.fileRibbonPage1.Name = "fileRibbonPage1";
            this.fileRibbonPage1.Text = "File";
            this.fileRibbonPage1.AddGroups(this.fileRibbonPageGroup1);
            this.fileRibbonPageGroup1.Text = "File";
            this.fileRibbonPageGroup1.ItemLinks.Add(this.fileNewItem1);
            this.fileRibbonPageGroup1.ItemLinks.Add(this.iExit);
            //
            // homeRibbonPage1
            //
            this.homeRibbonPage1.Name = "homeRibbonPage1";
            this.homeRibbonPage1.Text = "Home";
            this.homeRibbonPage1.AddGroups(this.mailMergeRibbonPageGroup, this.skinsRibbonPageGroup);
            this.mailMergeRibbonPageGroup.Text = "Mail Merge";
            this.mailMergeRibbonPageGroup.ItemLinks.Add(this.loadMergeDataBarButtonItem);
            this.mailMergeRibbonPageGroup.ItemLinks.Add(this.insertMergeFieldItem1);
            this.mailMergeRibbonPageGroup.ItemLinks.Add(this.insertPictureMergeFieldItem);
            this.mailMergeRibbonPageGroup.ItemLinks.Add(this.insertSpecialMergeFieldItem);
            this.mailMergeRibbonPageGroup.ItemLinks.Add(this.saveMergedDocBarButtonItem);
            this.mailMergeRibbonPageGroup.ItemLinks.Add(this.exportMergedToPDFBarButtonItem);
            this.skinsRibbonPageGroup.Text = "Skins";
            this.skinsRibbonPageGroup.ItemLinks.Add(this.rgbiSkins);
            //
            // bar items
            //
            this.fileNewItem1.Caption = "New";
            this.fileNewItem1.RichEditControl = this.richEditControl;
            this.iExit.Caption = "Exit";
            this.iExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.iExit_ItemClick);
            this.loadMergeDataBarButtonItem.Caption = "Load Merge Data";
            this.loadMergeDataBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.loadMergeDataBarButtonItem_ItemClick);
            this.insertMergeFieldItem1.Caption = "Insert Merge Field";
            this.insertMergeFieldItem1.Enabled = false;
            this.insertMergeFieldItem1.RichEditControl = this.richEditControl;
            this.insertPictureMergeFieldItem.Caption = "Insert Picture Field";
            this.insertPictureMergeFieldItem.Enabled = false;
            this.insertPictureMergeFieldItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.insertPictureMergeFieldItem.DropDownControl = this.popupMenuInsertPicture;
            this.insertSpecialMergeFieldItem.Caption = "Insert Special Field";
            this.insertSpecialMergeFieldItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.insertSpecialMergeFieldItem.DropDownControl = this.popupMenuInsertSpecial;
            this.saveMergedDocBarButtonItem.Caption = "Save Merged Document";
            this.saveMergedDocBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.saveMergedDocBarButtonItem_ItemClick);
            this.exportMergedToPDFBarButtonItem.Caption = "Export Merged to PDF";
            this.exportMergedToPDFBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.exportMergedToPDFBarButtonItem_ItemClick);
            this.rgbiSkins.Caption = "Skins";
            //
            // richEditControl
            //
            this.richEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richEditControl.Name = "richEditControl";
            //
            // DocEditorForm
            //
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.richEditControl);
            this.Controls.Add(this.ribbonControl);
            this.Name = "DocEditorForm";
            this.Ribbon = this.ribbonControl;
            this.Text = "DocEditor";
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl;
        private DevExpress.XtraBars.Ribbon.RibbonPage fileRibbonPage1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup fileRibbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonPage homeRibbonPage1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup mailMergeRibbonPageGroup;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup skinsRibbonPageGroup;
        private DevExpress.XtraRichEdit.UI.FileNewItem fileNewItem1;
        private DevExpress.XtraBars.BarButtonItem iExit;
        private DevExpress.XtraBars.BarButtonItem loadMergeDataBarButtonItem;
        private DevExpress.XtraRichEdit.UI.InsertMergeFieldItem insertMergeFieldItem1;
        private DevExpress.XtraBars.BarButtonItem insertPictureMergeFieldItem;
        private DevExpress.XtraBars.BarButtonItem insertSpecialMergeFieldItem;
        private DevExpress.XtraBars.BarButtonItem saveMergedDocBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem exportMergedToPDFBarButtonItem;
        private DevExpress.XtraBars.Ribbon.RibbonGalleryBarItem rgbiSkins;
        private DevExpress.XtraBars.PopupMenu popupMenuInsertPicture;
        private DevExpress.XtraBars.PopupMenu popupMenuInsertSpecial;
        private DevExpress.XtraRichEdit.RichEditControl richEditControl;
    }
}
