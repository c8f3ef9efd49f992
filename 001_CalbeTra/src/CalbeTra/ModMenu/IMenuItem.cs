/*
 * Contract for menu entries: layout through SetOriginAndSize, drawing with an optional offset,
 * selection, activation and left/right change.
 */
using System.Drawing;
using GTA;
using GTA.Native;

namespace CalbeTra.ModMenu
{
	public interface IMenuItem
	{
		string Description { get; set; }
		string Caption { get; set; }
		MenuBase Parent { get; set; }

		void Draw(Size offset);

		void Draw();

		void Select();

		void Deselect();

		void Activate();

		void Change(bool right);

		void SetOriginAndSize(Point topLeftOrigin, Size size);
	}
}
