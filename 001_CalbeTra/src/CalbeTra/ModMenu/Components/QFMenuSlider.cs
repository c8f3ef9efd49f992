/*
 * Implements a numeric slider whose state is an integer step count, turned into a value as min
 * plus steps times increment. SetOriginAndSize must run first: it builds the background, a
 * translucent fill bar scaled by the normalized value, and the label. Change moves one step,
 * clamps it, refreshes fill and text, then reports the new value to the callback; the Value setter
 * refreshes the display without calling back. Select writes this slider's repeat timer into the
 * static MainMenu.repeatTimerOverride.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Native;

namespace CalbeTra.ModMenu.Components
{
	public class QFMenuSlider : IMenuItem
	{
		private UIRectangle bg;
		private UIRectangle percentageFill;
		protected UIText label;

		public float repeatRate = 0;
		private Action<float> changeAction;

		protected int currentIncrement;
		private Size maxSize;

		private float min;
		private float max;
		private float increment;

		private float repeatTimer = 0;

		public MenuBase Parent { get; set; }
		public string Description { get; set; }
		public string Caption { get; set; }

		public float Value
		{
			get
			{
				return min + currentIncrement * increment;
			}

			set
			{
				// Truncates toward zero: with min 0 and increment 0.5, setting 1.3 gives step 2
				// and Value 1.0. Nothing is clamped here.
				this.currentIncrement = (int)((value - min) / increment);
				if (this.percentageFill != null)
				{
					percentageFill.Size = new Size((int) (this.maxSize.Width * this.NormalizedValue), this.maxSize.Height - 1);
				}
				this.UpdateText();
			}
		}

		/// <summary>
		/// Fraction of the range covered: min 0, max 10, increment 2 and step 3 give 0.6, so the
		/// fill spans 60% of the width.
		/// </summary>
		public float NormalizedValue { get { return this.increment * this.currentIncrement / (this.max - this.min); } }

		/// <summary>
		/// Appended after the displayed value, ie. a dollar sign
		/// </summary>
		public string postfix = "";

		public QFMenuSlider(string caption, string description, Action<float> changeAction,
			float min, float max, float increment, float initialValue = 0f, float repeatTimer = 0.0f)
		{
			this.Caption = caption;
			this.Description = description;
			this.changeAction = changeAction;
			this.min = min;
			this.max = max;
			this.increment = increment;
			this.repeatTimer = repeatTimer;
			this.currentIncrement = (int) ((initialValue - min) / increment);
		}

		public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
		{
			maxSize = size;

			this.bg = new UIRectangle(topLeftOrigin, size, this.Parent.UnselectedItemColor);

			Point fillOrigin = topLeftOrigin;
			fillOrigin.Offset(0, 1);

			// Starts 1 pixel lower and 1 pixel shorter than the slot, in semi-transparent blue.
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

			// Shared static setting; Deselect leaves it as is.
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
				currentIncrement++;
			}
			else
			{
				currentIncrement--;
			}

			if (currentIncrement < 0)
			{
				currentIncrement = 0;
			}

			// The cap is the truncated step count of the range: min 0, max 10, increment 3 caps at
			// step 3, value 9.
			if (currentIncrement > (int) ((max - min) / increment))
			{
				currentIncrement = (int) ((max - min) / increment);
			}

			// percentageFill only exists after SetOriginAndSize, so Change must not run before it.
			this.percentageFill.Size = new Size((int) (this.maxSize.Width * this.NormalizedValue), this.maxSize.Height - 1);
			this.UpdateText();

			this.changeAction.Invoke(this.currentIncrement * this.increment + this.min);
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

			// ~r~ turns the rest of the text red; the value is rebuilt from the step count, then
			// postfix is appended.
			label.Caption = Caption + " :  ~r~" + (min + (increment * currentIncrement)) + postfix;
		}
	}
}
