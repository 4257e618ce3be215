// Stand-in for the WebView2 browser of Obsalin.Shared.WebView2, which needs Windows and Edge's runtime:
// it loads pages over HTTP (cookies kept) or from disk, runs no script, refuses addresses that match a filter,
// and hands each loaded page to the host form as the page's script does through the host object.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using WebView2.DevTools.Dom;

namespace Obsalin.Shared.WebView2
{
    public class Browser
    {
        public class Config
        {
            public bool IsAllowImages;
        }

        public readonly Config Cfg = new Config();
        public WebView2DevToolsContext Driver { get; private set; }
        public event EventHandler CookiesGenerated;
        private readonly dynamic host;
        private HttpClient client = NewClient();
        private CancellationTokenSource loading = new CancellationTokenSource();
        private Regex[] filters = new Regex[0];
        private string url, html = "";

        public Browser(object host)
        {
            this.host = host;
        }

        public Browser WebView => this;

        private static HttpClient NewClient() => new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), UseProxy = false });

        public void InitFilterUrl(string[] patterns, CoreWebView2WebResourceContext context)
        {
            filters = patterns.Select(x => new Regex("^" + Regex.Escape(x.Trim()).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase)).ToArray();
        }

        public Task InitBrowser()
        {
            host.BtnContinue_Click();
            return Task.CompletedTask;
        }

        public async Task InitDriver(string address)
        {
            Driver = new WebView2DevToolsContext(() => html);
            if (string.IsNullOrEmpty(address)) return;
            await NavigateAndWaitAsync(address, 30000);
            CookiesGenerated?.Invoke(this, EventArgs.Empty);
        }

        public async Task NavigateAndWaitAsync(string address, int timeout)
        {
            if (filters.Any(x => x.IsMatch(address)))
            {
                host.OnMsg("Blocked: " + address);
                return;
            }
            loading = new CancellationTokenSource(timeout);
            try
            {
                var uri = new Uri(address);
                // Pages arrive here as the raw HTTP response or file text, and no script runs on
                // them. WebView2 runs a page's script, so markup that script would add is missing
                // from the Html passed to the host.
                html = uri.IsFile ? File.ReadAllText(uri.LocalPath) : await (await client.GetAsync(uri, loading.Token)).Content.ReadAsStringAsync();
                url = address;
                host.OnDataReceive(JsonConvert.SerializeObject(new { Html = html, Href = address }));
            }
            catch (Exception ex)
            {
                host.OnMsg(address + ": " + ex.Message);
            }
        }

        public void Stop() => loading.Cancel();

        public void Reload() => NavigateAndWaitAsync(url, 30000);

        public Task<string> ClearCache()
        {
            client.Dispose();
            client = NewClient();
            return Task.FromResult(url);
        }

        public void DisposeBrowser()
        {
            loading.Cancel();
            client.Dispose();
        }
    }
}
