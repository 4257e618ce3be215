/*
 * Wraps a plugin form inside a window titled with the plugin's title and the account code. The
 * plugin is made a borderless child that fills the window. Closing the window closes the plugin as
 * well.
 */
using System.Drawing;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    public class FrmTemplate : UIForm
    {
        public FrmTemplate(Account account, object frmMenu, Form frmPlugin)
        {
            Text = $"{frmPlugin.Text} - {account.Code}";
            Size = new Size(1000, 650);
            // A form must stop being top-level before it can be added to another form's controls.
            frmPlugin.TopLevel = false;
            frmPlugin.FormBorderStyle = FormBorderStyle.None;
            frmPlugin.Dock = DockStyle.Fill;
            Controls.Add(frmPlugin);
            frmPlugin.Show();
            FormClosing += (s, e) => frmPlugin.Close();
        }
    }
}
