using System.Runtime.CompilerServices;

namespace Obsalin
{
	public class IndonetworkUser
	{
		public IndonetworkUserData data { get; set; }
	}
}
