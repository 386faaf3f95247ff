// Plain stand-in for the DevExpress ribbon (not served): the ribbon is a TabControl, a page a TabPage,
// a page group a GroupBox of buttons; a ribbon form is a Form whose colours follow the chosen skin.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013, Office2019 }

    public class RibbonForm : Form
    {
        public RibbonForm()
        {
            LookAndFeel.StyleChanged += (s, e) => ApplySkin();
            Load += (s, e) => ApplySkin();
        }

        public UserLookAndFeel LookAndFeel => UserLookAndFeel.Default;

        public RibbonControl Ribbon { get; set; }

        private void ApplySkin()
        {
            if (IsDisposed || Ribbon == null) return;
            foreach (TabPage page in Ribbon.TabPages)
            {
                page.BackColor = LookAndFeel.Palette.BackColor;
                page.ForeColor = LookAndFeel.Palette.ForeColor;
            }
        }
    }

    /// <summary>The ribbon: one tab a page; the pages take the skin's colours.</summary>
    public class RibbonControl : TabControl
    {
        public RibbonControl()
        {
            Height = 104;
        }

        public DefaultBoolean ShowApplicationButton { get; set; }
        public RibbonControlStyle RibbonStyle { get; set; }

        public RibbonPage SelectedPage
        {
            get => SelectedTab as RibbonPage;
            set => SelectedTab = value;
        }

        public void AddPages(params RibbonPage[] pages) => TabPages.AddRange(pages);
    }

    public class RibbonPage : TabPage
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };

        public RibbonPage()
        {
            Controls.Add(_panel);
        }

        public void AddGroups(params RibbonPageGroup[] groups) => _panel.Controls.AddRange(groups);
    }

    public class RibbonPageGroup : GroupBox
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Location = new Point(4, 16), WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };

        public RibbonPageGroup()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(_panel);
            ItemLinks.Added += link => _panel.Controls.Add(link.Item.CreateButton(link));
            ItemLinks.Cleared += () => _panel.Controls.Clear();
        }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    /// <summary>A gallery (of skins): a drop-down button.</summary>
    public class RibbonGalleryBarItem : BarButtonItem
    {
    }
}
