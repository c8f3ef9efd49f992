using System;
using System.Drawing;

using GTA;

namespace CalbeTra.ModMenu.Components
{
    /// <summary>
    /// A slider used to represent a `DateTime` value, in a QF-themed `Menu`.
    /// </summary>
    public class QFDateSlider : IMenuItem
    {
        /// <summary>
        /// bg and label stay null until SetOriginAndSize runs, and every member below checks for
        /// that.
        /// </summary>
        private UIRectangle bg;
        protected UIText label;

        private DateTime current;
        private readonly int increment;

        /// <summary>
        /// The `MenuBase` this item is assigned to.
        /// </summary>
        public MenuBase Parent { get; set; }

        /// <summary>
        /// The description of this slider.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The caption of this slider.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// The action to invoke when the item changes.
        /// </summary>
        private Action<DateTime> changeAction;

        /// <summary>
        /// The current `DateTime` value of this slider.
        /// </summary>
        public DateTime Value {
            get
            {
                return current;
            }
            set
            {
                current = value;
                UpdateText();
            }
        }

        public QFDateSlider(string caption, string description, Action<DateTime> changeAction, DateTime initialValue)
        {
            Caption = caption;
            Description = description;
            this.changeAction = changeAction;
            this.increment = (int)TimeSpan.FromDays(1).TotalSeconds;

            // Going through the property calls UpdateText, which does nothing until a label
            // exists.
            this.Value = initialValue;
        }

        public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
        {
            // Parent must be set before layout; a null Parent throws NullReferenceException here.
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
            // Replaces the bare caption passed above with caption plus date.
            UpdateText();
        }

        public virtual void Select() { if (bg == null) { return; } bg.Color = Parent.SelectedItemColor; label.Color = Parent.SelectedTextColor; }
        public virtual void Deselect() { if (bg == null) { return; } bg.Color = Parent.UnselectedItemColor; label.Color = Parent.UnselectedTextColor; }
        public virtual void Activate()
        {
        }

        /// <summary>
        /// Modifies the current value of this slider.
        /// </summary>
        /// <param name="right">Whether or not the change is to the right (+1 day) or to the left (-1 day).</param>
        public virtual void Change(bool right)
        {
            // Stepping past DateTime.MinValue or MaxValue throws ArgumentOutOfRangeException. The
            // text is updated before the callback runs, and a null changeAction throws.
            if (right)
                current = current.AddDays(1);
            else
                current = current.Subtract(TimeSpan.FromDays(1));
            UpdateText(); changeAction(Value);
        }
        public virtual void Draw(Size offset)
        {
            if (bg == null || label == null) { return; }
            bg.Draw(offset); label.Draw(offset);
        }
        public virtual void Draw() { Draw(new Size()); }
        /// <summary>
        /// "~r~" is the game colour token. The date is the abbreviated day name, the day without a
        /// leading zero, the abbreviated month and a four-digit year, in the current culture.
        /// </summary>
        public virtual void UpdateText() { if (label == null) { return; } label.Caption = Caption + " :  ~r~" + Value.ToString("ddd d MMM yyyy"); }
    }
}
