/*
 * Implements an on/off menu entry: Activate flips the stored flag, rewrites the caption as a blue
 * On or red Off, then passes the new state to the callback. SetOriginAndSize builds the background
 * and label and must run before Activate or setting Value, because UpdateText writes to the label
 * without a null check. Select and Deselect only swap colours; Change ignores left and right
 * input.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Native;

namespace CalbeTra.ModMenu.Components
{
	public class QFMenuToggle : IMenuItem
	{
		private const string ColorForInactive = "~r~";
		private const string ColorForActive = "~b~";

		private UIRectangle bg;
		protected UIText label;

		private readonly Action<bool> toggleAction;

		private bool value;

		public MenuBase Parent { get; set; }
		public string Description { get; set; }
		public string Caption { get; set; }

		public bool Value
		{
			get
			{
				return value;
			}

			set
			{
				this.value = value;
				this.UpdateText();
			}
		}

		public QFMenuToggle(string caption, string description, bool isActive, Action<bool> toggleAction)
		{
			this.Caption = caption;
			this.Description = description;
			// Assigned to the field, not Value, because the label does not exist yet and
			// UpdateText would need it.
			this.value = isActive;
			this.toggleAction = toggleAction;
		}

		public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
		{
			bg = new UIRectangle(topLeftOrigin, size, this.Parent.UnselectedItemColor);

			Point textOrigin;
			if(Parent.ItemTextCentered)
			{
				int halfWidth = Parent.TextOffset.X + (size.Width / 2);

				textOrigin = new Point(topLeftOrigin.X + halfWidth,
					Parent.TextOffset.Y + topLeftOrigin.Y);
			}
			else
			{
				textOrigin = new Point(Parent.TextOffset.X + topLeftOrigin.X,
					Parent.TextOffset.Y + topLeftOrigin.Y);
			}

			label = new UIText(Caption, textOrigin,
				Parent.ItemTextScale, Parent.UnselectedTextColor, Parent.ItemFont, Parent.ItemTextCentered);

			UpdateText();
		}

		public virtual void Select()
		{
			if (this.bg == null)
				return;

			this.bg.Color = this.Parent.SelectedItemColor;
			this.label.Color = this.Parent.SelectedTextColor;
		}

		public virtual void Deselect()
		{
			if (this.bg == null)
				return;

			this.bg.Color = this.Parent.UnselectedItemColor;
			this.label.Color = this.Parent.UnselectedTextColor;
		}

		public virtual void Activate()
		{
			// Flips first so the callback receives the new state, not the old one.
			this.Value = !this.Value;
			this.toggleAction.Invoke(this.Value);
		}

		public virtual void Change(bool right)
		{
			// do nothing
		}

		public virtual void Draw(Size offset)
		{
			if (this.bg == null || this.label == null)
				return;

			this.bg.Draw(offset);
			this.label.Draw(offset);
		}

		public virtual void Draw()
		{
			this.Draw(new Size());
		}

		public virtual void UpdateText()
		{
			if (this.Value)
			{
				// ~b~ and ~r~ are the text colour codes held in the constants above.
				label.Caption = Caption + " :  " + ColorForActive + " On";
			}
			else
			{
				label.Caption = Caption + " :  " + ColorForInactive + " Off";
			}
		}
	}
}
