/*
 * Draws a non-interactive, upper-cased heading band inside a menu, filling the slot given to
 * SetOriginAndSize and passing selection on instead of highlighting itself.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Math;
using GTA.Native;

namespace CalbeTra.ModMenu.Components
{
	public class QFMenuGroupTitle : IMenuItem
	{
		private UIRectangle bg;
		private UIText label;

		public MenuBase Parent { get; set; }
		public string Caption { get; set; }
		public string Description { get; set; }

		public QFMenuGroupTitle(string caption)
		{
			this.Caption = caption;
		}

		public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
		{
			Point rectOrigin = topLeftOrigin;
			// Trims the slot so a 30-pixel slot yields a 27-pixel band starting 2 pixels down,
			// leaving a 1-pixel gap at the bottom.
			size.Height -= 3;
			rectOrigin.Offset(new Point(0, 2));

			bg = new UIRectangle(rectOrigin, size, MainMenu.GroupTitleBgColor);

			Point textOrigin = new Point(rectOrigin.X + (size.Width / 2), rectOrigin.Y + Parent.TextOffset.Y);

			label = new UIText(this.Caption.ToUpper(), textOrigin,
				0.4f, MainMenu.GroupTitleTextColor, Parent.ItemFont, true);
			// Replaces the parent's item font that the constructor just received.
			label.Font = GTA.Font.ChaletComprimeCologne;

			UpdateText();
		}

		public virtual void Select()
		{
			// Hands control to the view's selection handler with the last recorded move, so the
			// title never takes a highlight.
			MainMenu.View.HandleChangeSelection(MainMenu.LastMove);
		}

		public virtual void Deselect()
		{
			// do nothing
		}

		public void Activate()
		{
			// do nothing
		}

		public void Change(bool right)
		{
			// do nothing
		}

		public virtual void Draw(Size offset)
		{
			if (bg == null || label == null)
				return;

			bg.Draw(offset);
			label.Draw(offset);
		}

		public virtual void Draw()
		{
			this.Draw(new Size());
		}

		private void UpdateText()
		{
			label.Caption = Caption.ToUpper();
		}


	}
}
