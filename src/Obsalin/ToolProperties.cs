/*
 * The tool's user-facing English texts, one property per label, prompt or button caption, reached
 * through the shared Current instance from BaseConfig.
 */
using Sunny.UI;

namespace Obsalin
{
    public class ToolProperties : BaseConfig<ToolProperties>
    {
        /// <summary>
        /// Each default is English and every property has a setter, so values can be replaced at
        /// run time; readers such as the menu's Options button take the value at the moment they
        /// are built.
        /// </summary>
        public string Start { get; set; } = "Start";
        public string Stop { get; set; } = "Stop";
        public string ReadyToStart { get; set; } = "Ready to start";
        public string SessionNotCompleted { get; set; } = "The last session of ⛘⛫⛰⛫⛴⛨⛫⛑⛯ was not completed. Continue it?";
        public string LimitResults { get; set; } = "Limit results";
        public string Successfully { get; set; } = "Successfully";
        public string AskClearCache { get; set; } = "Clear cache";
        public string clearAllPageDataBeforeNavigate { get; set; } = "Clear all page data (cookies) and load the page again?";
        public string Options { get; set; } = "Options";
        public string Filters { get; set; } = "Filters";
        public string Login { get; set; } = "Login";
        public string Username { get; set; } = "Username";
        public string Password { get; set; } = "Password";
        /// <summary>
        /// This is only the caption of the checkbox; the boolean setting of the same name lives on
        /// the session config.
        /// </summary>
        public string IsSaveOnlyHasPhone { get; set; } = "Save only leads that have a phone";
        public string Interval { get; set; } = "Interval";
        public string GetList { get; set; } = "Get list";
        public string NextPage { get; set; } = "Next page";
        public string GetDetail { get; set; } = "Get detail";
        public string Seconds { get; set; } = "seconds";
        /// <summary>
        /// The caption's rule matches Browser.InitFilterUrl, which turns each line into a
        /// whole-address, case-insensitive pattern where * stands for any text.
        /// </summary>
        public string FilterBlockedUrls { get; set; } = "Blocked addresses (one a line, * for any text)";
        public string ResetDefault { get; set; } = "Reset default";
        public string PhoneInitial { get; set; } = "phone initial";
    }
}
