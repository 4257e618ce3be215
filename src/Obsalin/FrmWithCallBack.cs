/*
 * Base form that gives subclasses the shared ToolProperties.Current texts as NewSetting.
 */
using Sunny.UI;

namespace Obsalin
{
    public class FrmWithCallBack : UIForm
    {
        protected ToolProperties NewSetting => ToolProperties.Current;
    }
}
