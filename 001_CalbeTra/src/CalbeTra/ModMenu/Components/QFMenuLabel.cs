using System.Drawing;

using GTA;
using GTA.Math;

namespace CalbeTra.ModMenu.Components
{
    /// <summary>
    /// Just a display only label with no actions. When selected it re selects the last chosen item.
    /// </summary>
    public class QFMenuLabel : IMenuItem
    {
        private UIRectangle bg;
        private UIText label;
        /// <summary>
        /// Holds the caption until the label exists, and keeps it afterwards.
        /// </summary>
        private string caption = "";

        /// <summary>
        /// Gets the parent `MenuBase` reference.
        /// </summary>
        public MenuBase Parent { get; set; }

        /// <summary>
        /// The caption for this label. Not a description as it doesn't get displayed in the description box.
        /// </summary>
        public string Caption {
            get
            {
                // Before layout the stored field is returned. After layout the label's text is
                // returned.
                if (label == null) return caption;
                return label.Caption;
            }
            set
            {
                // Both are written, so the label and field stay in step after layout.
                caption = value;
                if (label != null)
                    label.Caption = value;
            }
        }

        /// <summary>
        /// The description for this label.
        /// </summary>
        public string Description { get; set; }

        public QFMenuLabel(string caption)
        {
            this.Caption = caption;
        }
        
        public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
        {
            bg = new UIRectangle(topLeftOrigin, size, Parent.UnselectedItemColor);

            Point pt;
            if (Parent.ItemTextCentered)
            {
                int x = Parent.TextOffset.X + (size.Width / 2);
                pt = new Point(topLeftOrigin.X + x, Parent.TextOffset.Y + topLeftOrigin.Y);
            }
            else
            {
                pt = new Point(Parent.TextOffset.X + topLeftOrigin.X, Parent.TextOffset.Y + topLeftOrigin.Y);
            }

            // Caption is passed directly, so no separate text update is needed.
            label = new UIText(Caption, pt, Parent.ItemTextScale, Parent.UnselectedTextColor, Parent.ItemFont, Parent.ItemTextCentered);
        }
        
        /// <summary>
        /// Calls `Viewport::HandleChangeSelection` to move to the next selectable item.
        /// </summary>
        public virtual void Select()
        {
            // Moving the selection again in the last direction makes the label skip itself, so it
            // is never where the selection rests.
            MainMenu.View.HandleChangeSelection(MainMenu.LastMove);
        }
        /// <summary>
        /// Colours never change, because the label is never left selected.
        /// </summary>
        public virtual void Deselect() { }
        /// <summary>
        /// Unlike the other items, these are not virtual and cannot be overridden.
        /// </summary>
        public void Activate() { }
        public void Change(bool right) { }
        public virtual void Draw(Size offset)
        {
            if (bg == null || label == null) { return; }
            bg.Draw(offset); label.Draw(offset);
        }
        public virtual void Draw() { Draw(new Size()); }
    }
}
