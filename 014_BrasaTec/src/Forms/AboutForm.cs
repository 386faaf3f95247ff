/*
 * Builds an About dialog. The constructor lays out the controls, then fills in the title, the
 * version and the server base path. It then writes a credits list of open source libraries into a
 * rich text box. Before each SelectedText assignment it sets the font, colour and alignment at the
 * caret, so each run of text takes the formatting set just before it. Clicking a link in that text
 * passes the link text to Process.Start.
 */
using System.Drawing;
using System.Windows.Forms;
using BrasaTec.Common.OpenSourceLicenses;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Settings;
using JADE = BrasaTec.Common.Settings.JADE;
using BrasaTec.Server.Common.UI;

namespace BrasaTec.Forms
{
    public class AboutForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblTitle;
        private RichTextBox rtbCredits;
        private Label lblPath;
        private Label lblVersion;

        public AboutForm()
        {
            InitializeComponent();

            // If the status lookup throws, the version stays empty, and both the window text and
            // the version label show no number.
            var wrappersVersion = "";
            try
            {
                wrappersVersion = StatusServerFormUpdate.Instance.VersionOfWrappers;
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            {
            } // if throw the server may be off
            // ReSharper restore EmptyGeneralCatchClause

            Text = "About - " + wrappersVersion;
            lblTitle.Text = JADE.Server.Instance.Title + " Server";
            lblVersion.Text = "Version: " + wrappersVersion;
            lblPath.Text = JadeServerIO.GetJadeServerBasePath;
            LoadLicenses();
        }

        private void LoadLicenses()
        {
            rtbCredits.Clear();

            rtbCredits.SelectionFont = new Font("Calibri", 14, FontStyle.Bold);
            rtbCredits.SelectionColor = Color.Black;
            rtbCredits.SelectionAlignment = HorizontalAlignment.Center;
            rtbCredits.SelectedText = "Credits\n";

            rtbCredits.SelectionAlignment = HorizontalAlignment.Left;
            rtbCredits.SelectionFont = new Font("Calibri", 11, FontStyle.Regular);
            rtbCredits.SelectionColor = Color.Black;

            // Adds a blank line
            rtbCredits.SelectedText = "\n";

            // Builds the text of the richtextbox
            foreach (OpenSourceLibrary src in new AllOpenSourceLicenses().AllLibraryLicensesDictionary)
            {
                // Font and colour are reset for each library because the previous line may have
                // left underlined blue formatting at the caret.
                rtbCredits.SelectionFont = new Font("Calibri", 11, FontStyle.Regular);
                rtbCredits.SelectionColor = Color.Black;
                rtbCredits.SelectedText = src.LibraryName + "\n";

                // URL lines appear only when a URL is present. A library without one still gets
                // its name, its license and a blank separator line.
                if (!string.IsNullOrEmpty(src.ProjectUrl))
                {
                    rtbCredits.SelectionFont = new Font("Calibri", 11, FontStyle.Underline);
                    rtbCredits.SelectionColor = Color.Blue;
                    rtbCredits.SelectedText = src.ProjectUrl + "\n";
                }

                rtbCredits.SelectionFont = new Font("Calibri", 11, FontStyle.Regular);
                rtbCredits.SelectionColor = Color.Black;
                rtbCredits.SelectedText = "License: " + src.License + "\n";

                if (!string.IsNullOrEmpty(src.LicenseUrl))
                {
                    rtbCredits.SelectionFont = new Font("Calibri", 11, FontStyle.Underline);
                    rtbCredits.SelectionColor = Color.Blue;
                    rtbCredits.SelectedText = src.LicenseUrl + "\n";
                }

                rtbCredits.SelectionFont = new Font("Calibri", 11, FontStyle.Regular);
                rtbCredits.SelectionColor = Color.Black;
                rtbCredits.SelectedText = "\n";
            }

            // Once all text is in, this puts the caret back at the start with nothing selected.
            rtbCredits.SelectionStart = 0;
            rtbCredits.SelectionLength = 0;
        }

        private void rtbCredits_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // LinkText is the link as the rich text box detected it, so a project or license URL
            // opens with the system's default handler.
            System.Diagnostics.Process.Start(e.LinkText);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Placeholder texts set here are replaced by the constructor. The fixed dialog has no
        /// minimize or maximize box and opens centred on its parent.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            rtbCredits = new RichTextBox();
            lblPath = new Label();
            lblVersion = new Label();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            lblTitle.Location = new Point(12, 9);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(368, 24);
            lblTitle.TabIndex = 10;
            lblTitle.Text = "About this app";
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // rtbCredits
            // 
            rtbCredits.Location = new Point(12, 78);
            rtbCredits.Name = "rtbCredits";
            rtbCredits.Size = new Size(368, 285);
            rtbCredits.TabIndex = 11;
            rtbCredits.Text = "";
            rtbCredits.LinkClicked += new LinkClickedEventHandler(rtbCredits_LinkClicked);
            // 
            // lblPath
            // 
            lblPath.Location = new Point(12, 59);
            lblPath.Name = "lblPath";
            lblPath.Size = new Size(368, 16);
            lblPath.TabIndex = 12;
            lblPath.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblVersion
            // 
            lblVersion.Location = new Point(12, 38);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(368, 16);
            lblVersion.TabIndex = 13;
            lblVersion.TextAlign = ContentAlignment.TopCenter;
            // 
            // AboutForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(392, 371);
            Controls.Add(lblVersion);
            Controls.Add(lblPath);
            Controls.Add(rtbCredits);
            Controls.Add(lblTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "About";
            ResumeLayout(false);
        }
    }
}
