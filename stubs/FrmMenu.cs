// Stand-in for the host program's menu window (frmMenu), which loads this plug-in: it keeps and prints the count each account reports.
using System;
using System.Collections.Generic;
using Obsalin;

public class FrmMenu
{
    public readonly Dictionary<string, string> Counts = new Dictionary<string, string>();

    public void FunctionCalling(Account account, string count)
    {
        Counts[account.Code] = count;
        Console.WriteLine($"{account.Code}: {count}");
    }
}
