/*
 * Implements a developer overlay showing the player's X, Y and Z. A toggle in the "DEV" submenu
 * adds a small three-label menu to a static Viewport, and turning it off closes every menu on that
 * viewport. Update draws the viewport and rewrites the label captions each frame.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;
using System.Drawing;

namespace NorroTo.Dev
{
    public class InfoWindow : CoreScript
    {
        /// <summary>
        /// Static, so it is shared by every InfoWindow instance.
        /// </summary>
        public static Viewport View = new Viewport();

        Menu playerInfoWindow;

        /// <summary>
        /// The initial captions are replaced on the first Update.
        /// </summary>
        QFMenuLabel xLabel = new QFMenuLabel("Pos : ");
        QFMenuLabel yLabel = new QFMenuLabel("Pos : ");
        QFMenuLabel zLabel = new QFMenuLabel("Pos : ");

        public InfoWindow()
        {
            MainMenu.AddSubMenu("DEV", "Useful Developer Tools", "Experimental", 4, new IMenuItem[]
            {
                new QFMenuToggle("Player Info", "Show player information window", Active, s => 
                {
                    Active = s;
                    ToggleWindow(Active);
                })
            });

            playerInfoWindow = new Menu("Player", new IMenuItem[]
            {
                xLabel,
                yLabel,
                zLabel
            });

            playerInfoWindow.HasFooter = false;
            playerInfoWindow.Width = 150;

            // The window is 150 wide and starts 200 from the right edge, leaving a 50-pixel
            // margin, 10 pixels from the top.
            View.MenuPosition = new Point(UI.WIDTH - 200, 10);

            // Selected and unselected rows share one translucent black background and the same
            // text colour, so no row looks highlighted.
            playerInfoWindow.SelectedItemColor = playerInfoWindow.UnselectedItemColor = System.Drawing.Color.FromArgb(160, 0, 0, 0);
            playerInfoWindow.SelectedTextColor = playerInfoWindow.UnselectedTextColor;
        }

        void ToggleWindow(bool show)
        {
            if (show)
            {
                View.AddMenu(playerInfoWindow);
            }
            else
            {
                // Closes every menu on View, not only the player window.
                View.CloseAllMenus();
            }
        }

        void ForceReload()
        {
            UI.Notify("Not implemented Yet");
        }

        public override void Update(float dt)
        {
            // Drawing happens before the captions are updated, so the shown coordinates lag one
            // frame behind.
            View.Draw();

            Vector3 pos = Game.Player.Character.Position;

            xLabel.Caption = "X : " + pos.X;
            yLabel.Caption = "Y : " + pos.Y;
            zLabel.Caption = "Z : " + pos.Z;
        }
    }
}
