/*
 * Runs the Kaidee.com scraping workflow for one account. A persisted AppSession holds targets,
 * results, logs, paging state and settings across restarts. Start resets the session, opens the
 * main URL, gathers listing targets with ScrapePageAsync, then moves to the detail stage.
 * GetDetail visits each unfinished target after a random pause. Session data is written to a JSON
 * file by SaveSession, both from a timer and when the form closes. The log and result grids are
 * driven through ToolLogService objects built over the session's lists.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin.EFDb;
using Obsalin.Kaidee.API;
using Obsalin.Shared.WebView2;
using Sunny.UI;
using WebView2.DevTools.Dom;
using CT = Obsalin.ToolProperties;

namespace Obsalin
{
    public partial class FrmKaideeCom : FrmWithCallBack
    {
        public const int ToolId = 1;
        public const string ToolCode = "KaideeCom";
        public readonly string ToolName = "Kaidee.com";
        /// <summary>
        /// The session file sits beside the executable and is named after ToolCode.
        /// </summary>
        private static readonly string SessionFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ToolCode + ".session.json");
        public readonly string UrlUtama = ConfigurationManager.AppSettings["UrlUtama"];
        private readonly bool IsDevelopment = Debugger.IsAttached;
        public readonly Account Account;
        public readonly object FrmMenu;
        public readonly AppSession Session;
        public readonly ToolLogService Log;
        public readonly ToolLogService Result;
        public Browser Browser { get; private set; }
        private WebView2DevToolsContext Driver => Browser?.Driver;
        private bool IsLastSessionNotCompleted;
        private KaideeService service;
        private int waitingSeconds;

        public FrmKaideeCom(Account account, object frmMenu)
        {
            InitializeComponent();
            Account = account;
            FrmMenu = frmMenu;
            // A previous session is restored when its file exists. Otherwise a fresh session is
            // built with default settings.
            Session = File.Exists(SessionFile) ? JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(SessionFile)) : new AppSession(ToolCode, ToolName, new AppSettings());
            // Captured once at construction. BtnContinue_Click reads it to decide whether to offer
            // resuming an interrupted run.
            IsLastSessionNotCompleted = Session.IsProcessing;
            // Both services are given the session's own lists, which SaveSession serializes along
            // with the rest of the session.
            Log = new ToolLogService(LogGrid, Session.Logs);
            Result = new ToolLogService(ResultGrid, Session.Results);
        }

        /// <summary>
        /// Created lazily on first use, and one instance is shared by all callers on this form.
        /// </summary>
        public KaideeService GetService() => service ??= new KaideeService(Session);

        private async void FrmKaideeCom_Load(object sender, EventArgs e)
        {
            SetupBrowser();
            await Browser.InitBrowser();
            Logged();
        }

        private void FrmKaideeCom_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The session is written before the browser is disposed, so the final state is kept
            // even if teardown fails.
            SaveSession(false);
            GetService().SaveToDb();
            Driver?.DisposeAsync();
            Browser?.DisposeBrowser();
        }

        private void SetupBrowser()
        {
            Browser = new Browser(this);
            FilterResource();
            Browser.CookiesGenerated += CookiesGeneratedEvent;
        }

        public async Task Start()
        {
            // A run already in progress is not restarted.
            if (Session.IsProcessing) return;
            Session.Targets.Clear();
            Session.Results.Clear();
            Session.Page = 1;
            Session.LastProcess = "GetList";
            // The limit is read from the up-down control at start time. Later changes do not
            // affect the running scrape.
            Session.TargetLimit = (int)LimitResults.Value;
            Session.IsProcessing = true;
            Session.IsStopScroll = false;
            Category.Enabled = false;
            LimitResults.Enabled = false;
            SaveToList.Enabled = false;
            BtnProses.Text = BaseConfig<CT>.Current.Stop;
            timerSaveSetting.Enabled = true;
            AddLog($"{BaseConfig<CT>.Current.GetList}: {UrlUtama}", ToolName);
            await Browser.InitDriver(UrlUtama);
            await ScrapePageAsync();
            // ScrapePageAsync may have stopped the run, for example when no results were found.
            // The detail stage is entered only if IsProcessing is still set.
            if (!Session.IsProcessing) return;
            Session.LastProcess = "GetDetail";
            Before();
        }

        private void StopScrape()
        {
            GetService().SaveToDb();
            ResetProses();
            AddLog(BaseConfig<CT>.Current.Stop, ToolName);
        }

        private async void GetDetail()
        {
            // Only targets not yet marked done are visited, so a resumed session continues from
            // where it stopped. With 10 targets and 4 remaining, the bar starts at 6 of 10.
            var targets = Session.Targets.Where(x => !x.IsDone).ToList();
            Progres.Maximum = Session.Targets.Count;
            Progres.Value = Session.Targets.Count - targets.Count;
            foreach (var target in targets)
            {
                // Next's upper bound is exclusive, so adding 1 makes IntervalDetailMax reachable.
                // With min 3 and max 7 the pause is 3 to 7 seconds. Next throws if min exceeds max
                // + 1.
                waitingSeconds = new Random().Next(Session.Cfg.IntervalDetailMin, Session.Cfg.IntervalDetailMax + 1);
                Waiting.Text = $"{waitingSeconds}";
                Waiting.Visible = true;
                TimerWaiting.Start();
                await Task.Delay(waitingSeconds * 1000);
                Done();
                // Checked after the pause, so pressing Stop during the wait ends the loop before
                // the next page is opened.
                if (!Session.IsProcessing) return;
                AddLog($"{BaseConfig<CT>.Current.GetDetail}: {target.Url}", ToolName);
                await Browser.NavigateAndWaitAsync(target.Url, 30000);
                target.IsDone = true;
                AddProgres();
                Result.AdaPerubahan = true;
                ((dynamic)FrmMenu).FunctionCalling(Account, Result.Datas.Count.ToString());
            }
            // When every target is visited and the run was not stopped, the run is ended here.
            if (Session.IsProcessing) StopScrape();
        }

        public void ResetCount()
        {
            Session.JmlInsert = 0;
            Session.JmlUpdate = 0;
            Session.JmlIgnored = 0;
        }

        /// <summary>
        /// Trims, then percent-encodes the text, so " a b " becomes "a%20b".
        /// </summary>
        private string GetCategoryId(string category) => Uri.EscapeDataString(category.Trim());

        private Task SetDataList(bool selectFirst)
        {
            SaveToList.Items.Clear();
            // Offers each non-empty list name found among the service's leads once.
            SaveToList.Items.AddRange(GetService().Leads.Select(x => x.ListName).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToArray<object>());
            if (selectFirst && SaveToList.Items.Count > 0) SaveToList.SelectedIndex = 0;
            return Task.CompletedTask;
        }

        private Lead ConvertLead(Lead lead, DataType.ServiceKey key)
        {
            lead.ServiceKey = key;
            // Takes the combo box text at conversion time, not the value selected when the run
            // started.
            lead.ListName = SaveToList.Text;
            return lead;
        }

        private void SaveSession(bool showTip)
        {
            // The whole session is rewritten every time, including logs and results.
            File.WriteAllText(SessionFile, JsonConvert.SerializeObject(Session, Formatting.Indented));
            if (showTip) UIMessageTip.ShowOk(BaseConfig<CT>.Current.Successfully);
        }

        public void AddLog(string message, string title = "", bool debug = false)
        {
            Log.Datas.Add(new Log { Time = DateTime.Now, Title = title, Message = message });
            // Setting AdaPerubahan marks the log as changed. With debug set, the entry is also
            // written to standard error via App.Debug.
            Log.AdaPerubahan = true;
            if (debug) App.Debug(message, title);
        }

        private async void BtnProses_Click(object sender, EventArgs e)
        {
            if (Session.IsProcessing) StopScrape();
            else await Start();
        }

        /// <summary>
        /// Counts down the seconds shown in Waiting, once per tick of TimerWaiting.
        /// </summary>
        private void TimerWaiting_Tick(object sender, EventArgs e) => Waiting.Text = $"{--waitingSeconds}";
    }
}
