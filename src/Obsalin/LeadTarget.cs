/*
 * A page queued for a run, tagged with the tool and keyword that found it. The constructor leaves
 * IsDone false; a resumed session skips targets already marked done.
 */
namespace Obsalin
{
    public class LeadTarget
    {
        public string ExtId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string ToolCode { get; set; }
        public string Keyword { get; set; }
        public bool IsDone { get; set; }

        public LeadTarget(string extId, string name, string url, string toolCode, string keyword)
        {
            ExtId = extId;
            Name = name;
            Url = url;
            ToolCode = toolCode;
            Keyword = keyword;
        }
    }
}
