/*
 * Menu item that shows a date, moves it by one day on each left or right step, and reports every
 * step to a callback. SetOriginAndSize builds the background and label from the parent menu's
 * style. Until that call, select, draw and text updates do nothing, and Value can be set freely.
 */
using System;
using System.Drawing;
using GTA;

public class QFDateSlider : IMenuItem
{
	private UIRectangle bg;

	protected UIText label;

	private DateTime current;

	private readonly int increment;

	private Action<DateTime> changeAction;

	public MenuBase Parent { get; set; }

	public string Description { get; set; }

	public string Caption { get; set; }

	public DateTime Value
	{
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
		increment = (int)TimeSpan.FromDays(1.0).TotalSeconds;
		Value = initialValue;
	}

	public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
	{
		bg = new UIRectangle(topLeftOrigin, size, Parent.UnselectedItemColor);
		Point position;
		if (Parent.ItemTextCentered)
		{
			// Centered text is anchored at the row's middle: origin (100,50), width 300 and
			// TextOffset (5,3) give (255,53), while left-aligned text gives (105,53).
			int num = Parent.TextOffset.X + size.Width / 2;
			position = new Point(topLeftOrigin.X + num, Parent.TextOffset.Y + topLeftOrigin.Y);
		}
		else
		{
			position = new Point(Parent.TextOffset.X + topLeftOrigin.X, Parent.TextOffset.Y + topLeftOrigin.Y);
		}
		label = new UIText(Caption, position, Parent.ItemTextScale, Parent.UnselectedTextColor, Parent.ItemFont, Parent.ItemTextCentered);
		UpdateText();
	}

	public virtual void Select()
	{
		if (!(bg == null))
		{
			bg.Color = Parent.SelectedItemColor;
			label.Color = Parent.SelectedTextColor;
		}
	}

	public virtual void Deselect()
	{
		if (!(bg == null))
		{
			bg.Color = Parent.UnselectedItemColor;
			label.Color = Parent.UnselectedTextColor;
		}
	}

	public virtual void Activate()
	{
	}

	public virtual void Change(bool right)
	{
		if (right)
		{
			// Unlike the Value setter, Change calls changeAction with the new date.
			current = current.AddDays(1.0);
		}
		else
		{
			current = current.Subtract(TimeSpan.FromDays(1.0));
		}
		UpdateText();
		changeAction(Value);
	}

	public virtual void Draw(Size offset)
	{
		if (!(bg == null) && !(label == null))
		{
			bg.Draw(offset);
			label.Draw(offset);
		}
	}

	public virtual void Draw()
	{
		Draw(default(Size));
	}

	public virtual void UpdateText()
	{
		if (!(label == null))
		{
			// The text holds the day name, day, abbreviated month and four-digit year, in the
			// current culture's names.
			label.Caption = Caption + " :  ~r~" + Value.ToString("ddd d MMM yyyy");
		}
	}
}
