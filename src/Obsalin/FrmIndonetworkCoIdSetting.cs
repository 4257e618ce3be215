/*
 * A settings dialog that copies an AppSettings object into its controls, lets the user edit them,
 * and writes them back into Session.Cfg. Load fills the controls through SetCfg and only then sets
 * SdhInit, so the phone handlers skip rebuilding the prefix preview while controls are being
 * filled. PhoneFormat and IsSaveOnlyHasPhone are written into Session.Cfg as soon as their
 * controls change. FilterPhoneInitial is written whenever the preview is rebuilt. Every field,
 * including those three, is written again when OK is clicked.
 */
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CT = Obsalin.ToolProperties;

namespace Obsalin
{
    public partial class FrmIndonetworkCoIdSetting : UIEditForm
    {
        /// <summary>
        /// Both the source of the values shown and the target of every edit; assignments go
        /// straight into its Cfg.
        /// </summary>
        private AppSession Session;
        /// <summary>
        /// Stays false until Load has run SetCfg, because SetCfg's own assignments raise the change
        /// handlers below.
        /// </summary>
        private bool SdhInit = false;
        private System.ComponentModel.IContainer components = null;
        private UITabControl Tab1;
        private TabPage TabOptions;
        private TabPage TabFilters;
        private UITextBox FilterUrls;
        private UILabel LblFilterUrls;
        private UILabel LblSecond1;
        private UITextBox IntervalListMin;
        private UILabel LblIntervalList;
        private UILabel uiLabel11;
        private UITextBox IntervalListMax;
        private UILabel uiLabel7;
        private UITextBox IntervalNextPageMax;
        private UILabel LblSecond2;
        private UITextBox IntervalNextPageMin;
        private UILabel LblIntervalNextPage;
        private UILabel uiLabel1;
        private UITextBox IntervalDetailMax;
        private UILabel LblSecond3;
        private UITextBox IntervalDetailMin;
        private UILabel LblIntervalDetail;
        private UISymbolButton BtnReset;
        private UITextBox Password;
        private UILabel LblPassword;
        private UITextBox Username;
        private UILabel LblUsername;
        private UILabel LblLogin;
        private UILabel LblInterval;
        private UILabel LblOptions;
        private UICheckBox IsSaveOnlyHasPhone;
        private UILabel FilterPhoneInitialInfo;
        private UITextBox FilterPhoneInitial;
        private UILabel LblPhoneFormat;
        private UILabel LblFilterPhoneInitial;
        private UIComboBox PhoneFormat;

        public FrmIndonetworkCoIdSetting(AppSession session)
        {
            InitializeComponent();
            Session = session;

            // Gives the tab pages the form's background colour.
            TabOptions.BackColor = this.BackColor;
            TabFilters.BackColor = this.BackColor;

            // The form adds itself to App.TranslateForms, then applies the current texts once.
            App.TranslateForms.Add(this);
            TranslateForm();
        }

        private void PhoneFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This runs even while SetCfg is filling the form, so Session.Cfg gets the selected
            // text before SdhInit is set.
            Session.Cfg.PhoneFormat = PhoneFormat.Text;
            if(SdhInit) SetFilterPhoneInitial();
        }

        private void FrmIndonetworkCoIdSetting_Load(object sender, EventArgs e)
        {
            // Fill, then set the flag, then build the preview once, since the handlers skipped it
            // during the fill.
            SetCfg(Session.Cfg);
            SdhInit = true;
            SetFilterPhoneInitial();
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            // Shows the values of a fresh AppSettings but does not replace Session.Cfg. Because
            // SdhInit is already true, controls whose values change still push PhoneFormat,
            // IsSaveOnlyHasPhone and FilterPhoneInitial into Session.Cfg at once. The other fields
            // are written only when OK is clicked.
            SetCfg(new AppSettings());
        }

        private void IsSaveOnlyHasPhone_CheckedChanged(object sender, EventArgs e)
        {
            Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // step records how far saving got. If Convert.ToInt32 throws on non-numeric text, the
            // log shows 3. Fields assigned before the failing one keep their new values, and
            // LastUpdate is left unchanged.
            var step = 0;
            try
            {
                Session.Cfg.PhoneFormat = PhoneFormat.Text;
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;

                step = 2;
                // Each interval box is compared with a fixed literal, and on a match it becomes
                // "0" before conversion.
                if (IntervalListMin.Text == "ჟ") IntervalListMin.Text = "0";
                if (IntervalListMax.Text == "ៜ") IntervalListMax.Text = "0";
                if (IntervalNextPageMin.Text == "﬍") IntervalNextPageMin.Text = "0";
                if (IntervalNextPageMax.Text == "핖") IntervalNextPageMax.Text = "0";
                if (IntervalDetailMin.Text == "鎋") IntervalDetailMin.Text = "0";
                if (IntervalDetailMax.Text == "吳") IntervalDetailMax.Text = "0";

                // When Right(1) of the URL filter text equals the literal, Left keeps Length - 1
                // characters, dropping that last one.
                if (FilterUrls.Text.Right(1) == "ʖ") FilterUrls.Text = FilterUrls.Text.Left(FilterUrls.Text.Length - 1);

                step = 3;
                Session.Cfg.Username = Username.Text;
                // Stored in the form returned by EncryptRSA; SetCfg reverses it with DecryptRSA
                // using the same argument.
                Session.Cfg.Password = Password.Text.EncryptRSA("");
                Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
                Session.Cfg.IntervalListMin = Convert.ToInt32(IntervalListMin.Text);
                Session.Cfg.IntervalListMax = Convert.ToInt32(IntervalListMax.Text);
                Session.Cfg.IntervalNextPageMin = Convert.ToInt32(IntervalNextPageMin.Text);
                Session.Cfg.IntervalNextPageMax = Convert.ToInt32(IntervalNextPageMax.Text);
                Session.Cfg.IntervalDetailMin = Convert.ToInt32(IntervalDetailMin.Text);
                Session.Cfg.IntervalDetailMax = Convert.ToInt32(IntervalDetailMax.Text);
                Session.Cfg.FilterUrls = FilterUrls.Text;

                // Reached only when every assignment above succeeded.
                Session.LastUpdate = DateTime.Now;
            }
            catch(Exception ex)
            {
                App.Debug($"⛨ {step} / ☁ {ex.Message}", "🌐 KaideeCom");
            }
        }

        private void FilterPhoneInitial_TextChanged(object sender, EventArgs e)
        {
            if (SdhInit) SetFilterPhoneInitial();
        }

        public void SetCfg(AppSettings cfg)
        {
            // The password box is cleared first so that an empty cfg.Password leaves it blank
            // instead of keeping an earlier value.
            Username.Text = cfg.Username;
            Password.Text = "";
            FilterPhoneInitial.Text = cfg.FilterPhoneInitial;
            PhoneFormat.SelectedIndex = PhoneFormat.FindStringExact(cfg.PhoneFormat);

            if (string.IsNullOrEmpty(cfg.Password) == false) Password.Text = cfg.Password.DecryptRSA("");
            IsSaveOnlyHasPhone.Checked = cfg.IsSaveOnlyHasPhone;
            // Integers are shown through string interpolation; btnOK_Click parses them back with
            // Convert.ToInt32.
            IntervalListMin.Text = $"{cfg.IntervalListMin}";
            IntervalListMax.Text = $"{cfg.IntervalListMax}";
            IntervalNextPageMin.Text = $"{cfg.IntervalNextPageMin}";
            IntervalNextPageMax.Text = $"{cfg.IntervalNextPageMax}";
            IntervalDetailMin.Text = $"{cfg.IntervalDetailMin}";
            IntervalDetailMax.Text = $"{cfg.IntervalDetailMax}";
            FilterUrls.Text = cfg.FilterUrls;
        }

        public void TranslateForm()
        {
            // Only the controls listed here get translated text; other labels keep their designer
            // text.
            var t = CT.Current;

            Text = t.Options;
            TabOptions.Text = t.Options;
            TabFilters.Text = t.Filters;
            LblLogin.Text = t.Login;
            LblUsername.Text = t.Username;
            LblPassword.Text = t.Password;
            LblOptions.Text = t.Options;
            IsSaveOnlyHasPhone.Text = t.IsSaveOnlyHasPhone;
            LblInterval.Text = t.Interval;
            LblIntervalList.Text = t.GetList;
            LblIntervalNextPage.Text = t.NextPage;
            LblIntervalDetail.Text = t.GetDetail;
            LblSecond1.Text = t.Seconds;
            LblSecond2.Text = t.Seconds;
            LblSecond3.Text = t.Seconds;
            LblFilterUrls.Text = t.FilterBlockedUrls;
            BtnReset.Text = t.ResetDefault;
        }

        public void SetFilterPhoneInitial()
        {
            // Stays empty when the format or the initials are empty, or when an exception occurs.
            // In that case the label shows only the suffix part.
            string ret = "";

            try
            {
                // A fixed literal is removed from the initials before they are saved to the
                // config.
                FilterPhoneInitial.Text = FilterPhoneInitial.Text.Replace("태", "");
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;

                if (string.IsNullOrEmpty(PhoneFormat.Text) == false)
                    if (string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                    {
                        // The prefix is the part of the selected format between two marker
                        // literals, as returned by GetBetween.
                        var prefix = PhoneFormat.Text.GetBetween("\uE45C", "䔽");

                        if (string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                        {
                            // Example: with prefix "X" and initials that split into "1" and "2",
                            // prefixedInitials is "X1","X2", and ret joins them with the join
                            // literal.
                            var initials = FilterPhoneInitial.Text.Split("❁", StringSplitOptions.None);
                            List<string> prefixedInitials = new List<string>();
                            foreach (var item in initials) prefixedInitials.Add(prefix + item);
                            ret = string.Join("ꕤꕨ", prefixedInitials);
                        }
                    }
            }
            catch (Exception ex)
            {
                App.Debug("😊 " + ex.Message, "袑袦袦袻袦");
            }

            // Always updated, even after an exception, so the label never keeps a stale preview.
            FilterPhoneInitialInfo.Text = ret + " / 😸 " + CT.Current.PhoneInitial;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when disposing explicitly, then the base form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
