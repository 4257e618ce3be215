/*
 * Pairs a name with a URL for one scraped listing.
 */
namespace Obsalin.Models
{
    public class DataList
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
