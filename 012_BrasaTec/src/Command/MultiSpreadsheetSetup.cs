using System.IO;
using Newtonsoft.Json;

namespace BrasaTec.Command
{
    /// <summary>
    /// The setup file given with --MultiSpreadsheetSetupPath for a folder-to-workbook conversion: a
    /// JSON object read into this class. A file that is not valid JSON fails the conversion.
    /// </summary>
    public class MultiSpreadsheetSetup
    {
        public MultiSpreadsheetSetup Load(string path)
        {
            JsonConvert.PopulateObject(File.ReadAllText(path), this);
            return this;
        }
    }
}
