/*
 * Implements a slider that steps through a fixed array of text labels, keeping only the current
 * index. SetOriginAndSize builds the background, a translucent fill bar whose width tracks the
 * index's position in the array, and the label, and must precede Change. Change steps the index,
 * clamps it to the array, refreshes fill and caption, then passes the index to the callback;
 * setting Value refreshes the display without clamping or calling back. Select writes this
 * slider's repeat timer into MainMenu.repeatTimerOverride.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Native;

namespace CalbeTra.ModMenu.Components
{
	public class QFMenuTextSlider : IMenuItem
	{
		private UIRectangle bg;
		private UIRectangle percentageFill;
		protected UIText label;

		public float repeatRate = 0;
		private Action<int> changeAction;
		public string[] labels;
		protected int currentIndex;
		private Size maxSize;

		private float repeatTimer = 0;

		public MenuBase Parent { get; set; }
		public string Description { get; set; }
		public string Caption { get; set; }

		public int Value
		{
			get
			{
				return this.currentIndex;
			}

			set
			{
				// Must stay within the labels array, since UpdateText indexes it directly.
				this.currentIndex = value;
				if (this.percentageFill != null)
				{
					percentageFill.Size = new Size((int) (this.maxSize.Width * this.NormalizedValue), this.maxSize.Height - 1);
				}
				this.UpdateText();
			}
		}

		/// <summary>
		/// Index over last index: with 5 labels, index 2 gives 0.5 and the fill spans half the
		/// width; the last label fills it fully.
		/// </summary>
		public float NormalizedValue { get { return (float)this.currentIndex / (this.labels.Length - 1); } }

        /// <summary>
        /// Appended after the displayed value, ie. a dollar sign
        /// </summary>
        public string postfix = "";

		public QFMenuTextSlider(string caption, string description, Action<int> changeAction, string[] labels, int initialValue = 0, float repeatTimer = 0)
		{
			this.Caption = caption;
			this.Description = description;
			this.changeAction = changeAction;
			this.repeatTimer = repeatTimer;
			// Taken as is; the constructor does not check it against labels.
			this.currentIndex = initialValue;
			this.labels = labels;
		}

		public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
		{
			maxSize = size;

			this.bg = new UIRectangle(topLeftOrigin, size, this.Parent.UnselectedItemColor);

			Point fillOrigin = topLeftOrigin;
			fillOrigin.Offset(0, 1);

			this.percentageFill = new UIRectangle(fillOrigin, new Size((int)(this.maxSize.Width * this.NormalizedValue), this.maxSize.Height - 1),
				Color.FromArgb(90, 0, 168, 255));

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

			this.label = new UIText(Caption, textOrigin,
				Parent.ItemTextScale, Parent.UnselectedTextColor, Parent.ItemFont, Parent.ItemTextCentered);

			UpdateText();
		}

		public virtual void Select()
		{
			if (this.bg == null)
				return;

			// Shared static setting; Deselect does not restore it.
			MainMenu.repeatTimerOverride = this.repeatTimer;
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
			// do nothing
		}

		public virtual void Change(bool right)
		{
			if (right)
			{
				currentIndex++;
			}
			else
			{
				currentIndex--;
			}

			if (currentIndex < 0)
			{
				currentIndex = 0;
			}

		    // Clamps to the last label, so pressing right at the end keeps the index yet still
		    // fires the callback.
		    if (currentIndex >= labels.Length)
		    {
		        currentIndex = labels.Length - 1;
		    }

			this.percentageFill.Size = new Size((int)(this.maxSize.Width * this.NormalizedValue), this.maxSize.Height - 1);
			UpdateText();

			this.changeAction.Invoke(this.currentIndex);
		}

		public virtual void Draw(Size offset)
		{
			if (this.bg == null || this.label == null)
				return;

			this.bg.Draw(offset);
			this.percentageFill.Draw(offset);
			this.label.Draw(offset);
		}

		public virtual void Draw()
		{ 
			this.Draw(new Size());
		}

	    public virtual void UpdateText()
		{
			if (this.label == null)
				return;

			// Shows the label for the index in red, followed by postfix.
			this.label.Caption = Caption + " :  ~r~" + labels[currentIndex] + postfix;
		}
	}
}
