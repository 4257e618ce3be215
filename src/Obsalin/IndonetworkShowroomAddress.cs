/*
 * JSON shape for a showroom address; KaideeService copies its address into Lead.Address.
 */
namespace Obsalin
{
    public class IndonetworkShowroomAddress
    {
        public string address { get; set; }
    }
}
