/*
 * Registers itself with a ReverseMarkdown converter for img tags and, instead of Markdown image
 * syntax, emits each image's original HTML wrapped in html tags on separate lines.
 */
using System;
using HtmlAgilityPack;
using ReverseMarkdown;
using Environment = System.Environment;

namespace BrasaTec.Converters
{
    public class MDConverterImg : ReverseMarkdown.Converters.ConverterBase
    {
        public MDConverterImg(Converter converter) : base(converter)
        {
            Converter.Register("img", this);
        }

        public override string Convert(HtmlNode node)
        {
            return "<html>" + Environment.NewLine + node.OuterHtml + Environment.NewLine + "</html>";
        }
    }
}
