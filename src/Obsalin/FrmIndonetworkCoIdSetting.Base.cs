namespace Obsalin
{
    using System.Windows.Forms;
    using Sunny.UI;

    public partial class FrmIndonetworkCoIdSetting : Sunny.UI.UIEditForm
    {
    }
}
