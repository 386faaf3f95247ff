/*
 * Hosts a DevExpress rich-text editor in a ribbon window for documents that carry merge fields,
 * and writes the merged result to Word formats or PDF. The constructor sets the skin, the units,
 * the paper size, the document event handlers and the special-field menu. The load, new-document
 * and modified events keep the title bar in step with the current path and the unsaved state.
 * Loading merge data builds a merge XML object: its main table becomes the mail-merge data source,
 * and its picture table feeds both an image stream provider and the picture-field menu. The save
 * and export handlers merge against whatever data source is set at that moment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Helpers;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraPdfViewer;
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTab;
using BrasaTec.Common.Extension;
using BrasaTec.Data;
using BrasaTec.Data.UI;
using BrasaTec.Data.UI.Forms;
using BrasaTec.Data.Formats;
using BrasaTec.Data.Formats.Merge;
using BrasaTec.Data.Merge;

namespace BrasaTec {
    public partial class DocEditorForm : RibbonForm {
		/// <summary>
		/// Empty means no file is loaded; it is reset for a blank document, shown in the title and
		/// used to pick the default extension when saving merged output.
		/// </summary>
		string _filePath = "";
		MimeAttachmentsForm _attachmentsForm;
		/// <summary>
		/// Assigned only by loadMergeDataBarButtonItem_ItemClick; SetupInsertMergeFieldItemBrasaTec
		/// reads it, so that method runs only after this is set.
		/// </summary>
		BrasaTecMergeXml _brasatecMergeXml;
		/// <summary>
		/// Kept so a later data load can unregister the earlier provider before registering its
		/// replacement.
		/// </summary>
		ImageStreamProvider _imageStreamProvider;

		public DocEditorForm() {
			// Runs first because the setup calls below use the designer-created ribbon and editor
			// controls.
			InitializeComponent();
			InitSkinGallery();
			InitializeRichEditControl();
		}

		void InitSkinGallery() { SkinHelper.InitSkinGallery(rgbiSkins, true); }

		void InitializeRichEditControl() {
			LookAndFeel.SetSkinStyle(DevExpress.LookAndFeel.SkinSvgPalette.Office2019Colorful);
			ribbonControl.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
			ribbonControl.RibbonStyle = RibbonControlStyle.Office2019;
			ribbonControl.SelectedPage = fileRibbonPage1;
			// Importers are registered here, before any document can be loaded into the control.
			UtilsDoc.RegisterImporters(richEditControl);
			richEditControl.Options.Export.Rtf.ExportTheme = false;
			richEditControl.EmptyDocumentCreated += RichEditControlOnEmptyDocumentCreated;
			richEditControl.DocumentLoaded += RichEditControlOnDocumentLoaded;
			richEditControl.Document.ModifiedChanged += DocumentOnModifiedChanged;
			// On metric systems, switches the control and document to millimetres and the first
			// section to A4; RichEditControlOnEmptyDocumentCreated applies the same settings to
			// each new blank document.
			if (RegionInfo.CurrentRegion.IsMetric) {
				richEditControl.Unit = DevExpress.Office.DocumentUnit.Millimeter;
				richEditControl.Document.Unit = DevExpress.Office.DocumentUnit.Millimeter;
				richEditControl.Document.Sections[0].Page.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
			}
			popupMenuInsertSpecial.AddItems(
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("AUTHOR", "Author")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("COMMENTS", "Comments")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("CREATEDATE", "Created Date")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("DATE", "Current Date and time")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("DOCPROPERTY", "Document Property")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("DOCVARIABLE", "Document Variable")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("HYPERLINK", "HyperLink")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("INCLUDEPICTURE", "Include Picture")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("KEYWORDS", "Keywords")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("LASTSAVEDBY", "Last saved by")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("NUMPAGES", "Number of pages")), // Page Count
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("PAGE", "Page number")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("KEYWORDS", "Keywords")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("PRINTDATE", "Date and time last printed")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("REVNUM", "Revision number")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("SAVEDATE", "Date and time last saved")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("SUBJECT", "Subject")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("SYMBOL", "Symbol")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("TC", "Text and page number for a table of contents")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("TIME", "Current time")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("TITLE", "Title")),
				new BrasaTecSpecialInsertMergeFieldMenuItem(richEditControl, new MergeFieldName("TOC", "Table of contents"))
			);
		}

		/// <summary>
		/// Adds or strips one " (modified)" suffix; the EndsWith checks stop repeated events from
		/// stacking it, e.g. "DocEditor a.docx" becomes "DocEditor a.docx (modified)" and reverts
		/// when the modified flag clears.
		/// </summary>
		void DocumentOnModifiedChanged(object sender, EventArgs e) {
			if (richEditControl.Modified) {
				if (!this.Text.EndsWith(" (modified)")) { this.Text = this.Text + " (modified)"; }
			} else {
				if (this.Text.EndsWith(" (modified)")) { this.Text = this.Text.Remove(this.Text.Length - " (modified)".Length); }
			}
		}

		void RichEditControlOnDocumentLoaded(object sender, EventArgs e) {
			// Rewriting the whole title also drops any leftover " (modified)" suffix from the
			// previous document.
			this.Text = "DocEditor " + _filePath;
			ribbonControl.SelectedPage = homeRibbonPage1;
			(new ShowAllFieldCodesCommand(richEditControl)).Execute();
			// Only the display unit is changed here; the loaded file keeps its own document unit
			// and paper size.
			if (RegionInfo.CurrentRegion.IsMetric) {
				richEditControl.Unit = DevExpress.Office.DocumentUnit.Millimeter;
			}
		}

		void RichEditControlOnEmptyDocumentCreated(object sender, EventArgs e) {
			_filePath = "";
			this.Text = "DocEditor Blank";
			ribbonControl.SelectedPage = homeRibbonPage1;
			if (RegionInfo.CurrentRegion.IsMetric) {
				richEditControl.Unit = DevExpress.Office.DocumentUnit.Millimeter;
				richEditControl.Document.Unit = DevExpress.Office.DocumentUnit.Millimeter;
				richEditControl.Document.Sections[0].Page.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
			}
		}

        public void LoadFile(string path) {
            // The check is case-sensitive; for an .eml path, an attachments window owned by this
            // form opens, and the same path is still loaded into the editor below.
            if (path.EndsWith(".eml")) {
                _attachmentsForm = new MimeAttachmentsForm();
                _attachmentsForm.LoadEml(path);
                _attachmentsForm.Show(this);
            }
            // Set before LoadDocument so the DocumentLoaded handler puts the new path in the
            // title.
            _filePath = path;
            richEditControl.LoadDocument(path);
        }

        void iExit_ItemClick(object sender, ItemClickEventArgs e) {
            // Yes saves and exits, No exits without saving, and Cancel or closing the dialog
            // leaves the application running.
            if (richEditControl.Modified) {
                DialogResult dr = MessageBox.Show("The document has been modified, do you want to save your changes?", "Document Modified", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes) { richEditControl.SaveDocument(); }
                if (dr == DialogResult.Yes || dr == DialogResult.No) { Application.Exit(); }
            } else {
                Application.Exit();
            }
        }

        #region loadMergeDataBarButtonItem
        private void loadMergeDataBarButtonItem_ItemClick(object sender, ItemClickEventArgs e) {
            _brasatecMergeXml = new BrasaTecMergeXml(false);
            _brasatecMergeXml.LoadXml();
			DevExpress.Office.Services.IUriStreamService streamService =  richEditControl.GetService<DevExpress.Office.Services.IUriStreamService>();
			// Without this, each load would leave an earlier picture provider registered next to
			// the new one.
			if (_imageStreamProvider != null) { streamService.UnregisterProvider(_imageStreamProvider); }
            _imageStreamProvider = new ImageStreamProvider(_brasatecMergeXml.MyDataTablePictures);
            streamService.RegisterProvider(_imageStreamProvider);
			// Merge fields resolve against this table when the save or export handlers call
			// MailMerge.
			richEditControl.Options.MailMerge.DataSource = _brasatecMergeXml.MyDataTable;
			SetupInsertMergeFieldItemBrasaTec();
        }
        #endregion

		void SetupInsertMergeFieldItemBrasaTec() {
			popupMenuInsertPicture.ItemLinks.Clear();
			// Each picture column becomes a menu item whose label drops the prefix, e.g.
			// "INCLUDEPICTURE_Logo" loses its first 15 characters and shows "Logo", while the full
			// column name is still passed as the field name.
			foreach (DataColumn dataColumn in _brasatecMergeXml.MyDataTablePictures.Columns) {
				var columnName = dataColumn.ColumnName;
				var fieldName = columnName;
				if (fieldName.StartsWithI("INCLUDEPICTURE")) {
					fieldName = fieldName.Substring("INCLUDEPICTURE_".Length);
				}
				MergeFieldName mergeFieldName = new MergeFieldName(columnName, fieldName);
				popupMenuInsertPicture.ItemLinks.Add(new BrasaTecPictureInsertMergeFieldMenuItemRichEdit(richEditControl, mergeFieldName));
			}
			// The picture menu is enabled only if it has items; the plain merge-field item depends
			// on the row count, not the columns.
			insertPictureMergeFieldItem.Enabled = popupMenuInsertPicture.ItemLinks.Count > 0;
			insertMergeFieldItem1.Enabled = _brasatecMergeXml.MyDataTable.Rows.Count > 0;
		}

		#region saveMergedDocBarButtonItem
		private void saveMergedDocBarButtonItem_ItemClick(object sender, ItemClickEventArgs e) {
			try
			{
				var saveFileDialog = new SaveFileDialog {
					CheckFileExists = false,
					Filter = "Word 2007 Document|*.docx|Word Macro-Enabled Document|*.docm|Word Template|*.dotx|Word Macro-Enabled Template|*.dotm|Word Document|*.doc|Word 97-2003 Template|*.dot",
					RestoreDirectory = true
				};
				var ext = Path.GetExtension(_filePath);
				// The spaces around both sides make only a whole extension match, e.g. ".doc"
				// matches " .doc " but ".do" finds nothing; an empty extension becomes two spaces,
				// which also finds nothing.
				if (" .docx .docm .dotx .dotm .doc .dot ".ContainsI(" " + ext + " ")) { saveFileDialog.DefaultExt = ext; }
				if (saveFileDialog.ShowDialog() == DialogResult.OK) {
					var filePath = saveFileDialog.FileName;
					// Any existing file at the chosen path is deleted before the merge writes a
					// new one.
					if (File.Exists(filePath)) { File.Delete(filePath); }
					var fileExt = Path.GetExtension(filePath);
					// The chosen extension picks the output format; an extension outside these six
					// writes nothing.
					if (fileExt.EqualsI(".docx")) {
						richEditControl.MailMerge(filePath, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
					} else if (fileExt.EqualsI(".docm")) {
						richEditControl.MailMerge(filePath, DevExpress.XtraRichEdit.DocumentFormat.Docm);
					} else if (fileExt.EqualsI(".dotx")) {
						richEditControl.MailMerge(filePath, DevExpress.XtraRichEdit.DocumentFormat.Dotx);
					} else if (fileExt.EqualsI(".dotm")) {
						richEditControl.MailMerge(filePath, DevExpress.XtraRichEdit.DocumentFormat.Dotm);
					} else if (fileExt.EqualsI(".doc")) {
						richEditControl.MailMerge(filePath, DevExpress.XtraRichEdit.DocumentFormat.Doc);
					} else if (fileExt.EqualsI(".dot")) {
						richEditControl.MailMerge(filePath, DevExpress.XtraRichEdit.DocumentFormat.Dot);
					}
				}
			} catch (Exception ex) {
				// The full exception text, stack trace included, is shown instead of a crash.
				MessageBox.Show($@"{ex}", "Exception");
			}
		}
		#endregion

		#region exportMergedToPDFBarButtonItem
		private void exportMergedToPDFBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			var saveFileDialog = new SaveFileDialog {
				CheckFileExists = false,
				Filter = "PDF Document|*.pdf",
				RestoreDirectory = true
			};
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				var filePath = saveFileDialog.FileName;
				// Merging into a separate in-memory document server leaves the editor's own
				// document untouched.
				using (var server = new RichEditDocumentServer())
				{
					try {
						server.CreateNewDocument(false);
						richEditControl.MailMerge(server.Document);
						// FileMode.Create truncates any existing file at this path.
						var stream = System.IO.File.Open(filePath, FileMode.Create);
						// Images are converted to JPEG and no PDF/A conformance is requested.
						var options = new PdfExportOptions() {
							ConvertImagesToJpeg = true,
							PdfACompatibility = PdfACompatibility.None
						};
						server.ExportToPdf(stream, options);
						stream.Close();
					} catch (Exception ex) {
						MessageBox.Show($@"{ex}", "Exception");
					}

				}
			}
		}
		#endregion

	}
}
