using System.Drawing;
using GTA;

namespace CalbeTra.ModMenu
{
    /// <summary>
    /// The look shared by a menu and its items. Items read it through their Parent; the defaults
    /// are the QF theme every mod menu uses.
    /// </summary>
    public abstract class MenuBase
    {
        public int ItemHeight { get; set; } = 27;
        public int HeaderHeight { get; set; } = 35;
        public int FooterHeight { get; set; } = 45;

        public float HeaderTextScale { get; set; } = 0.65f;
        public float ItemTextScale { get; set; } = 0.45f;
        public float FooterTextScale { get; set; } = 0.45f;

        /// <summary>
        /// Offset of an item's text from the top left of its row.
        /// </summary>
        public Point TextOffset { get; set; } = new Point(8, 2);

        public bool ItemTextCentered { get; set; } = false;
        public bool HeaderCentered { get; set; } = true;
        public bool FooterCentered { get; set; } = true;

        public Color HeaderColor { get; set; } = Color.FromArgb(180, 0, 168, 255);
        public Color FooterColor { get; set; } = Color.FromArgb(180, 0, 168, 255);
        public Color FooterTextColor { get; set; } = Color.White;

        public Color SelectedItemColor { get; set; } = Color.White;
        public Color SelectedTextColor { get; set; } = Color.Black;
        public Color UnselectedItemColor { get; set; } = Color.FromArgb(150, 0, 0, 0);
        public Color UnselectedTextColor { get; set; } = Color.White;

        public Font HeaderFont { get; set; } = Font.ChaletComprimeCologne;
        public Font FooterFont { get; set; } = Font.ChaletComprimeCologne;
        public Font ItemFont { get; set; } = Font.ChaletComprimeCologne;
    }
}
