/*
 * Runs an XPath query and never throws: any failure gives an empty array instead.
 */
using System.Linq;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;

namespace Obsalin.Controls
{
    public static class WebView2Helper
    {
        public static async Task<HtmlElement[]> FindElementsSafe(WebView2DevToolsContext driver, string xpath, bool all)
        {
            try
            {
                var elements = await driver.XPathAsync(xpath);
                // With all set to false, the result holds at most the first match, still as an
                // array, and is empty when nothing matches.
                return all ? elements : elements.Take(1).ToArray();
            }
            catch
            {
                return new HtmlElement[0];
            }
        }
    }
}
