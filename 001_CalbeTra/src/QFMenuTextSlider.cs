/*
 * Menu slider that steps through a fixed array of labels by index, clamping at both ends rather
 * than wrapping. Each step resizes a translucent fill bar to the index's share of the array, shows
 * the chosen label, and passes the index to the callback. Setting Value updates the display
 * without calling back.
 */
using System;
using System.Drawing;
using GTA;

public class QFMenuTextSlider : IMenuItem
{
	private UIRectangle bg;

	private UIRectangle percentageFill;

	protected UIText label;

	public float repeatRate;

	private readonly Action<int> changeAction;

	/// <summary>
	/// This array is public and read on every text update; the index must stay below its length for
	/// UpdateText.
	/// </summary>
	public string[] labels;

	protected int currentIndex;

	private Size maxSize;

	private float repeatTimer;

	public string postfix = "";

	public MenuBase Parent { get; set; }

	public string Description { get; set; }

	public string Caption { get; set; }

	public int Value
	{
		get
		{
			return currentIndex;
		}
		set
		{
			// No clamping here: an index outside labels makes UpdateText throw once the label
			// exists.
			currentIndex = value;
			if (percentageFill != null)
			{
				percentageFill.Size = new Size((int)((float)maxSize.Width * NormalizedValue), maxSize.Height - 1);
			}
			UpdateText();
		}
	}

	/// <summary>
	/// Index divided by last index: 4 labels at index 2 give 2/3, so a 300 px row fills 200 px, and
	/// the last label fills the whole row.
	/// </summary>
	public float NormalizedValue => (float)currentIndex / (float)(labels.Length - 1);

	public QFMenuTextSlider(string caption, string description, Action<int> changeAction, string[] labels, int initialValue, float repeatTimer = 0f)
	{
		Caption = caption;
		Description = description;
		this.changeAction = changeAction;
		this.repeatTimer = repeatTimer;
		// The index is stored before labels is assigned; nothing reads it until layout.
		currentIndex = initialValue;
		this.labels = labels;
	}

	public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
	{
		maxSize = size;
		// Needed before Change, which uses percentageFill without a null check.
		bg = new UIRectangle(topLeftOrigin, size, Parent.UnselectedItemColor);
		Point topLeftOrigin2 = topLeftOrigin;
		topLeftOrigin2.Offset(0, 1);
		percentageFill = new UIRectangle(topLeftOrigin2, new Size((int)((float)maxSize.Width * NormalizedValue), maxSize.Height - 1), Color.FromArgb(90, 0, 168, 255));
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
			// This item's repeat timer is handed to ModMenu only when it is selected after layout.
			ModMenu.repeatTimerOverride = repeatTimer;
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
			currentIndex++;
		}
		else
		{
			currentIndex--;
		}
		// Clamped to 0..Length-1: from the last index a right step stays where it is, yet
		// changeAction is still called.
		if (currentIndex < 0)
		{
			currentIndex = 0;
		}
		if (currentIndex >= labels.Length)
		{
			currentIndex = labels.Length - 1;
		}
		percentageFill.Size = new Size((int)((float)maxSize.Width * NormalizedValue), maxSize.Height - 1);
		UpdateText();
		changeAction(currentIndex);
	}

	public virtual void Draw(Size offset)
	{
		if (!(bg == null) && !(label == null))
		{
			bg.Draw(offset);
			percentageFill.Draw(offset);
			label.Draw(offset);
		}
	}

	public virtual void Draw()
	{
		Draw(default(Size));
	}

	public virtual void UpdateText()
	{
		if (label == null) return;
		label.Caption = Caption + " :  ~r~" + labels[currentIndex] + postfix;
	}
}
