/*
 * Handles browser-side events for the Kaidee form: clearing the cache, toggling image loading, and
 * messages pushed from the page. OnMsg and OnDataReceive may be called off the UI thread, so both
 * marshal their work through Invoke. OnDataReceive turns a JSON payload of page HTML and its
 * address into leads. It stamps each lead with the service key and the selected list, then hands
 * them to the service for saving. A callback reports per-item failures into the log.
 */
using AngleSharp;
using Newtonsoft.Json;
using Obsalin.EFDb;
using Obsalin.Shared;
using Obsalin.Shared.WebView2;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Runtime.Versioning;
using System.Windows.Forms;
using CT = Obsalin.ToolProperties;

namespace Obsalin
{
    public partial class FrmKaideeCom : FrmWithCallBack
    {
        private async void btnClearCache_Click(object sender, EventArgs e)
        {
            // Nothing is cleared unless the user confirms the dialog.
            var clearCache = this.ShowAskDialog(base.NewSetting.AskClearCache, base.NewSetting.clearAllPageDataBeforeNavigate,
            UIStyle.Orange);
            if (clearCache)
            {
                // ClearCache returns a URL to go back to. An empty result skips both the success
                // tip and the navigation.
                var newurl = await Browser.WebView.ClearCache();
                if (!string.IsNullOrEmpty(newurl))
                {
                    UIMessageTip.ShowOk(BaseConfig<CT>.Current.Successfully);
                    await Browser.NavigateAndWaitAsync(newurl, 30000);
                }
            }
        }

        private async void IsLoadImages_Change(object sender, EventArgs e)
        {
            // Before the browser is set up, the checkbox change has no effect. Afterwards the page
            // is reloaded so the new image setting applies to it.
            if (Browser != null)
            {
                Browser.Cfg.IsAllowImages = IsLoadImages.Checked;
                Browser.WebView.Reload();
            }
        }

        public async void OnMsg(object message)
        {
            try
            {
                // You need to invoke here to access controls like RichTextbox
                this.Invoke(new Action(async () =>
                {
                    // If Invoke itself throws, the catch below logs the error from the calling
                    // thread instead.
                    AddLog(message.ToString(), nameof(FrmKaideeCom));
                }));
            }
            catch (Exception ex)
            {
                AddLog(string.Concat(global::Module1.SERT("ḀḡḍḽḠḸḼḪḽḝḪḮḫḶṯṵṯ", 114302543), ex.Message), global::Module1.SERT("깞깩깩깴깩", 979807771), true);
            }
        }

        public async void OnDataReceive(object message)
        {
            // Step records how far processing got. Both catch blocks include it in their log text,
            // so a failure can be located. It is captured by the lambda and the callback.
            var Step = 0;
            try
            {
                this.Invoke(new Action(() =>
                {
                    // You need to invoke here to access controls like RichTextbox
                    Step = 1;
                    // The payload is read dynamically and must carry Html and Href members.
                    dynamic data = JsonConvert.DeserializeObject(message.ToString());
                    List<Lead> items = GetService().convertHtmlToLead(data.Html, data.Href);
                    Step = 2;
                    // A null result from convertHtmlToLead skips saving entirely, and no callback
                    // is set up.
                    if (items != null)
                    {
                        // Runs when the save finishes. response.Result holds only the items that
                        // failed. For example, two failures log a summary line with count 2, then
                        // one line per item as "ID*URL:reason".
                        void onsended(RsApi<List<LeadSavErr>> response)
                        {
                            Step = 3;
                            try
                            {
                                GetService().sendLogToDb(response.Result, data.Href);
                                if (response.Result.Count > 0)
                                {
                                    Step = 4;
                                    AddLog(string.Concat(new object[]
                                    {
                                        "ส่งข้อมูลไม่สำเร็จ",
                                        response.Result.Count,

                                        " รายการ"
                                    }), "");
                                    foreach (var item in response.Result)
                                    {
                                        Step = 5;
                                        AddLog(item.ID + "*" + item.URL + ":" + item.LogReason, "");
                                    }
                                    Step = 6;
                                }
                                
                                // The failure count is recorded even when it is zero, replacing
                                // any previous value.
                                GetService().SendLeadResultCount = response.Result.Count;
                                Step = 7;
                            }
                            catch (Exception ex)
                            {                                
                                AddLog(ex.Message + " Step: " + Step, "AddLeadAll_SendComplete");
                            }
                        }
                        
                        // Each lead is replaced in place by ConvertLead's result. That result sets
                        // the KaideeCom key and takes the list name currently shown in SaveToList.
                        for (var i = 0; i < items.Count; i++)
                        {
                            items[i] = ConvertLead(items[i], EFDb.DataType.ServiceKey.KaideeCom);
                        }
                        Step = 8;
                        GetService().AddLeadToDBAsync(items, onsended);
                        Step = 9;
                    }
                }));
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the invoked delegate reach this catch, so the logged
                // step is the last one reached before the failure.
                AddLog(string.Format("{0}: {1}", Step, ex.Message), "OnDataReceive", true);
            }
        }
    }
}
