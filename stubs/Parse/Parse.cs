// Stand-in for the Parse client and its server (a cloud data service, not its code; the server
// can't be had): a small working replacement over the data folder. A saved object is appended as
// one JSON line to parse/<ClassName>.jsonl; the config is read from parse/config.json, a JSON
// object of parameters, e.g. {"Greeting": "Hi", "BackgroundColors": [4279312947]}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse {

    public class ParseObject {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly object sync = new object();
        readonly string className;
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public ParseObject(string className) { this.className = className; }

        public object this[string key] { get { return fields[key]; } set { fields[key] = value; } }

        // Saving never fails here; the returned task is already complete.
        public Task SaveAsync() {
            var record = new Dictionary<string, object> {
                ["className"] = className,
                ["createdAt"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture),
            };
            foreach (var f in fields) record[f.Key] = f.Value;
            string dir = Path.Combine(Application.persistentDataPath, "parse");
            lock (sync) {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, className + ".jsonl"), JsonSerializer.Serialize(record, json) + "\n");
            }
            return Task.CompletedTask;
        }
    }

    public class ParseConfig {
        static ParseConfig current;
        readonly Dictionary<string, object> values;

        ParseConfig(Dictionary<string, object> values) { this.values = values; }

        // A new run (a new data folder) reads its config afresh.
        internal static void reset() { current = null; }

        // The last config fetched; before any fetch, read from the same file, or empty if it can't be.
        public static ParseConfig CurrentConfig {
            get {
                if (current == null) {
                    try { current = load(); }
                    catch (Exception) { current = new ParseConfig(new Dictionary<string, object>()); }
                }
                return current;
            }
        }

        // A missing or broken file is a failed fetch: the task is faulted and CurrentConfig kept.
        public static Task<ParseConfig> GetAsync() {
            try { current = load(); return Task.FromResult(current); }
            catch (Exception e) { return Task.FromException<ParseConfig>(e); }
        }

        // Whole numbers are long, arrays List<object>; an int or other number type is converted
        // from a long when it fits.
        public bool TryGetValue<T>(string key, out T result) {
            result = default(T);
            if (!values.TryGetValue(key, out object value)) return false;
            if (value is T direct) { result = direct; return true; }
            TypeCode code = Type.GetTypeCode(typeof(T));
            if (!(value is long) || code < TypeCode.SByte || code > TypeCode.Decimal) return false;
            try { result = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); return true; }
            catch (Exception e) when (e is OverflowException || e is InvalidCastException) { return false; }
        }

        static ParseConfig load() {
            string path = Path.Combine(Application.persistentDataPath, "parse", "config.json");
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new InvalidDataException(path + " does not hold a JSON object");
                var values = new Dictionary<string, object>();
                foreach (JsonProperty p in doc.RootElement.EnumerateObject()) values[p.Name] = convert(p.Value);
                return new ParseConfig(values);
            }
        }

        // Only strings, whole numbers and arrays are asked for; any other value is read as null.
        static object convert(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)null;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(convert(item));
                    return list;
                default: return null;
            }
        }
    }
}
