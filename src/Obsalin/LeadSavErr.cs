/*
 * One rejected lead: its id, page URL and the reason that gets logged.
 */
namespace Obsalin.Shared
{
    public class LeadSavErr
    {
        public string ID { get; set; }
        public string URL { get; set; }
        public string LogReason { get; set; }
    }
}
