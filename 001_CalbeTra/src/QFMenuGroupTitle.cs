/*
 * Heading row that cannot be used, drawn in the ModMenu group colors with its caption in upper
 * case and centered. When selection lands on it, Select passes the last move to the parent's
 * parent. Activating it or stepping left/right does nothing.
 */
using System.Drawing;
using GTA;

public class QFMenuGroupTitle : IMenuItem
{
	private UIRectangle bg;

	private UIText label;

	public MenuBase Parent { get; set; }

	public string Caption { get; set; }

	public string Description { get; set; }

	public QFMenuGroupTitle(string caption)
	{
		Caption = caption;
	}

	public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
	{
		Point location = topLeftOrigin;
		// The bar is 3 px shorter and 2 px lower than the row: origin (0,100) and size 300x30 give
		// a 300x27 bar at (0,102), with the text at x 150.
		size.Height -= 3;
		location.Offset(new Point(0, 2));
		bg = new UIRectangle(location, size, ModMenu.GroupTitleBgColor);
		Point position = new Point(location.X + size.Width / 2, location.Y + Parent.TextOffset.Y);
		label = new UIText(Caption.ToUpper(), position, 0.4f, ModMenu.GroupTitleTextColor, Parent.ItemFont, centered: true)
		{
			Font = GTA.Font.ChaletComprimeCologne
		};
		UpdateText();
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

	private void UpdateText()
	{
		label.Caption = Caption.ToUpper();
	}
}
