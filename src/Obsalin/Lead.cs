/*
 * One stored contact: ExtId is the key KaideeService matches on, and ListName and ServiceKey tag
 * the list that holds it.
 */
using Obsalin.EFDb;

namespace Obsalin
{
    public class Lead
    {
        public string ExtId { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string Url { get; set; }
        public string ListName { get; set; }
        public DataType.ServiceKey ServiceKey { get; set; }
    }
}
