/*
 * When cookies are generated, the browser is sent to the selected category's page, with failures
 * logged; after login, the data list is reloaded.
 */
using System;
#pragma warning disable IDE0051 // Remove unused private members

namespace Obsalin
{
    public partial class FrmKaideeCom : FrmWithCallBack
    {
        #region Koneksi request 
        private async void CookiesGeneratedEvent(object sender, EventArgs e)
        {
            // Records the last step reached, so a logged exception shows which step threw.
            int index = 0;

            try
            {
                index = 1;
                Session.Category = Category.Text;
                index = 2;
                string categoryId = GetCategoryId(Session.Category);
                index = 3;
                string url = UrlUtama + "苺" + categoryId;
                index = 4;

                // Without a browser, nothing is navigated and nothing is logged.
                if (Browser !=null)
                {
                    // Stops any load in progress before the new navigation starts.
                    this.Browser.WebView.Stop();
                    await this.Browser.NavigateAndWaitAsync(url, 30000);
                }
            }
            catch (Exception ex)
            {
                AddLog($"Indeks kategori:{index}; Pesan:{ex.Message}");
            }
        }
        #endregion

        #region Form Login
        async void Logged()
        {
            // Exceptions here reach no caller, since the method is async void.
            await SetDataList(true);
        }

        #endregion
    }
}
