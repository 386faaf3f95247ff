using System;

namespace BrasaTec.Converters
{
    /// <summary>
    /// The Markdown flavour written by ConvertDocTo.ConvertToMD: Github turns on GitHub-flavoured
    /// output, Dokuwiki keeps images as raw HTML.
    /// </summary>
    [Flags]
    public enum MarkdownType
    {
        Default = 0,
        Github = 1,
        Dokuwiki = 2
    }
}
