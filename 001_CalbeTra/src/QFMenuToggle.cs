/*
 * On/off menu item. Activating it flips the value, rewrites the label with a ~b~ On or ~r~ Off
 * suffix, and passes the new state to the callback; left/right do nothing. Setting Value rewrites
 * the label without calling back.
 */
using System;
using System.Drawing;
using GTA;

public class QFMenuToggle : IMenuItem
{
	private const string ColorForInactive = "~r~";

	private const string ColorForActive = "~b~";

	private UIRectangle bg;

	protected UIText label;

	private readonly Action<bool> toggleAction;

	private bool value;

	public GTA.MenuBase Parent { get; set; }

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
			UpdateText();
		}
	}

	public QFMenuToggle(string caption, string description, bool isActive, Action<bool> toggleAction)
	{
		Caption = caption;
		Description = description;
		this.toggleAction = toggleAction;
		// The constructor sets the field, not Value, because the setter's UpdateText writes to the
		// label, which stays null until SetOriginAndSize.
		value = isActive;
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
		// The value flips first, so toggleAction receives the new state: true becomes false, and
		// the callback gets false.
		Value = !Value;
		toggleAction(Value);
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

	/// <summary>
	/// The label is written without a null check, so Value may be set only after layout.
	/// </summary>
	public virtual void UpdateText()
	{
		if (Value)
		{
			label.Caption = Caption + " :  ~b~ On";
		}
		else
		{
			label.Caption = Caption + " :  ~r~ Off";
		}
	}
}
