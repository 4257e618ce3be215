/*
 * Rebuilds a string by XOR-ing each of its characters with an integer key, and returns null when
 * called from another assembly.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

internal class Module1
{
	public static string SERT(string e, int n)
	{
		if (Assembly.GetExecutingAssembly().FullName != Assembly.GetCallingAssembly().FullName)
		{
			return null;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int num = e.Length - 1;
		for (int i = 0; i <= num; i++)
		{
			char value = e[i];
			// The cast keeps only the low 16 bits, so keys that differ only above bit 15 give the
			// same text.
			stringBuilder.Append((char)(value ^ n));
		}
		return stringBuilder.ToString();
	}
}
