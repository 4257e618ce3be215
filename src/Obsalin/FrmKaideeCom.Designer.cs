using System.Drawing;
using System.Windows.Forms;
using Obsalin.Controls;
using Sunny.UI;

namespace Obsalin
{
    partial class FrmKaideeCom
    {
        private ObsalinSuperMenu ObsalinSuperMenu1;
        private UIComboBox Category;
        private UIIntegerUpDown LimitResults;
        private UIComboBox SaveToList;
        private UISymbolButton BtnAddList;
        private UISymbolButton BtnRefreshList;
        private UISymbolButton BtnProses;
        private UISymbolButton BtnContinue;
        private UISymbolButton BtnOtherOptions;
        private UISymbolButton BtnActions;
        private UISymbolButton BtnExportToExcel;
        private UISymbolButton btnClearCache;
        private UICheckBox IsLoadImages;
        private UIProcessBar Progres;
        private UILabel Waiting;
        private DataGridView ResultGrid;
        private DataGridView LogGrid;
        private Timer timerSaveSetting;
        private Timer timerSaveToDb;
        private Timer TimerWaiting;

        private void InitializeComponent()
        {
            ObsalinSuperMenu1 = new ObsalinSuperMenu { Dock = DockStyle.Top };
            Category = new UIComboBox { Width = 160 };
            LimitResults = new UIIntegerUpDown { Width = 70, Minimum = 1, Maximum = 10000, Value = 10 };
            SaveToList = new UIComboBox { Width = 160 };
            BtnAddList = new UISymbolButton { Text = "Add list", AutoSize = true };
            BtnRefreshList = new UISymbolButton { Text = "Refresh", AutoSize = true };
            BtnProses = new UISymbolButton { Text = ToolProperties.Current.Start, AutoSize = true, Enabled = false };
            BtnContinue = new UISymbolButton { Text = "Continue", AutoSize = true, Visible = false };
            BtnOtherOptions = new UISymbolButton { Text = "Other options", AutoSize = true };
            BtnActions = new UISymbolButton { Text = "Actions", AutoSize = true, Enabled = false };
            BtnExportToExcel = new UISymbolButton { Text = "Export to Excel", AutoSize = true, Visible = false };
            btnClearCache = new UISymbolButton { Text = ToolProperties.Current.AskClearCache, AutoSize = true };
            IsLoadImages = new UICheckBox { Text = "Load images", AutoSize = true };
            Progres = new UIProcessBar { Width = 200, Visible = false };
            Waiting = new UILabel { AutoSize = true, Visible = false };
            ResultGrid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            LogGrid = new DataGridView { Dock = DockStyle.Bottom, Height = 160, ReadOnly = true, AllowUserToAddRows = false };
            timerSaveSetting = new Timer { Interval = 10000 };
            timerSaveToDb = new Timer { Interval = 10000 };
            TimerWaiting = new Timer { Interval = 1000 };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 70 };
            bar.Controls.AddRange(new Control[]
            {
                new UILabel { Text = "Category", AutoSize = true }, Category,
                new UILabel { Text = ToolProperties.Current.LimitResults, AutoSize = true }, LimitResults,
                new UILabel { Text = "List", AutoSize = true }, SaveToList, BtnAddList, BtnRefreshList,
                BtnProses, BtnContinue, BtnOtherOptions, BtnActions, BtnExportToExcel, btnClearCache, IsLoadImages, Progres, Waiting,
            });
            Controls.AddRange(new Control[] { ResultGrid, LogGrid, bar, ObsalinSuperMenu1 });
            Text = ToolName;
            Size = new Size(1000, 650);
            ObsalinSuperMenu1.BeforeBtnSettingClick += ObsalinSuperMenu1_BeforeBtnSettingClick;
            BtnProses.Click += BtnProses_Click;
            BtnContinue.Click += (s, e) => Before();
            btnClearCache.Click += btnClearCache_Click;
            IsLoadImages.CheckedChanged += IsLoadImages_Change;
            timerSaveSetting.Tick += (s, e) => SaveSession(false);
            timerSaveToDb.Tick += (s, e) => GetService().SaveToDb();
            TimerWaiting.Tick += TimerWaiting_Tick;
            Load += FrmKaideeCom_Load;
            FormClosing += FrmKaideeCom_FormClosing;
        }
    }
}
