/*
 * Treats slider values as minutes of the day, shown as hh:mm, and wraps around midnight when
 * stepping past either end.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Native;

namespace CalbeTra.ModMenu.Components
{
	public class QFMenuTimeOfDaySlider : QFMenuSlider
	{
		public QFMenuTimeOfDaySlider(string caption, string description, Action<float> changeAction, float min, float max, float increment, float initialValue) :
			base(caption, description, changeAction, min, max, increment, initialValue)
		{
			
		}

		public override void SetOriginAndSize(Point topLeftOrigin, Size size)
		{
			base.SetOriginAndSize(topLeftOrigin, size);
			UpdateText();
		}

		public override void Change(bool right)
		{
			if (!right)
			{
				// Wraps before the base step: with increment 15, left at 0 becomes 1440, then
				// 1425, shown as 23:45; right at 1440 becomes 0, then 15.
				if (this.Value <= 0)
				{
					this.Value = 1440;
				}
			}
			else
			{
				if (this.Value >= 1440)
				{
					this.Value = 0;
				}
			}
			base.Change(right);
		}

        public override void UpdateText()
		{
			if (this.label == null)
				return;

			TimeSpan t = TimeSpan.FromMinutes(this.Value);
			string displayHour = t.ToString(@"hh\:mm");
		    label.Caption = Caption + " :  ~r~" + displayHour;
		}

	}
}
