/*
 * Builds small PDFs from text files and checks merging a list of inputs in order and rendering
 * pages as images or as a multipage TIFF.
 */
using System.IO;
using Xunit;

namespace SyteDor.Tests
{
    public class PdfTests : SyteDorRunner
    {
        /// <summary>
        /// Writes the text file and converts it, asserting success, so the returned path names a
        /// PDF made in this test.
        /// </summary>
        private string MakePdf(string name, string text)
        {
            Write(name + ".txt", text);
            Assert.Equal(0, Run("--Input=" + P(name + ".txt"), "--Output=" + P(name + ".pdf")));
            return P(name + ".pdf");
        }

        [Fact]
        public void InputList_IsMergedInOrder()
        {
            var a = MakePdf("a", "first file");
            var b = MakePdf("b", "second file");
            // InputList gives the files to merge separated by a pipe; their order is kept, so the
            // first file's text comes before the second's.
            Assert.Equal(0, Run("--Input=" + a, "--InputList=" + a + "|" + b, "--Output=" + P("merged.pdf")));
            Assert.Equal(0, Run("--Input=" + P("merged.pdf"), "--Output=" + P("merged.txt")));
            var text = File.ReadAllText(P("merged.txt"));
            Assert.True(text.IndexOf("first file") >= 0 && text.IndexOf("first file") < text.IndexOf("second file"));
            Assert.Equal(16, Run("--Input=" + a, "--InputList=" + a + "|" + P("a.txt"), "--Output=" + P("m2.pdf")));
        }

        [Fact]
        public void Pdf_ToPageImagesAndMultipageTiff()
        {
            var pdf = MakePdf("a", "page text");
            Assert.Equal(0, Run("--Input=" + pdf, "--Output=" + P("img.png"), "--LargestEdgeLength=400"));
            // LargestEdgeLength scales the longer edge, here the height, to 400 pixels; page
            // images are named with a -1 suffix.
            using (var image = System.Drawing.Image.FromFile(P("img-1.png"))) Assert.Equal(400, image.Height);
            Assert.Equal(0, Run("--Input=" + pdf, "--Output=" + P("all.tif"), "--MultipageTif", "--LargestEdgeLength=400"));
            using (var image = System.Drawing.Image.FromFile(P("all.tif"))) Assert.Equal(1, image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page));
        }
    }
}
