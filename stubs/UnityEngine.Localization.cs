// Stand-in for the engine's Localization package (LocalizedStringTable, TableReference, StringTable):
// a table is a plain JSON object of entries, read from Localization/<table name>.json beside the
// program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Localization.Tables
{
    public struct TableReference
    {
        internal string name;
        public static implicit operator TableReference(string name) => new TableReference { name = name };
    }

    public class StringTableEntry
    {
        private readonly string value;
        internal StringTableEntry(string value) { this.value = value; }
        public string GetLocalizedString() => value;
    }

    public class StringTable
    {
        private readonly Dictionary<string, string> entries;

        internal StringTable(string name)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Localization", name + ".json");
            entries = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
        }

        public StringTableEntry GetEntry(string key) =>
            entries.TryGetValue(key, out string value) ? new StringTableEntry(value) : null;
    }
}

namespace UnityEngine.Localization
{
    public class LocalizedStringTable
    {
        public Tables.TableReference TableReference { get; set; }
        /// <summary>
        /// Reads the JSON file synchronously on every call, and a missing file throws; Unity's
        /// GetTable loads through the Localization system instead.
        /// </summary>
        public Tables.StringTable GetTable() => new Tables.StringTable(TableReference.name);
    }
}
