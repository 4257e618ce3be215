/*
 * Collects listing targets from the search result pages open in the browser. Selectors come from
 * App's code list, with built-in defaults when no code is set. Each result container is scrolled,
 * its text read for a name, and its link read for the URL and an external id. New ids become
 * LeadTarget entries in the session until TargetLimit is reached. The loop then clicks the
 * next-page control and repeats, or stops when there is none or the limit is met.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Sunny.UI;
using Obsalin.Controls;
using CT = Obsalin.ToolProperties;
using Mapster;
using WebView2.DevTools.Dom;
using Obsalin.Models;


namespace Obsalin
{
    public partial class FrmKaideeCom : FrmWithCallBack
    {
        private async Task ScrapePageAsync()
        {
            // step marks progress and is included in the log text when an exception is caught.
            int step = 0;
            // One DataList is reused for every container. Its fields are overwritten each time and
            // copied into a new LeadTarget, so earlier targets are not affected.
            var target = new DataList();
            try
            {
                await Task.Delay(5000);
                while (true)
                {
                    step = 2;
                    // Only when a debugger is attached, placeholder entries with empty codes are
                    // registered in codes.json. IsiListKode ignores names that already exist, so
                    // repeated loops add nothing new.
                    if (IsDevelopment) {
                        App.IsiListKode(ToolId, 197, Module1.SERT("㎣㎻㎐㎨㎍㎗㎐㎻㎴㎅㏒㎼㏒㎊㎅㎻", 393889214), "");
                        App.IsiListKode(ToolId, 197, Module1.SERT("㎣㎁㎐㎨㎍㎗㎐㎻㎴㎅㎃㎍㎊㎅㎐㎍㎋㎊", 59061220), "");
                        App.IsiListKode(ToolId, 197, Module1.SERT("", 126730639), "");
                    }
                    // Each selector is looked up by name. An empty result, whether from no entry
                    // or an empty code, falls back to the built-in value on the next line.
                    string KodeContainerResults = App.ProsesCode(ToolId, Module1.SERT("", 1344261045));
                    if (KodeContainerResults.IsNullOrEmpty()) KodeContainerResults = Module1.SERT("營賴誳", 949552941);
                    string KodePageLink = App.ProsesCode(ToolId, Module1.SERT("", 590707553));
                    if (KodePageLink.IsNullOrEmpty()) KodePageLink = Module1.SERT("꜌꜌ꝇꝊꝕꝸꝣꝇꝂꝗꝂ꜎ꝗꝆꝐꝗꝊꝇꜞ꜄ꝓꝂꝄꝊꝍꝂꝗꝊꝌꝍ꜄Ꝿ", 1193649955);
                    string KodeNextPage = App.ProsesCode(ToolId, Module1.SERT("", 1644273773));
                    if (KodeNextPage.IsNullOrEmpty()) KodeNextPage = Module1.SERT("瀮瀴瀿瀰", 139366778);
                    step = 3;
                    var resultContainers = await WebView2Helper.FindElementsSafe(Driver, KodeContainerResults,
                        true);
                    // A page with no result containers ends the run through StopScrape.
                    if (resultContainers.Length == 0) {
                        AddLog(Module1.SERT("", 1981357177), Module1.SERT("廩廎廆廏", 688086688), true); StopScrape();
                        return;
                    }
                    await Task.Delay(1000);
                    step = 4;
                    foreach (var container in resultContainers)
                    {
                        // Once TargetLimit is reached, the remaining containers on this page are
                        // skipped.
                        if (Session.Targets.Count < Session.TargetLimit){
                            await container.EvaluateFunctionAsync(Module1.SERT("ᓺᒿᒢᒡᒿᓺᒱᓬᓼᓭᓰᓳᓳᓖᓱᓫᓰᓉᓶᓺᓨᒷᒶ", 1805784223));
                            await Task.Delay(50);
                            // Cleared so a container without usable text yields a null name
                            // instead of the previous container's name.
                            target.Name = null;
                            string text = await container.EvaluateFunctionAsync<string>(Module1.SERT("䠜䡂䠚䡔", 1817455951));
                            if (string.IsNullOrEmpty(text) == false) {
                                var lines = text.Split(new[] { '\n' });
                                // Name defaults to the second line. The loop then looks for a line
                                // equal to a marker value and takes the line after it instead. For
                                // lines ["a","b","M","c"] with M matching, Name becomes "c". The
                                // bound Length - 1 keeps i + 1 in range.
                                if (lines.Length >= 2)
                                {
                                    target.Name = lines[1];

                                    for (int i = 0; i < lines.Length - 1; i++)
                                    {
                                        if (lines[i] == Module1.SERT("턁턆턝", 443011401))
                                        {
                                            target.Name = lines[i + 1];

                                            break;
                                        }
                                    }
                                }
                            }

                            target.Url = await container.GetAttributeAsync(Module1.SERT("澾澤澳澰", 2038591446));

                            step = 7;
                            // The external id is the last segment of the URL after one trailing
                            // value is removed and the rest is split on a separator.
                            string extId = target.Url.ReplaceLast(Module1.SERT("\uDC60", 1243536463), "").Split(Module1.SERT("욕", 350209722), StringSplitOptions.None).Last();
                            step = 8;
                            // Targets are deduplicated by external id, so a listing seen on
                            // several pages is added once.
                            if (Session.Targets.Where(x => x.ExtId == extId).Count() == 0)
                            {
                                // URLs without the expected prefix are made absolute from
                                // UrlUtama. Depending on how the relative URL starts, it is
                                // appended directly or after a separator.
                                if (target.Url.StartsWith(Module1.SERT("⧈⧔⧔⧐", 1153378720)) == false)
                                {
                                    if (target.Url.StartsWith(Module1.SERT("쳕", 147770618)))
                                    {
                                        target.Url = UrlUtama + target.Url;
                                    }
                                    else
                                    {
                                        target.Url = string.Concat(UrlUtama, Module1.SERT("瀮", 969895937), target.Url);
                                    }
                                }

                                Session.Targets.Add(new LeadTarget(extId, target.Name, target.Url, ToolCode, Session.SearchKeyword));
                            }
                        }
                    }
                    step = 9;
                    if (Session.IsDebug)
                        AddLog(string.Format(Module1.SERT("拂拄拙拗拖拍拔拀拱拫拤拔拸舛拪拺拽拂拡披拒拤拞拂拸拄拯拣拠拰", 1602990264), Session.Page, resultContainers.Length, Session.Targets.Count), Module1.SERT("云亶亾亷", 625823448), true);

                    step = 10;
                    var pageLinks = await WebView2Helper.FindElementsSafe(Driver, KodePageLink, true);
                    // With no page links the method returns while IsProcessing is unchanged. Start
                    // then continues to the detail stage with the targets gathered so far.
                    if (pageLinks.Length == 0)
                    {
                        AddLog(Sunny.UI.BaseConfig<CT>.Current.LimitResults, Module1.SERT("嗐嗷嗿嗶", 1589466521), true);
                        return;
                    }

                    step = 11;
                    if (Session.Targets.Count < Session.TargetLimit)
                    {
                        step = 12;
                        // The next-page control is looked up under the last page link using the
                        // XPath code.
                        var nextButtons = await pageLinks.Last().XPathAsync(KodeNextPage);
                        if (nextButtons.Length > 0)
                        {
                            await nextButtons[0].EvaluateFunctionAsync(Module1.SERT("", 1398904933));
                            await Task.Delay(5000);
                            AddLog(Module1.SERT("", 1934486625), Module1.SERT("\uF78E\uF7A9\uF7A1\uF7A8", 2145253319), true);
                            Session.Page += 1;
                            // After the click and a 5 second pause, the page counter is advanced
                            // and the loop scrapes the new page.
                            continue;
                        }
                        AddLog(Sunny.UI.BaseConfig<CT>.Current.LimitResults, Module1.SERT("뎚뎽뎵뎼", 721990611), true);
                    }
                    // Reached when the limit is met or no next button exists, and ends collection.
                    break;
                }
            }
            catch (Exception exception)
            {
                // The exception is logged but not rethrown, so Start still checks IsProcessing and
                // may proceed to the detail stage.
                AddLog(string.Format(Module1.SERT("〉⌈⌙⌡⌄⌞⌙⍍⌖⍝⌐⍍⍗⍍⌖⍜⌐", 830219117), step, exception.Message), Module1.SERT("", 2064661156), true);
            }
        }
    }
}
