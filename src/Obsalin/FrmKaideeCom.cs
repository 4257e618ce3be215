/*
 * Switches the form between idle and processing states for a run driven by the shared Session.
 * Before resumes a GetDetail pass by locking the input controls, turning BtnProses into a stop
 * button, enabling both save timers and calling GetDetail, while ResetProses reverses those
 * changes, stamps and saves the session. Done hides the waiting indicator, FilterResource hands
 * the configured URL patterns to the browser, and AddProgres moves the progress bar one step.
 */
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Sunny.UI;
using System.Timers;
using AngleSharp;
using static Obsalin.Program;
using Obsalin;
using CT = Obsalin.ToolProperties;

namespace Obsalin
{
    public partial class FrmKaideeCom : FrmWithCallBack
    {
        private void Before()
        {
            BtnContinue.Visible = false;

            // Only a session whose last step was GetDetail is resumed; for any other value the
            // form stays idle apart from hiding BtnContinue.
            if (Session.LastProcess == "GetDetail")
            {
                Category.Enabled = false;
                LimitResults.Enabled = false;
                SaveToList.Enabled = false;
                BtnOtherOptions.Enabled = false;
                BtnActions.Enabled = false;
                Progres.Visible = true;
                BtnExportToExcel.Visible = false;
                Session.IsProcessing = true;
                Session.IsStopScroll = true;
                BtnProses.Text = BaseConfig<CT>.Current.Stop;
                BtnProses.Enabled = true;
                timerSaveSetting.Enabled = true;
                timerSaveToDb.Enabled = true;

                GetDetail();
            }
        }

        private void Done()
        {
            TimerWaiting.Stop();
            Waiting.Visible = false;
        }

        private void FilterResource()
        {
            if (string.IsNullOrEmpty(Session.Cfg.FilterUrls) == false)
            {
                // StringSplitOptions.None keeps empty entries, so a doubled or trailing separator
                // yields an empty pattern in the array passed to the browser.
                string[] fu = Session.Cfg.FilterUrls.Split(new string[] { Session.Cfg.SplitValue }, StringSplitOptions.None);
                Browser.InitFilterUrl(fu, CoreWebView2WebResourceContext.All);
            }
        }

        private void ResetProses()
        {
            Session.IsStopScroll = true;
            Session.IsProcessing = false;
            Category.Enabled = true;
            LimitResults.Enabled = true;
            SaveToList.Enabled = true;
            BtnAddList.Enabled = true;
            BtnRefreshList.Enabled = true;
            BtnOtherOptions.Enabled = true;
            BtnActions.Enabled = true;
            BtnProses.Text = BaseConfig<CT>.Current.Start;
            BtnProses.Enabled = true;
            Progres.Visible = false;
            // Export is offered only when the run left at least one entry in Result.Datas.
            BtnExportToExcel.Visible = Result.Datas.Count > 0;
            timerSaveSetting.Enabled = false;
            timerSaveToDb.Enabled = false;

            // The stop time is set before SaveSession so that the saved session includes it.
            Session.LastUpdate = DateTime.Now;
            SaveSession(false);
        }

        private void AddProgres()
        {
            Progres.Value += 1;
        }
    }
}
