/*
 * A 35-pixel strip with an Options button docked right, whose clicks come out as
 * BeforeBtnSettingClick. The button caption is read from ToolProperties.Current once, at
 * construction.
 */
using System;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin.Controls
{
    public class ObsalinSuperMenu : UserControl
    {
        public event EventHandler BeforeBtnSettingClick;
        public readonly UISymbolButton BtnSetting = new UISymbolButton { Text = ToolProperties.Current.Options, Dock = DockStyle.Right, Width = 100 };

        public ObsalinSuperMenu()
        {
            Height = 35;
            Controls.Add(BtnSetting);
            // The click is raised again with this menu as sender, so handlers receive the menu
            // rather than the button.
            BtnSetting.Click += (s, e) => BeforeBtnSettingClick?.Invoke(this, e);
        }
    }
}
