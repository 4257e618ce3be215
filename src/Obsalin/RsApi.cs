/*
 * Generic wrapper carrying one result value, as passed to KaideeService callbacks.
 */
namespace Obsalin.Shared
{
    public class RsApi<T>
    {
        public T Result { get; set; }
    }
}
