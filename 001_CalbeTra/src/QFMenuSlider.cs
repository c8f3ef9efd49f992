/*
 * Numeric menu slider over a range from min to max in fixed steps. Left/right move one step within
 * the range, resize a translucent fill bar and report the new value to a callback. The only state
 * is an integer step count; the shown value, the fill fraction and the callback value are all
 * derived from it. Selecting the slider hands its repeat timer to ModMenu.
 */
using System;
using System.Drawing;
using GTA;

/// <summary>
/// Steps are counted as whole increments above min. Change needs SetOriginAndSize first.
/// </summary>
public class QFMenuSlider : IMenuItem
{
	private UIRectangle bg;

	private UIRectangle percentageFill;

	protected UIText label;

	public float repeatRate;

	private readonly Action<float> changeAction;

	protected int currentIncrement;

	/// <summary>
	/// Row size saved from layout; the fill width is scaled from its width.
	/// </summary>
	private Size maxSize;

	private readonly float min;

	private readonly float max;

	private readonly float increment;

	private float repeatTimer;

	public string postfix = "";

	public MenuBase Parent { get; set; }

	public string Description { get; set; }

	public string Caption { get; set; }

	/// <summary>
	/// Value is the shown value: min 10, increment 0.5 and 4 steps give Value 12, as the label and
	/// changeAction see.
	/// </summary>
	public float Value
	{
		get
		{
			return min + (float)currentIncrement * increment;
		}
		set
		{
			// Truncates toward zero with no clamping and no changeAction call: 11.9 with min 10 and
			// increment 0.5 stores 3 steps.
			currentIncrement = (int)((value - min) / increment);
			if (percentageFill != null)
			{
				percentageFill.Size = new Size((int)((float)maxSize.Width * NormalizedValue), maxSize.Height - 1);
			}
			UpdateText();
		}
	}

	/// <summary>
	/// Fraction of the range covered: min 0, max 10 and increment 0.5 at 6 steps give 0.3, so a 300
	/// px row fills 90 px.
	/// </summary>
	public float NormalizedValue => increment * (float)currentIncrement / (max - min);

	public QFMenuSlider(string caption, string description, Action<float> changeAction, float min, float max, float increment, float initialValue, float repeatTimer = 0f)
	{
		Caption = caption;
		Description = description;
		this.changeAction = changeAction;
		this.min = min;
		this.max = max;
		this.increment = increment;
		this.repeatTimer = repeatTimer;
		// Same truncation as the Value setter; the text is built later, in SetOriginAndSize.
		currentIncrement = (int)((initialValue - min) / increment);
	}

	public virtual void SetOriginAndSize(Point topLeftOrigin, Size size)
	{
		maxSize = size;
		bg = new UIRectangle(topLeftOrigin, size, Parent.UnselectedItemColor);
		Point topLeftOrigin2 = topLeftOrigin;
		topLeftOrigin2.Offset(0, 1);
		// The fill sits 1 px below the row's top edge, is 1 px shorter, and is drawn between the
		// background and the label.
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
			// The repeat-timer override is set only after layout, since bg is null before
			// SetOriginAndSize.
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
		// The top step is range divided by increment, truncated: min 0, max 1 and increment 0.3
		// cap at 3 steps, so the highest value is 0.9, not 1.
		if (currentIncrement > (int)((max - min) / increment))
		{
			currentIncrement = (int)((max - min) / increment);
		}
		percentageFill.Size = new Size((int)((float)maxSize.Width * NormalizedValue), maxSize.Height - 1);
		UpdateText();
		// This uses the same formula as Value, so the callback gets the clamped value the label
		// shows; it is called even when clamping left the step unchanged.
		changeAction((float)currentIncrement * increment + min);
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
		// The float uses default formatting, so in a culture with a dot decimal separator 12 shows
		// as "12" and 12.5 as "12.5", followed by postfix.
		label.Caption = Caption + " :  ~r~" + (min + increment * (float)currentIncrement) + postfix;
	}
}
