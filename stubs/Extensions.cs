// Stand-in for Z.ExtensionMethods (global class Extensions), which is not served here:
// the string extensions this program calls. RSA keeps its key pair in the key container named by the key.
using System;
using System.Security.Cryptography;
using System.Text;

public static class Extensions
{
    public static string Left(this string text, int length) => text.Substring(0, Math.Min(length, text.Length));

    public static string Right(this string text, int length) => text.Substring(Math.Max(0, text.Length - length));

    public static string GetBetween(this string text, string before, string after)
    {
        int start = text.IndexOf(before, StringComparison.Ordinal);
        if (start < 0) return "";
        start += before.Length;
        int end = text.IndexOf(after, start, StringComparison.Ordinal);
        return end < 0 ? "" : text.Substring(start, end - start);
    }

    public static string[] Split(this string text, string separator, StringSplitOptions options) => text.Split(new[] { separator }, options);

    public static string ReplaceLast(this string text, string find, string replace)
    {
        int index = text.LastIndexOf(find, StringComparison.Ordinal);
        return index < 0 ? text : text.Remove(index, find.Length).Insert(index, replace);
    }

    public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

    /// <summary>
    /// This stub returns the ciphertext as Base64 and prefixes the class name to the key container.
    /// Z.ExtensionMethods instead returns dash-separated hex bytes and names the container by the
    /// key alone, so values from one do not decrypt with the other.
    /// </summary>
    public static string EncryptRSA(this string text, string key)
    {
        using (var rsa = Rsa(key)) return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), true));
    }

    public static string DecryptRSA(this string text, string key)
    {
        using (var rsa = Rsa(key)) return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(text), true));
    }

    private static RSACryptoServiceProvider Rsa(string key) => new RSACryptoServiceProvider(new CspParameters { KeyContainerName = nameof(Extensions) + key }) { PersistKeyInCsp = true };
}
