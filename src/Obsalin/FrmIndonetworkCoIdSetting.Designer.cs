using System.Drawing;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    partial class FrmIndonetworkCoIdSetting
    {
        private void InitializeComponent()
        {
            Tab1 = new UITabControl { Dock = DockStyle.Fill };
            TabOptions = new TabPage();
            TabFilters = new TabPage();
            LblLogin = new UILabel { Location = new Point(10, 10), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            LblUsername = new UILabel { Location = new Point(20, 40), AutoSize = true };
            Username = new UITextBox { Location = new Point(170, 37), Width = 220 };
            LblPassword = new UILabel { Location = new Point(20, 70), AutoSize = true };
            Password = new UITextBox { Location = new Point(170, 67), Width = 220, UseSystemPasswordChar = true };
            LblOptions = new UILabel { Location = new Point(10, 105), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            IsSaveOnlyHasPhone = new UICheckBox { Location = new Point(20, 130), AutoSize = true };
            LblPhoneFormat = new UILabel { Text = "Phone format", Location = new Point(20, 160), AutoSize = true };
            PhoneFormat = new UIComboBox { Location = new Point(170, 157), Width = 220, DropDownStyle = ComboBoxStyle.DropDownList };
            PhoneFormat.Items.AddRange(new object[] { "0812345678", "+66812345678" });
            LblFilterPhoneInitial = new UILabel { Text = "Phone initials", Location = new Point(20, 190), AutoSize = true };
            FilterPhoneInitial = new UITextBox { Location = new Point(170, 187), Width = 220 };
            FilterPhoneInitialInfo = new UILabel { Location = new Point(170, 215), AutoSize = true };
            LblInterval = new UILabel { Location = new Point(10, 245), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            LblIntervalList = new UILabel { Location = new Point(20, 275), AutoSize = true };
            IntervalListMin = new UITextBox { Location = new Point(170, 272), Width = 50 };
            uiLabel11 = new UILabel { Text = "-", Location = new Point(225, 275), AutoSize = true };
            IntervalListMax = new UITextBox { Location = new Point(240, 272), Width = 50 };
            LblSecond1 = new UILabel { Location = new Point(300, 275), AutoSize = true };
            LblIntervalNextPage = new UILabel { Location = new Point(20, 305), AutoSize = true };
            IntervalNextPageMin = new UITextBox { Location = new Point(170, 302), Width = 50 };
            uiLabel7 = new UILabel { Text = "-", Location = new Point(225, 305), AutoSize = true };
            IntervalNextPageMax = new UITextBox { Location = new Point(240, 302), Width = 50 };
            LblSecond2 = new UILabel { Location = new Point(300, 305), AutoSize = true };
            LblIntervalDetail = new UILabel { Location = new Point(20, 335), AutoSize = true };
            IntervalDetailMin = new UITextBox { Location = new Point(170, 332), Width = 50 };
            uiLabel1 = new UILabel { Text = "-", Location = new Point(225, 335), AutoSize = true };
            IntervalDetailMax = new UITextBox { Location = new Point(240, 332), Width = 50 };
            LblSecond3 = new UILabel { Location = new Point(300, 335), AutoSize = true };
            BtnReset = new UISymbolButton { Location = new Point(20, 370), AutoSize = true };
            LblFilterUrls = new UILabel { Dock = DockStyle.Top, Height = 25 };
            FilterUrls = new UITextBox { Dock = DockStyle.Fill, Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical };
            TabOptions.Controls.AddRange(new Control[]
            {
                LblLogin, LblUsername, Username, LblPassword, Password, LblOptions, IsSaveOnlyHasPhone, LblPhoneFormat, PhoneFormat,
                LblFilterPhoneInitial, FilterPhoneInitial, FilterPhoneInitialInfo, LblInterval, LblIntervalList, IntervalListMin, uiLabel11,
                IntervalListMax, LblSecond1, LblIntervalNextPage, IntervalNextPageMin, uiLabel7, IntervalNextPageMax, LblSecond2,
                LblIntervalDetail, IntervalDetailMin, uiLabel1, IntervalDetailMax, LblSecond3, BtnReset,
            });
            TabFilters.Controls.AddRange(new Control[] { FilterUrls, LblFilterUrls });
            Tab1.TabPages.AddRange(new[] { TabOptions, TabFilters });
            Controls.Add(Tab1);
            Size = new Size(460, 520);
            Load += FrmIndonetworkCoIdSetting_Load;
            PhoneFormat.SelectedIndexChanged += PhoneFormat_SelectedIndexChanged;
            BtnReset.Click += BtnReset_Click;
            IsSaveOnlyHasPhone.CheckedChanged += IsSaveOnlyHasPhone_CheckedChanged;
            FilterPhoneInitial.TextChanged += FilterPhoneInitial_TextChanged;
            btnOK.Click += btnOK_Click;
        }
    }
}
