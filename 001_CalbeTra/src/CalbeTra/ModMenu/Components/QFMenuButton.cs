using System;
using System.Drawing;

using GTA;

namespace CalbeTra.ModMenu.Components
{
    /// <summary>
    /// A pressable button in a QF-themed `Menu`, invokes an `Action` when pressed.
    /// </summary>
    public class QFMenuButton : IMenuItem
    {
        /// <summary>
        /// bg and label stay null until SetOriginAndSize runs.
        /// </summary>
        private UIRectangle bg;
        protected UIText label;

        /// <summary>
        /// The action to invoke when this button is pressed (via `Activate()`).
        /// </summary>
        private readonly Action action;

        /// <summary>
        /// The `MenuBase` this item is assigned to.
        /// </summary>
        public MenuBase Parent { get; set; }

        /// <summary>
        /// The description of this button.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The caption of this button.
        /// </summary>
        public string Caption { get; set; }

        public QFMenuButton(string caption, string description, Action action)
        {
            Caption = caption;
            Description = description;
            this.action = action;
        }

        /// <summary>
        /// The description is "" rather than null.
        /// </summary>
        public QFMenuButton(string caption, Action action)
        {
            Caption = caption;
            Description = "";
            this.action = action;
        }

        /// <summary>
        /// Parent must be set before layout; a null Parent throws NullReferenceException.
        /// </summary>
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

            label = new UIText(Caption, pt, Parent.ItemTextScale, Parent.UnselectedTextColor, Parent.ItemFont, Parent.ItemTextCentered);
            UpdateText();
        }

        /// <summary>
        /// Unlike the date slider, these have no layout guard: Select, Deselect and UpdateText
        /// throw NullReferenceException before SetOriginAndSize.
        /// </summary>
        public virtual void Select() { bg.Color = Parent.SelectedItemColor; label.Color = Parent.SelectedTextColor; }
        public virtual void Deselect() { bg.Color = Parent.UnselectedItemColor; label.Color = Parent.UnselectedTextColor; }

        /// <summary>
        /// Performs whatever action that was supplied in the constructor.
        /// </summary>
        public virtual void Activate()
        {
            // A null action throws when the button is pressed.
            action.Invoke();
        }
        /// <summary>
        /// Left/right has no effect on a button.
        /// </summary>
        public virtual void Change(bool right)
        {
        }
        public virtual void Draw(Size offset)
        {
            if (bg == null || label == null) { return; }
            bg.Draw(offset); label.Draw(offset);
        }
        public virtual void Draw()
        {
            Draw(new Size());
        }
        /// <summary>
        /// A changed Caption appears only after this runs.
        /// </summary>
        public virtual void UpdateText() { label.Caption = Caption; }
    }
}
