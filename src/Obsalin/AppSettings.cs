using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Obsalin
{
	public class AppSettings
	{
		public string PhoneFormat { get; set; }

		public string FilterPhoneInitial { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public bool IsSaveOnlyHasPhone { get; set; }

		public int IntervalListMin { get; set; }

		public int IntervalListMax { get; set; }

		public int IntervalNextPageMin { get; set; }

		public int IntervalNextPageMax { get; set; }

		public int IntervalDetailMin { get; set; }

		public int IntervalDetailMax { get; set; }

		public string FilterUrls { get; set; }

		public string SplitValue { get; set; }

		public AppSettings()
		{
			this.PhoneFormat = global::Module1.SERT("", 2057734219 ^ 2057734221);
			this.FilterPhoneInitial = global::Module1.SERT("湭湠湣湠湢", 1520791131 ^ 1520791133);
			this.Username = "";
			this.Password = "";
			this.IsSaveOnlyHasPhone = false;
			this.IntervalListMin = 1;
			this.IntervalListMax = 5;
			this.IntervalNextPageMin = 1;
			this.IntervalNextPageMax = 5;
			this.IntervalDetailMin = 1;
			this.IntervalDetailMax = 5;
			this.FilterUrls = global::Module1.SERT("", 2010977984 ^ 2010977982);
			this.SplitValue = "\n";
		}
	}
}
