// Stand-in for the SunnyUI control library (namespace Sunny.UI), which is not served here:
// plain Windows Forms forms and controls with only the members this program calls.
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UIStyle { Orange }

    public class BaseConfig<T> where T : new()
    {
        public static T Current { get; } = new T();
    }

    public class UIForm : Form
    {
        /// <summary>
        /// Style and showMask are ignored in this stub; in SunnyUI the style colours the dialog and
        /// showMask dims the owner behind it.
        /// </summary>
        public bool ShowAskDialog(string title, string message, UIStyle style, bool showMask = false)
        {
            using (var dialog = new UIEditForm { Text = title })
            {
                dialog.btnOK.Text = "Yes";
                dialog.btnCancel.Text = "No";
                dialog.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, Padding = new Padding(10) });
                dialog.ShowDialog(this);
                return dialog.IsOK;
            }
        }

        public void Render() => Refresh();
    }

    public class UIEditForm : UIForm
    {
        public bool IsOK { get; private set; }
        protected internal readonly Button btnOK = new Button { Text = "OK", Dock = DockStyle.Right };
        protected internal readonly Button btnCancel = new Button { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };

        public UIEditForm()
        {
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 35 };
            buttons.Controls.AddRange(new Control[] { btnOK, btnCancel });
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(420, 200);
            btnOK.Click += (s, e) => { IsOK = true; Close(); };
            Load += (s, e) => buttons.SendToBack();
        }
    }

    public static class UIMessageTip
    {
        public static void ShowOk(string text)
        {
            var tip = new Form { Text = text, Size = new Size(260, 80), ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen };
            tip.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            var timer = new Timer { Interval = 1500, Enabled = true };
            timer.Tick += (s, e) => { timer.Dispose(); tip.Close(); };
            tip.Show();
        }
    }

    public class UITabControl : TabControl { }
    public class UITextBox : TextBox { }
    public class UILabel : Label { }
    public class UISymbolButton : Button { }
    public class UICheckBox : CheckBox { }
    public class UIComboBox : ComboBox { }
    public class UIIntegerUpDown : NumericUpDown { }
    public class UIProcessBar : ProgressBar { }
}
