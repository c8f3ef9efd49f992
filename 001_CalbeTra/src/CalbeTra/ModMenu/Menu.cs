using System.Collections.Generic;
using System.Drawing;
using GTA;

namespace CalbeTra.ModMenu
{
    /// <summary>
    /// A captioned list of items with a header, and a footer that shows the selected item's
    /// description. Layout and the first selection happen when a `Viewport` shows it.
    /// </summary>
    public class Menu : MenuBase
    {
        internal string Caption { get; private set; }

        public List<IMenuItem> Items { get; set; }

        public bool HasFooter { get; set; } = true;

        public int Width { get; set; } = 300;

        /// <summary>
        /// Index of the selected item in Items, -1 before the menu is shown.
        /// </summary>
        internal int SelectedIndex { get; private set; } = -1;

        public Menu(string caption, IMenuItem[] items)
        {
            Caption = caption;
            Items = new List<IMenuItem>(items);
        }

        /// <summary>
        /// Lays the items out under the header and selects the first one. Called once the menu is
        /// on top of its view, because a heading or label passes the selection on through the view.
        /// </summary>
        internal void Show()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Parent = this;
                Items[i].SetOriginAndSize(new Point(0, HeaderHeight + i * ItemHeight), new Size(Width, ItemHeight));
            }

            SelectedIndex = -1;
            if (Items.Count > 0)
            {
                SelectedIndex = 0;
                Items[0].Select();
            }
        }

        /// <summary>
        /// Moves the selection one item down or up, wrapping at both ends.
        /// </summary>
        internal void ChangeSelection(bool down)
        {
            if (SelectedIndex < 0) return;

            Items[SelectedIndex].Deselect();
            SelectedIndex = (SelectedIndex + (down ? 1 : Items.Count - 1)) % Items.Count;
            Items[SelectedIndex].Select();
        }

        internal IMenuItem SelectedItem
        {
            get { return SelectedIndex < 0 ? null : Items[SelectedIndex]; }
        }

        internal void Draw(Size offset)
        {
            Point headerText = HeaderCentered ? new Point(Width / 2, 0) : TextOffset;
            new UIRectangle(Point.Empty, new Size(Width, HeaderHeight), HeaderColor).Draw(offset);
            new UIText(Caption, headerText, HeaderTextScale, Color.White, HeaderFont, HeaderCentered).Draw(offset);

            foreach (IMenuItem item in Items)
            {
                item.Draw(offset);
            }

            if (HasFooter)
            {
                int top = HeaderHeight + Items.Count * ItemHeight;
                Point footerText = FooterCentered ? new Point(Width / 2, top + TextOffset.Y) : new Point(TextOffset.X, top + TextOffset.Y);
                new UIRectangle(new Point(0, top), new Size(Width, FooterHeight), FooterColor).Draw(offset);
                new UIText(SelectedItem == null ? "" : SelectedItem.Description, footerText, FooterTextScale, FooterTextColor, FooterFont, FooterCentered).Draw(offset);
            }
        }
    }
}
