using System;
using System.Data;
using System.IO;
using System.Linq;
using DevExpress.Office.Services;

namespace BrasaTec.Data.Merge
{
    /// <summary>
    /// Serves the pictures of the merge data to INCLUDEPICTURE fields. A field's URI
    /// "dbimg://&lt;column&gt;" names a picture column (e.g. dbimg://INCLUDEPICTURE_Logo) and takes its
    /// first row; "dbimg://&lt;column&gt;/&lt;row&gt;" takes the given 0-based row. A value is base64 picture
    /// data or the path of a picture file.
    /// </summary>
    public class ImageStreamProvider : IUriStreamProvider
    {
        public const string Scheme = "dbimg://";

        private readonly DataTable _pictures;

        public ImageStreamProvider(DataTable pictures)
        {
            _pictures = pictures;
        }

        public Stream GetStream(string uri)
        {
            if (_pictures == null || uri == null || !uri.StartsWith(Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            var parts = uri.Substring(Scheme.Length).Trim('/').Split('/');
            var column = _pictures.Columns.Cast<DataColumn>().FirstOrDefault(c => c.ColumnName.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
            var rowIndex = 0;
            if (column == null || (parts.Length > 1 && !int.TryParse(parts[1], out rowIndex)) || rowIndex < 0 || rowIndex >= _pictures.Rows.Count)
            {
                return null;
            }
            var value = _pictures.Rows[rowIndex][column] as string;
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            try
            {
                return new MemoryStream(Convert.FromBase64String(value));
            }
            catch (FormatException)
            {
                return File.Exists(value) ? File.OpenRead(value) : null;
            }
        }
    }
}
