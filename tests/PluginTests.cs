/*
 * End-to-end tests that drive the plugin's forms on the UI thread against a small HTTP server on
 * loopback port 18231, which serves files from the example folder. Each test starts clean: the
 * constructor deletes the session, the lead store and the error log and restores codes.json, and
 * Dispose closes every open form. Helpers pump Windows messages while waiting, answer modal
 * dialogs from a timer and read private controls by reflection, so a renamed field breaks a test
 * at run time, not at compile time. Parallel runs are off because the server, the request log and
 * the files are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests : IDisposable
{
    private static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// Fixed port, matching the absolute addresses the tests assert. If the port is busy, the
    /// static constructor throws and every test in the class fails.
    /// </summary>
    private static readonly TcpListener server = new TcpListener(IPAddress.Loopback, 18231);
    /// <summary>
    /// Each entry is the request path, a space, then the Cookie header value or nothing. It is
    /// locked because the server loop appends to it while tests read it.
    /// </summary>
    private static readonly List<string> requests = new List<string>();

    /// <summary>
    /// Runs once per process, so the listener and its accept loop live for the whole test run and
    /// are never stopped.
    /// </summary>
    static PluginTests()
    {
        server.Start();
        Serve();
    }

    public PluginTests()
    {
        // File.Delete does not throw for a missing file, so the first run needs no setup.
        foreach (var file in new[] { "KaideeCom.session.json", "leads.json", "leads-errors.log" }) File.Delete(Path.Combine(Here, file));
        // codes.json is copied back from example every time, overwriting whatever an earlier test
        // left behind.
        File.Copy(Path.Combine(Here, "example", "codes.json"), Path.Combine(Here, "codes.json"), true);
        lock (requests) requests.Clear();
    }

    public void Dispose()
    {
        // ToArray comes first because closing a form changes Application.OpenForms while it is
        // being enumerated.
        foreach (var form in Application.OpenForms.Cast<Form>().ToArray()) form.Close();
    }

    /// <summary>
    /// async void lets the accept loop keep running after the static constructor returns. Each
    /// connection serves one request and is then closed.
    /// </summary>
    private static async void Serve()
    {
        while (true)
        {
            using (var client = await server.AcceptTcpClientAsync())
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream);
                // The request line looks like "GET /path HTTP/1.1"; element 1 is the raw path,
                // still percent-encoded.
                var path = reader.ReadLine().Split(' ')[1];
                // Headers are read up to the blank line, and only Cookie is kept, empty if absent.
                // No body is read, which is enough for GET.
                string line, cookie = "";
                while ((line = reader.ReadLine()) != "") if (line.StartsWith("Cookie: ")) cookie = line.Substring(8);
                lock (requests) requests.Add(path + " " + cookie);
                // The decoded path maps straight under example, so /site/ad/1.html serves
                // example/site/ad/1.html.
                var file = Path.Combine(Here, "example" + Uri.UnescapeDataString(path));
                var body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                // A missing or empty file gets 404 with no body. Every answer sets the cookie
                // visitor=1, which lets tests see whether the browser kept its cookies;
                // Connection: close matches the one-request-per-socket loop.
                var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {(body.Length > 0 ? "200 OK" : "404 Not Found")}\r\nSet-Cookie: visitor=1; Path=/\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }

    private static string[] Requests()
    {
        // Returns a snapshot, so callers can enumerate it while the server keeps adding entries.
        lock (requests) return requests.ToArray();
    }

    /// <summary>
    /// Polls on the calling UI thread and pumps messages with DoEvents so that forms, timers and
    /// continuations can progress; the test fails once the time runs out. Example: the default 40
    /// seconds with 20 ms sleeps allows about 2000 polls.
    /// </summary>
    private static void Until(Func<bool> condition, int seconds = 40)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Reads a private instance field by name; an unknown name makes GetField return null, and
    /// calling GetValue on it throws NullReferenceException.
    /// </summary>
    private static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    /// <summary>
    /// Must be armed before the action that opens the dialog, because ShowDialog blocks. The timer
    /// ticks inside the dialog's message loop, finds the newest modal form, stops itself and runs
    /// answer once.
    /// </summary>
    private static void OnDialog(Action<Form> answer)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
        timer.Tick += (s, e) =>
        {
            var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal);
            if (dialog == null) return;
            timer.Dispose();
            answer(dialog);
        };
    }

    /// <summary>
    /// Clicks the dialog's Accept or Cancel button, so the dialog must set those properties, as the
    /// stub UIEditForm does.
    /// </summary>
    private static void Answer(Form dialog, bool yes) => ((Button)(yes ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();

    /// <summary>
    /// Shows the plugin form and waits until FrmPlugin has created its browser, the first moment
    /// the tests can drive it.
    /// </summary>
    private static (AppPlugin, FrmMenu) Open()
    {
        var menu = new FrmMenu();
        var plugin = new AppPlugin(new Account { Id = 7, Code = "tester" }, menu);
        plugin.PluginForm().Show();
        Until(() => plugin.FrmPlugin.Browser != null);
        return (plugin, menu);
    }

    /// <summary>
    /// A zero detail interval removes the pause between pages. Waiting for IsProcessing to become
    /// true before waiting for false stops a run that has not yet started from passing as finished.
    /// </summary>
    private static void Run(AppPlugin plugin)
    {
        plugin.FrmPlugin.Session.Cfg.IntervalDetailMin = 0;
        plugin.FrmPlugin.Session.Cfg.IntervalDetailMax = 0;
        plugin.Start();
        Until(() => plugin.FrmPlugin.Session.IsProcessing);
        Until(() => !plugin.FrmPlugin.Session.IsProcessing);
    }

    /// <summary>
    /// Feeds a page to the form as the browser does, except that Href is the relative page name
    /// instead of a full URL.
    /// </summary>
    private static void Receive(FrmKaideeCom form, string page) => form.OnDataReceive(JsonConvert.SerializeObject(new { Html = File.ReadAllText(Path.Combine(Here, "example", page)), Href = page }));

    private static void OpenOptions(AppPlugin plugin, Action<Form> fill)
    {
        OnDialog(fill);
        // The options dialog opens modally from the menu's button, so OnDialog is armed first.
        Get<Obsalin.Controls.ObsalinSuperMenu>(plugin.FrmPlugin, "ObsalinSuperMenu1").BtnSetting.PerformClick();
    }

    /// <summary>
    /// Reads the lead store from disk, so it shows only what has been saved.
    /// </summary>
    private static List<Lead> Stored() => JsonConvert.DeserializeObject<List<Lead>>(File.ReadAllText(Path.Combine(Here, "leads.json")));

    private static Log[] Logs(FrmKaideeCom form) => form.Log.Datas.Cast<Log>().ToArray();

    [Fact]
    public void HostLoadsPluginForm()
    {
        var (plugin, _) = Open();
        // The name must be the account code and the id with exactly one character of any kind
        // between them.
        Assert.Matches("^tester.7$", plugin.Name());
        Assert.Contains(plugin.FrmPlugin, plugin.PluginForm().Controls.Cast<Control>());
        Assert.True(Get<Button>(plugin.FrmPlugin, "BtnProses").Enabled);
        Assert.Equal("Start", Get<Button>(plugin.FrmPlugin, "BtnProses").Text);
    }

    [Fact]
    public void RunStoresLeadsAndSecondRunUpdatesThem()
    {
        var (plugin, menu) = Open();
        var session = plugin.FrmPlugin.Session;
        // The first run covers three detail pages, all new, so it makes three inserts and no
        // updates.
        Run(plugin);
        var leads = Stored();
        Assert.Equal(new[] { "101", "102", "103" }, leads.Select(x => x.ExtId));
        Assert.Equal(("Somchai Cars", "0812345678", "Bangkok", "http://127.0.0.1:18231/site/ad/1.html"), (leads[0].Name, leads[0].Phone, leads[0].Address, leads[0].Url));
        Assert.Equal((3, 0, 0), (session.JmlInsert, session.JmlUpdate, session.JmlIgnored));
        Assert.Equal("3", menu.Counts["tester"]);
        Assert.Equal(3, Get<DataGridView>(plugin.FrmPlugin, "ResultGrid").Rows.Count);
        Assert.Contains(Logs(plugin.FrmPlugin), x => x.Message == "Get detail: http://127.0.0.1:18231/site/ad/3.html");
        // A second run over the same pages replaces each lead by ExtId: the store stays at three
        // and only the update count grows.
        Run(plugin);
        Assert.Equal(3, Stored().Count);
        Assert.Equal((3, 3), (session.JmlInsert, session.JmlUpdate));
        plugin.ResetCount();
        Assert.Equal((0, 0, 0), (session.JmlInsert, session.JmlUpdate, session.JmlIgnored));
        // After a run with category "none" and two seconds of pumping, the last log message must
        // be Stop.
        Get<ComboBox>(plugin.FrmPlugin, "Category").Text = "none";
        Run(plugin);
        // Until with a clock condition serves as a sleep that keeps pumping messages.
        var end = DateTime.Now.AddSeconds(2);
        Until(() => DateTime.Now > end);
        Assert.Equal("Stop", Logs(plugin.FrmPlugin).Last().Message);
    }

    [Fact]
    public void PhoneIsRequiredAndOtherPagesGiveNoLead()
    {
        var (plugin, _) = Open();
        var form = plugin.FrmPlugin;
        form.Session.Cfg.IsSaveOnlyHasPhone = true;
        // Only ad/3, ignored for lacking a phone, and ad/1, inserted, change the counters; the
        // first page adds nothing.
        Receive(form, "site苺");
        Receive(form, "site/ad/3.html");
        Receive(form, "site/ad/1.html");
        Assert.Equal((1, 0, 1), (form.Session.JmlInsert, form.Session.JmlUpdate, form.Session.JmlIgnored));
        // Rejections appear in the log as id*href:reason.
        Assert.Contains(Logs(form), x => x.Message == "103*site/ad/3.html:no phone");
        Assert.Contains("site/ad/3.html\t103", File.ReadAllText(Path.Combine(Here, "leads-errors.log")));
        // Stored is read after plugin.Stop and must hold only the accepted lead 101.
        plugin.Stop();
        Assert.Equal(new[] { "101" }, Stored().Select(x => x.ExtId));
    }

    [Fact]
    public void ProcessButtonStopsRun()
    {
        var (plugin, _) = Open();
        var form = plugin.FrmPlugin;
        var button = Get<Button>(form, "BtnProses");
        // A two-second detail interval leaves time to click again once the run reaches GetDetail.
        form.Session.Cfg.IntervalDetailMin = 2;
        form.Session.Cfg.IntervalDetailMax = 2;
        button.PerformClick();
        Until(() => form.Session.LastProcess == "GetDetail");
        button.PerformClick();
        Assert.False(form.Session.IsProcessing);
        Assert.Equal("Start", button.Text);
        var end = DateTime.Now.AddSeconds(3);
        // Three seconds of pumping after the stop must produce no detail request, so the pending
        // pause must not go on to fetch a page.
        Until(() => DateTime.Now > end);
        Assert.DoesNotContain(Requests(), x => x.Contains("/ad/"));
    }

    [Fact]
    public void OptionsAreSavedAndSurviveRestart()
    {
        var (plugin, _) = Open();
        OpenOptions(plugin, dialog =>
        {
            Assert.Equal(new[] { "Options", "Filters" }, Get<TabControl>(dialog, "Tab1").TabPages.Cast<TabPage>().Select(x => x.Text));
            Get<ComboBox>(dialog, "PhoneFormat").SelectedIndex = 0;
            Get<TextBox>(dialog, "FilterPhoneInitial").Text = "08";
            Assert.StartsWith("08 /", Get<Label>(dialog, "FilterPhoneInitialInfo").Text);
            Get<TextBox>(dialog, "IntervalDetailMax").Text = "9";
            // Reset brings IntervalDetailMax back to its default of 5, which is why 9 is typed
            // again afterwards.
            Get<Button>(dialog, "BtnReset").PerformClick();
            Assert.Equal("5", Get<TextBox>(dialog, "IntervalDetailMax").Text);
            Get<TextBox>(dialog, "Username").Text = "somchai";
            Get<TextBox>(dialog, "Password").Text = "secret";
            Get<TextBox>(dialog, "IntervalDetailMax").Text = "9";
            Get<CheckBox>(dialog, "IsSaveOnlyHasPhone").Checked = true;
            Answer(dialog, true);
        });
        var cfg = plugin.FrmPlugin.Session.Cfg;
        Assert.Equal(("somchai", 9, true), (cfg.Username, cfg.IntervalDetailMax, cfg.IsSaveOnlyHasPhone));
        // The saved password differs from the typed text, yet the reopened dialog shows the typed
        // text again, so the value is transformed on save and reversed on load.
        Assert.NotEqual("secret", cfg.Password);
        // Stopping and opening a new plugin checks that the options outlive the plugin instance.
        plugin.Stop();
        (plugin, _) = Open();
        OpenOptions(plugin, dialog =>
        {
            Assert.Equal(("somchai", "secret", "9"), (Get<TextBox>(dialog, "Username").Text, Get<TextBox>(dialog, "Password").Text, Get<TextBox>(dialog, "IntervalDetailMax").Text));
            Answer(dialog, false);
        });
    }

    [Fact]
    public void EmptyIntervalIsReported()
    {
        var (plugin, _) = Open();
        var error = new StringWriter();
        var console = Console.Error;
        // Console.Error is captured so the message written for the bad field can be checked, and
        // it is restored before the asserts.
        Console.SetError(error);
        OpenOptions(plugin, dialog =>
        {
            Get<TextBox>(dialog, "IntervalListMin").Text = "";
            Answer(dialog, true);
        });
        Console.SetError(console);
        Assert.Contains("KaideeCom: ", error.ToString());
        // After the empty input is saved, IntervalListMin must read 1.
        Assert.Equal(1, plugin.FrmPlugin.Session.Cfg.IntervalListMin);
    }

    [Fact]
    public void BlockedAddressIsRefusedAndLogged()
    {
        var (plugin, _) = Open();
        var browser = plugin.FrmPlugin.Browser;
        OpenOptions(plugin, dialog =>
        {
            Get<TextBox>(dialog, "FilterUrls").Text = "*/AD/2.*\n*/nothing/*";
            Answer(dialog, true);
        });
        // Saving the options must replace the browser object.
        Assert.NotSame(browser, plugin.FrmPlugin.Browser);
        Run(plugin);
        Assert.DoesNotContain(Requests(), x => x.Contains("/ad/2"));
        Assert.Contains(Logs(plugin.FrmPlugin), x => x.Message == "Blocked: http://127.0.0.1:18231/site/ad/2.html");
        // Ad 2 is logged as blocked, never reaches the server and never becomes a lead.
        Assert.Equal(new[] { "101", "103" }, Stored().Select(x => x.ExtId));
    }

    [Fact]
    public void UnfinishedSessionResumesOnYesAndStartsCleanOnNo()
    {
        // Builds a half-done session, with target 1 done, target 2 pending, one result and one log
        // entry, and writes it where the plugin looks on start.
        var session = new AppSession("KaideeCom", "Kaidee.com", new AppSettings { IntervalDetailMax = 0 }) { IsProcessing = true, LastProcess = "GetDetail" };
        session.Targets.Add(new LeadTarget("1", "", "http://127.0.0.1:18231/site/ad/1.html", "KaideeCom", "") { IsDone = true });
        session.Targets.Add(new LeadTarget("2", "", "http://127.0.0.1:18231/site/ad/2.html", "KaideeCom", ""));
        session.Results.Add(new Lead { ExtId = "101" });
        session.Logs.Add(new Log { Message = "before" });
        var file = Path.Combine(Here, "KaideeCom.session.json");
        File.WriteAllText(file, JsonConvert.SerializeObject(session));
        // The resume prompt is answered before Open because it appears while the form loads.
        OnDialog(dialog => Answer(dialog, true));
        var (plugin, menu) = Open();
        var form = plugin.FrmPlugin;
        Assert.Equal("1", menu.Counts["tester"]);
        Assert.Contains(Logs(form), x => x.Message == "before");
        Get<Button>(form, "BtnContinue").PerformClick();
        Until(() => !form.Session.IsProcessing);
        // Only the pending target is fetched, and the result list then holds the saved lead plus
        // the new one.
        Assert.Equal(new[] { "/site/ad/2.html" }, Requests().Where(x => x.Contains("/ad/")).Select(x => x.Split(' ')[0]));
        Assert.Equal(2, form.Result.Datas.Count);
        plugin.Stop();
        File.WriteAllText(file, JsonConvert.SerializeObject(session));
        // Answering No discards the saved session: no targets, no results and a hidden Continue
        // button.
        OnDialog(dialog => Answer(dialog, false));
        (plugin, _) = Open();
        Assert.Empty(plugin.FrmPlugin.Session.Targets);
        Assert.Empty(plugin.FrmPlugin.Result.Datas);
        Assert.False(Get<Button>(plugin.FrmPlugin, "BtnContinue").Visible);
    }

    [Fact]
    public void LoadImagesAndClearCacheReloadThePage()
    {
        var (plugin, _) = Open();
        var form = plugin.FrmPlugin;
        Run(plugin);
        // Ticking load images must bring ad/3 back as an update, fetched with the server's cookie
        // still sent.
        Get<CheckBox>(form, "IsLoadImages").Checked = true;
        Until(() => form.Session.JmlUpdate == 1);
        Assert.True(form.Browser.Cfg.IsAllowImages);
        Assert.Equal("/site/ad/3.html visitor=1", Requests().Last());
        OnDialog(dialog => Answer(dialog, true));
        // After Yes, clearing the cache reloads the page with an empty cookie jar, so the request
        // carries no cookie.
        Get<Button>(form, "btnClearCache").PerformClick();
        Until(() => form.Session.JmlUpdate == 2);
        Assert.Equal("/site/ad/3.html ", Requests().Last());
    }

    [Fact]
    public void LeadIsStoredUnderListChosenFromStore()
    {
        // Seeds the store with two lists; their names fill SaveToList in store order, and the
        // first one is preselected.
        File.WriteAllText(Path.Combine(Here, "leads.json"), JsonConvert.SerializeObject(new[] { new Lead { ExtId = "9", ListName = "Cars" }, new Lead { ExtId = "8", ListName = "Trucks" } }));
        var (plugin, _) = Open();
        var lists = Get<ComboBox>(plugin.FrmPlugin, "SaveToList");
        Assert.Equal(new object[] { "Cars", "Trucks" }, lists.Items.Cast<object>());
        Assert.Equal("Cars", lists.Text);
        lists.SelectedIndex = 1;
        // The received lead takes the list selected at that moment.
        Receive(plugin.FrmPlugin, "site/ad/1.html");
        plugin.Stop();
        Assert.Equal("Trucks", Stored().Single(x => x.ExtId == "101").ListName);
    }
}
