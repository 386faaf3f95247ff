// Plain stand-ins for DevExpress WinForms parts (not served) that DocEditor names in its usings but
// does not call: the PDF viewer, the splash screen manager and the tab control.
using System.Windows.Forms;

namespace DevExpress.XtraPdfViewer
{
    public class PdfViewer : Control
    {
    }
}

namespace DevExpress.XtraSplashScreen
{
    public class SplashScreenManager
    {
    }
}

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl
    {
    }
}
