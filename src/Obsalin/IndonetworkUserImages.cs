/*
 * JSON shape for a user image, carrying only its url.
 */
namespace Obsalin
{
    public class IndonetworkUserImages
    {
        public string url { get; set; }
    }
}
