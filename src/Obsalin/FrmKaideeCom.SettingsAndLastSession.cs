/*
 * Handles the settings dialog and the choice to resume an interrupted run. The settings handler
 * edits the session's configuration through a modal form and saves it. If the URL filters changed,
 * it rebuilds the browser. BtnContinue_Click enables the controls and, for a session left mid-run,
 * asks whether to keep it. It then either rebinds the grids to the saved logs and results or
 * resets the session to an empty state.
 */
using Mapster;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obsalin.Kaidee.API;
using Obsalin.Shared;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using CT = Obsalin.ToolProperties;


namespace Obsalin;

[ComVisible(true)]
[ClassInterface(ClassInterfaceType.AutoDual)]
public partial class FrmKaideeCom : FrmWithCallBack
{

    private async void ObsalinSuperMenu1_BeforeBtnSettingClick(object sender, EventArgs e)
    {
        // The filter text is remembered before the dialog so a change can be detected afterwards.
        string filterUrls = this.Session.Cfg.FilterUrls;
        FrmIndonetworkCoIdSetting settingForm = new FrmIndonetworkCoIdSetting(this.Session);
        settingForm.Render();
        settingForm.ShowDialog();


        if (settingForm.IsOK)
        {
            this.SaveSession(true);
            var filterUrls2 = this.Session.Cfg.FilterUrls;

            // The browser is rebuilt only when FilterUrls changed. SetupBrowser runs
            // FilterResource again on the new instance.
            if (filterUrls2 != filterUrls)
            {
                this.Driver?.DisposeAsync();
                this.Browser?.DisposeBrowser();

                this.SetupBrowser();
                await this.Browser.InitBrowser();
            }


        }

        // Disposed on both the OK and cancel paths.
        settingForm.Dispose();
    }


    public async void BtnContinue_Click()
    {

        this.BtnProses.Enabled = true;
        this.BtnActions.Enabled = true;

        this.AddLog(Sunny.UI.BaseConfig<CT>.Current.ReadyToStart, "", true);
        // The flag is cleared before asking, so the resume prompt appears at most once per form
        // instance.
        if (this.IsLastSessionNotCompleted)
        {
            this.IsLastSessionNotCompleted = false;

            // The tool name replaces a placeholder token in the prompt text.
            var askLastSession = this.ShowAskDialog("", Sunny.UI.BaseConfig<CT>.Current.SessionNotCompleted.Replace("⛘⛫⛰⛫⛴⛨⛫⛑⛯",this.ToolName  ), Sunny.UI.UIStyle.Orange, true);
            if (askLastSession)
            {
             

                // Resuming keeps the saved paging and IsProcessing state. The Continue button is
                // shown, and the grids are pointed at the saved lists.
                this.BtnContinue.Visible = true;
                this.Log.Datas = this.Session.Logs;
                this.Log.AdaPerubahan = true;
                this.Result.Datas = this.Session.Results;
                this.Result.AdaPerubahan = true;

                ((dynamic)this.FrmMenu).FunctionCalling(this.Account, this.Result.Datas.Count.ToString());

                this.timerSaveSetting.Enabled = true;
                await this.Browser.InitDriver("");
                return;
            }
            else
            {
                // Declining clears the saved state and gives the session new empty lists. The
                // grids are rebound so they stop showing the old entries.
                this.BtnContinue.Visible = false;
                this.Session.Page = 1;
                this.Session.ScrollKe = 1;
                this.Session.IsProcessing = false;
                this.Session.IsStopScroll = false;

                this.Session.Targets = new List<LeadTarget>();
                this.Session.Logs = new List<Log>();
                this.Session.Results = new List<Lead>();

                this.Log.Datas = this.Session.Logs;
                this.Log.AdaPerubahan = true;
                this.Result.Datas = this.Session.Results;
                this.Result.AdaPerubahan = true;

                this.Session.LastUpdate = DateTime.UtcNow;
                this.timerSaveSetting.Enabled = true;
                await this.Browser.InitDriver("");
            }

        }

    }

}
