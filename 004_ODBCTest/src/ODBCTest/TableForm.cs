/*
 * Turns a Columns schema into text with one line per column, giving its name, type name and size,
 * aligned in a monospace font. The window is then widened to fit the longest line, up to the
 * screen's working area, and the caret is put at the start of the text.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BrasaTec.Common.Extension;
using BrasaTec.Common.Icons;

// ReSharper disable LocalizableElement
// ReSharper disable UseStringInterpolation
namespace ODBCTest
{
  public partial class TableForm : Form
  {
    public TableForm(DataTable dtCols, string title)
    {
      InitializeComponent();

      Text = title;

      var lines = new List<string[]>();

      var c0Width = 0;
      var c1Width = 0;

      foreach (DataRow row in dtCols.Rows)
      {
        var items = row.ItemArray;

        // Positions 3, 5 and 6 of an ODBC Columns schema row are COLUMN_NAME, TYPE_NAME and
        // COLUMN_SIZE; interpolating a DBNull gives an empty string.
        var colName = $"{items[3]}";
        var colType = $"{items[5]}";

        var colSize = $"SIZE: {items[6]}";

        var line = new[] { colName, colType, colSize };
        lines.Add(line);

        c0Width = System.Math.Max(c0Width, line[0].Length);
        c1Width = System.Math.Max(c1Width, line[1].Length);
      }

      tbData.Font = new Font(FontFamily.GenericMonospace, tbData.Font.Size, tbData.Font.Style);
      var sb = new StringBuilder();
      var maxWidth = 0;
      foreach (var line in lines)
      {
        // With the names ID and CUSTOMER_NAME, c0Width is 13, so ID gets 11 spaces of padding
        // before the two-space gap.
        var lineText = line[0].PadRight(c0Width) + "  " + line[1].PadRight(c1Width) + "  " + line[2];
        sb.AppendLine(lineText);

        maxWidth = System.Math.Max(maxWidth, TextRenderer.MeasureText(lineText, tbData.Font).Width);
      }

      tbData.Text = sb.ToString();

      // A widest line of 600 pixels with a 17-pixel scroll bar asks for 667; the next lines cap
      // that at the working area width minus the window frame.
      var newWidth = System.Math.Max(ClientSize.Width, maxWidth + SystemInformation.VerticalScrollBarWidth + 50);

      var screen = Screen.FromControl(this).WorkingArea;
      var windowWidthExcludingClientWidth = Width - ClientSize.Width;

      var maxAllowedClientWidth = screen.Width - windowWidthExcludingClientWidth;

      ClientSize = new Size(System.Math.Min(newWidth, maxAllowedClientWidth), ClientSize.Height);

      tbData.SelectionStart = 0;
      tbData.SelectionLength = 0;

      IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
    }

    /// <summary>
    /// Sealing the override keeps the Text assignment in the constructor from reaching an override
    /// in a derived class.
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantOverriddenMember")]
    public sealed override string Text
    {
      get => base.Text;
      set => base.Text = value;
    }
  }
}
