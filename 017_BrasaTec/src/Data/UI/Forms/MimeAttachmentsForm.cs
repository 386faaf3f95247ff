/*
 * A window that lists the attachments of one .eml file in a details view. After constructing it,
 * call LoadEml with a path. Each call replaces both the rows and the title.
 */
using System.IO;
using System.Windows.Forms;
using MimeKit;

namespace BrasaTec.Data.UI.Forms {
    /// <summary>Lists the attachments of an .eml message: name, content type and size.</summary>
    public class MimeAttachmentsForm : Form {
        readonly ListView listViewAttachments = new ListView {
            Name = "listViewAttachments", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true
        };

        public MimeAttachmentsForm() {
            Text = "Attachments";
            ClientSize = new System.Drawing.Size(500, 250);
            listViewAttachments.Columns.Add("Name", 250);
            listViewAttachments.Columns.Add("Content type", 150);
            listViewAttachments.Columns.Add("Size", 80, HorizontalAlignment.Right);
            Controls.Add(listViewAttachments);
        }

        public void LoadEml(string path) {
            var message = MimeMessage.Load(path);
            Text = "Attachments of " + Path.GetFileName(path);
            listViewAttachments.Items.Clear();
            foreach (var attachment in message.Attachments) {
                // Size is measured by writing the attachment into memory: decoded bytes for a MIME
                // part, or the whole serialized message for an attached message.
                var size = new MemoryStream();
                string name;
                if (attachment is MessagePart messagePart) {
                    // An attached message takes its disposition file name if it has one, otherwise
                    // its subject plus ".eml".
                    name = attachment.ContentDisposition?.FileName ?? (messagePart.Message.Subject + ".eml");
                    messagePart.Message.WriteTo(size);
                } else {
                    // Every attachment that is not a message part is read as a MimePart.
                    var part = (MimePart)attachment;
                    name = part.FileName;
                    part.Content.DecodeTo(size);
                }
                // N0 adds group separators with no decimals; for example, 12345 shows as "12,345"
                // under an English culture.
                listViewAttachments.Items.Add(new ListViewItem(new[] { name, attachment.ContentType.MimeType, size.Length.ToString("N0") }));
            }
        }
    }
}
