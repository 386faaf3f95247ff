// Plain stand-in for the DevExpress bar items and popup menus (not served): a bar item shows as a
// standard Button in each ribbon group that links it, a popup menu as a ContextMenuStrip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.XtraBars
{
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public enum BarButtonStyle { Default, DropDown }

    /// <summary>A command of a ribbon group or popup menu.</summary>
    public class BarItem : Component
    {
        private string _caption = "";
        private bool _enabled = true;
        internal readonly List<ToolStripItem> MenuItems = new List<ToolStripItem>();
        internal readonly List<Button> Buttons = new List<Button>();

        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value ?? "";
                Buttons.ForEach(b => b.Text = _caption);
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                Buttons.ForEach(b => b.Enabled = value);
                MenuItems.ForEach(m => m.Enabled = value);
            }
        }

        public event ItemClickEventHandler ItemClick;

        internal virtual void OnClick(BarItemLink link)
        {
            if (Enabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }

        internal Button CreateButton(BarItemLink link)
        {
            var button = new Button { Text = Caption, Enabled = Enabled, AutoSize = true, Margin = new Padding(2), Tag = link,
                ForeColor = SystemColors.ControlText, BackColor = SystemColors.Control };
            button.Click += (s, e) => OnButtonClick(button, link);
            Buttons.Add(button);
            return button;
        }

        internal virtual void OnButtonClick(Button button, BarItemLink link) => OnClick(link);

        internal ToolStripMenuItem CreateMenuItem(BarItemLink link)
        {
            var menuItem = new ToolStripMenuItem(Caption) { Enabled = Enabled, Tag = link };
            menuItem.Click += (s, e) => OnClick(link);
            MenuItems.Add(menuItem);
            return menuItem;
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonStyle ButtonStyle { get; set; }
        /// <summary>The menu a drop-down button opens.</summary>
        public PopupMenu DropDownControl { get; set; }

        internal override void OnButtonClick(Button button, BarItemLink link)
        {
            // A click on a drop-down button that has a menu only opens that menu and never raises
            // ItemClick in this stub. In DevExpress, the main part of a drop-down button raises
            // ItemClick and only its arrow opens the menu, unless ActAsDropDown is set.
            if (ButtonStyle == BarButtonStyle.DropDown && DropDownControl != null)
                DropDownControl.ShowPopup(button, new Point(0, button.Height));
            else
                base.OnButtonClick(button, link);
        }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        private readonly List<BarItemLink> _links = new List<BarItemLink>();
        internal event Action<BarItemLink> Added;
        internal event Action Cleared;

        public int Count => _links.Count;

        public BarItemLink Add(BarItem item)
        {
            var link = new BarItemLink(item);
            _links.Add(link);
            Added?.Invoke(link);
            return link;
        }

        public void Clear()
        {
            _links.Clear();
            Cleared?.Invoke();
        }

        public IEnumerator<BarItemLink> GetEnumerator() => _links.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A menu of bar items, built as a ContextMenuStrip each time it is shown.</summary>
    public class PopupMenu : Component
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        public void AddItems(params BarItem[] items)
        {
            foreach (var item in items) ItemLinks.Add(item);
        }

        /// <summary>The menu last shown, while it is open.</summary>
        public ContextMenuStrip Menu { get; private set; }

        public void ShowPopup(Control control, Point location)
        {
            Menu?.Dispose();
            Menu = new ContextMenuStrip();
            Menu.Items.AddRange(ItemLinks.Select(l => (ToolStripItem)l.Item.CreateMenuItem(l)).ToArray());
            Menu.Show(control, location);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>A named colour scheme (the stand-in's skins are plain back and fore colours).</summary>
    public class SkinSvgPalette
    {
        private SkinSvgPalette(string name, Color back, Color fore)
        {
            Name = name;
            BackColor = back;
            ForeColor = fore;
        }

        public string Name { get; }
        public Color BackColor { get; }
        public Color ForeColor { get; }

        public static readonly SkinSvgPalette Office2019Colorful = new SkinSvgPalette("Office 2019 Colorful", Color.FromArgb(43, 87, 154), Color.White);
        public static readonly SkinSvgPalette Office2019White = new SkinSvgPalette("Office 2019 White", Color.White, Color.Black);
        public static readonly SkinSvgPalette Office2019DarkGray = new SkinSvgPalette("Office 2019 Dark Gray", Color.FromArgb(68, 68, 68), Color.White);
        public static readonly SkinSvgPalette Office2019Black = new SkinSvgPalette("Office 2019 Black", Color.FromArgb(38, 38, 38), Color.White);

        internal static IEnumerable<SkinSvgPalette> All => new[] { Office2019Colorful, Office2019White, Office2019DarkGray, Office2019Black };
    }

    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public SkinSvgPalette Palette { get; private set; } = SkinSvgPalette.Office2019Colorful;

        public event EventHandler StyleChanged;

        public void SetSkinStyle(SkinSvgPalette palette)
        {
            Palette = palette;
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraBars.Helpers
{
    using DevExpress.LookAndFeel;
    using DevExpress.XtraBars.Ribbon;

    public static class SkinHelper
    {
        /// <summary>Fills the gallery with the skins; choosing one applies it. The second argument has no
        /// counterpart in this stand-in.</summary>
        public static void InitSkinGallery(RibbonGalleryBarItem gallery, bool option)
        {
            var menu = new PopupMenu();
            foreach (var palette in SkinSvgPalette.All)
            {
                var item = new BarButtonItem { Caption = palette.Name };
                item.ItemClick += (s, e) => UserLookAndFeel.Default.SetSkinStyle(palette);
                menu.ItemLinks.Add(item);
            }
            gallery.ButtonStyle = BarButtonStyle.DropDown;
            gallery.DropDownControl = menu;
        }
    }
}
