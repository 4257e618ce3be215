public static class Module1
{
    public static string SERT(string text, int key)
    {
        char[] array = text.ToCharArray();
        for (int i = 0; i < array.Length; i++)
            array[i] = (char)(array[i] ^ key);
            
        return new string(array);
    }
}
