/*
 * Lists the service keys that are stamped onto leads.
 */
namespace Obsalin.EFDb
{
    public class DataType
    {
        public enum ServiceKey { KaideeCom }
    }
}
