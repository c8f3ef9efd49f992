using System.Collections.Generic;
using System.Drawing;

namespace CalbeTra.ModMenu
{
    /// <summary>
    /// A stack of open menus drawn at one position. Input acts on the top menu and does nothing
    /// while the stack is empty.
    /// </summary>
    public class Viewport
    {
        private readonly List<Menu> menus = new List<Menu>();

        public Point MenuPosition { get; set; }

        public int ActiveMenus
        {
            get { return menus.Count; }
        }

        private Menu Top
        {
            get { return menus.Count == 0 ? null : menus[menus.Count - 1]; }
        }

        /// <summary>
        /// Pushes the menu, then shows it, so it is already on top when its first item is selected.
        /// </summary>
        public void AddMenu(Menu menu)
        {
            menus.Add(menu);
            menu.Show();
        }

        public void PopMenu()
        {
            if (menus.Count > 0) menus.RemoveAt(menus.Count - 1);
        }

        public void CloseAllMenus()
        {
            menus.Clear();
        }

        public void Draw()
        {
            if (Top != null) Top.Draw(new Size(MenuPosition));
        }

        public void HandleChangeSelection(bool down)
        {
            if (Top != null) Top.ChangeSelection(down);
        }

        public void HandleChangeItem(bool right)
        {
            if (Top != null && Top.SelectedItem != null) Top.SelectedItem.Change(right);
        }

        public void HandleActivate()
        {
            if (Top != null && Top.SelectedItem != null) Top.SelectedItem.Activate();
        }

        public void HandleBack()
        {
            PopMenu();
        }
    }
}
