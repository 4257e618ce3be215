/*
 * Stores named code strings in codes.json beside the executable, keyed by tool id and name. The
 * list is read from disk once on first use and kept in memory. IsiListKode adds an entry only when
 * that tool has no entry of that name yet, then rewrites the whole file. ProsesCode looks an entry
 * up and returns an empty string when none matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Obsalin
{
    public static class App
    {
        public static readonly List<Form> TranslateForms = new List<Form>();
        private static readonly string CodeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "codes.json");
        private static List<Kode> codes;

        private class Kode
        {
            public int ToolId { get; set; }
            public int Type { get; set; }
            public string Name { get; set; }
            public string Code { get; set; }
        }

        /// <summary>
        /// The file is read only on first access. Later calls reuse the cached list, so edits made
        /// to the file while the program runs are not seen.
        /// </summary>
        private static List<Kode> Codes => codes ??= File.Exists(CodeFile) ? JsonConvert.DeserializeObject<List<Kode>>(File.ReadAllText(CodeFile)) : new List<Kode>();

        public static void Debug(string message, string title) => Console.Error.WriteLine($"{title}: {message}");

        public static void IsiListKode(int toolId, int type, string name, string code)
        {
            // The duplicate check matches on ToolId and Name only. A second call with the same
            // name but a different Type or Code is ignored.
            if (Codes.Any(x => x.ToolId == toolId && x.Name == name)) return;
            Codes.Add(new Kode { ToolId = toolId, Type = type, Name = name, Code = code });
            File.WriteAllText(CodeFile, JsonConvert.SerializeObject(Codes, Formatting.Indented));
        }

        /// <summary>
        /// Callers treat an empty result as "not configured" and fall back to their own default.
        /// </summary>
        public static string ProsesCode(int toolId, string name) => Codes.FirstOrDefault(x => x.ToolId == toolId && x.Name == name)?.Code ?? "";
    }
}
