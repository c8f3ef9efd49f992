/*
 * Slider whose value counts minutes of the day; it shows the value as hh:mm and wraps at either
 * end before the base step.
 */
using System;

public class QFMenuTimeOfDaySlider : QFMenuSlider
{
	public QFMenuTimeOfDaySlider(string caption, string description, Action<float> changeAction, float min, float max, float increment, float initialValue)
		: base(caption, description, changeAction, min, max, increment, initialValue)
	{
	}

	public override void SetOriginAndSize(System.Drawing.Point topLeftOrigin, System.Drawing.Size size)
	{
		base.SetOriginAndSize(topLeftOrigin, size);
		UpdateText();
	}
    public override void Change(bool right)
    {
        if (!right)
        {
            // Wrapping comes before the step: at 0, a left step first sets 1440, then the base
            // step moves one increment down, to 1425 with increment 15 if max reaches 1440.
            if (Value <= 0f)
            {
                Value = 24 * 60;
            }
        }
        else if (Value >= 24 * 60)
        {
            Value = 0f;
        }
        base.Change(right);
    }

    public override void UpdateText()
    {
        if (label == null) return;
        TimeSpan time = TimeSpan.FromMinutes(Value);
        // hh shows only the hours part, so 1440 minutes displays as 00:00.
        string str = time.ToString(@"hh\:mm");
        label.Caption = Caption + " :  ~r~" + str;
    }
}
