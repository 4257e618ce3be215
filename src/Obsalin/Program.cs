/*
 * Starts the app by wrapping a new menu form in a plugin for the current Windows user, then
 * running the plugin's form.
 */
using System;
using System.Windows.Forms;

namespace Obsalin
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            var plugin = new AppPlugin(new Account { Id = 1, Code = Environment.UserName }, new FrmMenu());
            Application.Run(plugin.PluginForm());
        }
    }
}
