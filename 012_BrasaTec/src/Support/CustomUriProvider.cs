using DevExpress.Office.Services;
using DevExpress.Office.Services.Implementation;
using DevExpress.Office.Utils;

namespace BrasaTec.Support
{
    // Used when writing HTML to process base 64 encode images and enable saving to XHTML so it can be viewed in a browser.
    // The image would normally be saved in a separate folder and the path and file name would be saved here.

    public class CustomUriProvider : IUriProvider
    {
        /// <summary>
        /// Returns an empty URI for every stylesheet.
        /// </summary>
        public string CreateCssUri(string rootUri, string styleText, string relativeUri)
        {
            return string.Empty;
        }

        public string CreateImageUri(string rootUri, OfficeImage image, string relativeUri)
        {
            // Images with no URI are embedded inline as data URIs; images that already have one
            // keep it.
            if (string.IsNullOrEmpty(image.Uri))
                return new DataStringUriProvider().CreateImageUri(rootUri, image, relativeUri);

            return image.Uri;
        }
    }
}
