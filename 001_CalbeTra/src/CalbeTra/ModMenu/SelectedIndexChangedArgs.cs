using System;

namespace CalbeTra.ModMenu
{
    /// <summary>
    /// Args with the selected index.
    /// </summary>
    public class SelectedIndexChangedArgs : EventArgs
    {
        /// <summary>
        /// Gets the index of the currently selected item in `Menu::Items`.
        /// </summary>
        public int SelectedIndex { get => mSelectedIndex; }
        private int mSelectedIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedIndexChangedArgs"/> class.
        /// </summary>
        /// <param name="selectedIndex">Index of the selected item.</param>
        public SelectedIndexChangedArgs(int selectedIndex)
        {
            // The index is fixed here and exposed read-only, so a handler cannot change the value
            // other handlers see.
            mSelectedIndex = selectedIndex;
        }
    }
}
