// Stand-in for WebView2.DevTools.Dom, which is not served here: a DevTools context over the browser's
// loaded document, queried with HtmlAgilityPack. It runs no script: EvaluateFunction* return default.
using System;
using System.Linq;
using System.Threading.Tasks;
using HtmlAgilityPack;

namespace WebView2.DevTools.Dom
{
    public class WebView2DevToolsContext
    {
        private Func<string> document;

        public WebView2DevToolsContext(Func<string> document)
        {
            this.document = document;
        }

        /// <summary>
        /// Each call reparses the HTML the browser currently holds, so elements from an earlier
        /// call still describe the old page; the library queries the live document instead.
        /// </summary>
        public Task<HtmlElement[]> XPathAsync(string xpath)
        {
            var html = new HtmlDocument();
            html.LoadHtml(document());
            return new HtmlElement(html.DocumentNode).XPathAsync(xpath);
        }

        public Task DisposeAsync()
        {
            document = () => throw new ObjectDisposedException(nameof(WebView2DevToolsContext));
            return Task.CompletedTask;
        }
    }

    public class HtmlElement
    {
        private readonly HtmlNode node;

        public HtmlElement(HtmlNode node)
        {
            this.node = node;
        }

        public Task<HtmlElement[]> XPathAsync(string xpath) => Task.FromResult((node.SelectNodes(xpath)?.ToArray() ?? new HtmlNode[0]).Select(x => new HtmlElement(x)).ToArray());

        public Task<string> GetAttributeAsync(string name) => Task.FromResult(node.GetAttributeValue(name, null));

        public Task EvaluateFunctionAsync(string script) => Task.CompletedTask;

        public Task<T> EvaluateFunctionAsync<T>(string script) => Task.FromResult(default(T));
    }
}
