/*
 * Read-only row that shows a caption in the parent's unselected colors. Like group titles,
 * selecting it passes ModMenu.lastMove to the parent's parent, and activating it or stepping
 * left/right does nothing.
 */
using System.Drawing;
using GTA;

/// <summary>
/// Caption is held in a field until SetOriginAndSize creates the label, and kept in step after.
/// </summary>
public class QFMenuLabel : IMenuItem
{
	private UIRectangle bg;

	private UIText label;

	private string caption = "";

	public MenuBase Parent { get; set; }

	public string Caption
	{
		get
		{
			// After layout the label's text is returned; it stays equal to the field because the
			// setter writes both.
			if (label == null)
			{
				return caption;
			}
			return label.Caption;
		}
		set
		{
			caption = value;
			if (label != null)
			{
				label.Caption = value;
			}
		}
	}

	/// <summary>
	/// Description is never set here, so it stays null unless assigned.
	/// </summary>
	public string Description { get; set; }

	public QFMenuLabel(string caption)
	{
		Caption = caption;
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
		// No UpdateText call is needed, because the label is created from Caption.
		label = new UIText(Caption, position, Parent.ItemTextScale, Parent.UnselectedTextColor, Parent.ItemFont, Parent.ItemTextCentered);
	}

	public virtual void Select()
	{
		Parent.Parent.HandleChangeSelection(ModMenu.lastMove);
	}

	public virtual void Deselect()
	{
	}

	public void Activate()
	{
	}

	public void Change(bool right)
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
}
