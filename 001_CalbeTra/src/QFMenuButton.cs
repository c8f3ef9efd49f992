/*
 * Menu button that runs its action when activated and ignores left/right. Layout and selection
 * colors come from the parent menu. The two constructors differ only in whether a description is
 * given; the short one leaves it empty.
 */
using System;
using System.Drawing;
using GTA;

public class QFMenuButton : IMenuItem
{
	private UIRectangle bg;

	protected UIText label;

	private readonly Action action;

	public MenuBase Parent { get; set; }

	public string Description { get; set; }

	public string Caption { get; set; }

	public QFMenuButton(string caption, string description, Action action)
	{
		Caption = caption;
		Description = description;
		this.action = action;
	}

	public QFMenuButton(string caption, Action action)
	{
		Caption = caption;
		Description = "";
		this.action = action;
	}

	public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
	{
		bg = new UIRectangle(topLeftOrigin, size, Parent.UnselectedItemColor);
		Point position;
		if (Parent.ItemTextCentered)
		{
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
		// bg and label are created together in SetOriginAndSize, so checking bg also covers label
		// before it is recolored.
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
		// The action runs once per Activate, and the button keeps no state of its own.
		action();
	}

	public virtual void Change(bool right)
	{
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
		// This needs the label created in SetOriginAndSize; called before that, it throws.
		label.Caption = Caption;
	}
}
