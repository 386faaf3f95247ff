using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BrasaTec.Data.Formats.Merge
{
    /// <summary>
    /// Mail-merge data read from XML. Each child element of the root is one record and each of its
    /// child elements one field:
    /// &lt;MergeData&gt;&lt;Record&gt;&lt;Name&gt;Ann&lt;/Name&gt;&lt;INCLUDEPICTURE_Logo&gt;base64…&lt;/INCLUDEPICTURE_Logo&gt;&lt;/Record&gt;…&lt;/MergeData&gt;.
    /// Fields whose name starts with INCLUDEPICTURE go to MyDataTablePictures, the others to
    /// MyDataTable. A root whose children hold no elements is read as one record.
    /// </summary>
    public class BrasaTecMergeXml
    {
        public const string PicturePrefix = "INCLUDEPICTURE";

        private readonly bool _typedColumns;

        /// <param name="typedColumns">True makes a column whose values are all numbers a numeric column
        /// (a spreadsheet then gets numbers); false keeps every value as text.</param>
        public BrasaTecMergeXml(bool typedColumns)
        {
            _typedColumns = typedColumns;
        }

        public DataTable MyDataTable { get; private set; } = new DataTable("MergeData");
        public DataTable MyDataTablePictures { get; private set; } = new DataTable("MergePictures");

        /// <summary>Asks for an XML file and loads it. Returns false when no file is chosen or it does not load.</summary>
        public bool LoadXml()
        {
            using (var dialog = new System.Windows.Forms.OpenFileDialog { Filter = "XML merge data|*.xml|All files|*.*", CheckFileExists = true })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                var xml = new XmlDocument();
                try
                {
                    xml.Load(dialog.FileName);
                }
                catch (XmlException)
                {
                    return false;
                }
                return LoadXml(xml);
            }
        }

        public bool LoadXml(XmlDocument xml)
        {
            var root = xml?.DocumentElement;
            if (root == null)
            {
                return false;
            }
            var data = new DataTable("MergeData");
            var pictures = new DataTable("MergePictures");
            var records = root.ChildNodes.OfType<XmlElement>().ToList();
            if (records.All(r => !r.ChildNodes.OfType<XmlElement>().Any()))
            {
                records = new[] { root }.ToList();
            }
            foreach (var record in records)
            {
                DataRow dataRow = null;
                DataRow pictureRow = null;
                foreach (var field in record.ChildNodes.OfType<XmlElement>())
                {
                    var isPicture = field.Name.StartsWith(PicturePrefix, StringComparison.OrdinalIgnoreCase);
                    var table = isPicture ? pictures : data;
                    if (!table.Columns.Contains(field.Name))
                    {
                        table.Columns.Add(field.Name, typeof(string));
                    }
                    if (isPicture)
                    {
                        pictureRow = pictureRow ?? pictures.NewRow();
                        pictureRow[field.Name] = field.InnerText.Trim();
                    }
                    else
                    {
                        dataRow = dataRow ?? data.NewRow();
                        dataRow[field.Name] = field.InnerText;
                    }
                }
                if (dataRow != null) data.Rows.Add(dataRow);
                if (pictureRow != null) pictures.Rows.Add(pictureRow);
            }
            MyDataTable = _typedColumns ? TypeColumns(data) : data;
            MyDataTablePictures = pictures;
            return true;
        }

        /// <summary>A copy where every column whose non-empty values all parse as invariant numbers is a double column.</summary>
        private static DataTable TypeColumns(DataTable data)
        {
            var typed = data.Clone();
            foreach (DataColumn column in typed.Columns)
            {
                var values = data.Rows.Cast<DataRow>().Select(r => r[column.ColumnName] as string).Where(v => !string.IsNullOrWhiteSpace(v)).ToList();
                if (values.Count > 0 && values.All(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
                {
                    column.DataType = typeof(double);
                }
            }
            foreach (DataRow row in data.Rows)
            {
                var newRow = typed.NewRow();
                foreach (DataColumn column in typed.Columns)
                {
                    var text = row[column.ColumnName] as string;
                    newRow[column] = column.DataType == typeof(double)
                        ? (string.IsNullOrWhiteSpace(text) ? (object)DBNull.Value : double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture))
                        : (object)text ?? DBNull.Value;
                }
                typed.Rows.Add(newRow);
            }
            return typed;
        }
    }
}
