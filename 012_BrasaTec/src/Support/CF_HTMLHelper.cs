using System;
using System.Text;

namespace BrasaTec.Support
{
    /// <summary>
    /// Wraps HTML in the clipboard's HTML format (CF_HTML): a header giving the UTF-8 byte offsets
    /// of the HTML and of the fragment between the StartFragment/EndFragment comments.
    /// </summary>
    public static class CF_HTMLHelper
    {
        private const string Header = "Version:0.9\r\nStartHTML:{0:D10}\r\nEndHTML:{1:D10}\r\nStartFragment:{2:D10}\r\nEndFragment:{3:D10}\r\n";
        private const string StartFragment = "<!--StartFragment-->";
        private const string EndFragment = "<!--EndFragment-->";

        public static string GetHtmlClipboardFormat(string html)
        {
            html = html ?? "";
            // The fragment is the body's content; HTML without a body is wrapped in one.
            var bodyStart = html.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
            var bodyOpenEnd = bodyStart < 0 ? -1 : html.IndexOf('>', bodyStart);
            var bodyEnd = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
            string document;
            if (bodyOpenEnd < 0 || bodyEnd < bodyOpenEnd)
            {
                document = "<html><body>\r\n" + StartFragment + html + EndFragment + "\r\n</body></html>";
            }
            else
            {
                document = html.Substring(0, bodyOpenEnd + 1) + StartFragment + html.Substring(bodyOpenEnd + 1, bodyEnd - bodyOpenEnd - 1) +
                           EndFragment + html.Substring(bodyEnd);
            }

            var headerLength = Encoding.UTF8.GetByteCount(string.Format(Header, 0, 0, 0, 0));
            var startFragment = headerLength + Encoding.UTF8.GetByteCount(document.Substring(0, document.IndexOf(StartFragment, StringComparison.Ordinal) + StartFragment.Length));
            var endFragment = headerLength + Encoding.UTF8.GetByteCount(document.Substring(0, document.IndexOf(EndFragment, StringComparison.Ordinal)));
            var endHtml = headerLength + Encoding.UTF8.GetByteCount(document);
            return string.Format(Header, headerLength, endHtml, startFragment, endFragment) + document;
        }
    }
}
