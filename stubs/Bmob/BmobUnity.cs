// Stand-in for the Bmob cloud table store SDK (cn.bmob.api): a working local store. Rows live in
// memory and in bmob.json under Application.persistentDataPath; every call answers through its
// callback before it returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.io;
using cn.bmob.response;
using Row = System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement>;

namespace cn.bmob.api
{
    public class BmobUnity : MonoBehaviour
    {
        // Table name -> rows; read from the file on this instance's first call.
        Dictionary<string, List<Row>> tables;
        string path;

        public void Find<T>(string tableName, BmobQuery query, BmobCallback<QueryCallbackData<T>> callback) where T : BmobTable, new()
        {
            IEnumerable<Row> rows = Rows(tableName).Where(r => query.where.All(w => r.TryGetValue(w.Key, out JsonElement v) && Same(v, w.Value)));
            QueryCallbackData<T> resp = new QueryCallbackData<T>();
            if (query.count) resp.count = rows.Count();
            if (query.order != null) rows = rows.OrderByDescending(r => Number(r, query.order));
            if (query.limit >= 0) rows = rows.Take(query.limit);
            resp.results = rows.Select(Read<T>).ToList();
            callback(resp, null);
        }

        public void Get<T>(string tableName, string objectId, BmobCallback<T> callback) where T : BmobTable, new()
        {
            Row row = ById(tableName, objectId);
            if (row == null) callback(null, new BmobException("object not found for " + objectId));
            else callback(Read<T>(row), null);
        }

        public void Create(string tableName, BmobTable data, BmobCallback<CreateCallbackData> callback)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            string id = new string(Enumerable.Range(0, 10).Select(i => chars[System.Random.Shared.Next(chars.Length)]).ToArray());
            string now = Now();
            Row row = new Row { { "objectId", BmobOutput.ToJson(id) }, { "createdAt", BmobOutput.ToJson(now) }, { "updatedAt", BmobOutput.ToJson(now) } };
            BmobOutput output = new BmobOutput();
            data.write(output, true);
            foreach (KeyValuePair<string, JsonElement> f in output.fields) row[f.Key] = f.Value;
            Rows(tableName).Add(row);
            Save();
            callback(new CreateCallbackData { objectId = id, createdAt = now }, null);
        }

        public void Update(string tableName, string objectId, BmobTable data, BmobCallback<UpdateCallbackData> callback)
        {
            Row row = ById(tableName, objectId);
            if (row == null)
            {
                callback(null, new BmobException("object not found for " + objectId));
                return;
            }
            BmobOutput output = new BmobOutput();
            data.write(output, false);
            foreach (KeyValuePair<string, JsonElement> f in output.fields) row[f.Key] = f.Value;
            string now = Now();
            row["updatedAt"] = BmobOutput.ToJson(now);
            Save();
            callback(new UpdateCallbackData { updatedAt = now }, null);
        }

        // Only the two count statements DataManager sends are understood.
        public void Sql<T>(string sql, List<object> parameters, BmobCallback<QueryCallbackData<T>> callback)
        {
            Match all = Regex.Match(sql, @"^\s*select\s+count\(\s*[\w*]+\s*\)\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            Match above = Regex.Match(sql, @"^\s*select\s+count\(\s*[\w*]+\s*\)\s+from\s+(\w+)(\s+order\s+by\s+\S+)?\s+where\s+(\w+)\s*>\s*(-?\d+(\.\d+)?)\s*$", RegexOptions.IgnoreCase);
            int n;
            if (all.Success) n = Rows(all.Groups[1].Value).Count;
            else if (above.Success) n = Rows(above.Groups[1].Value).Count(r => Number(r, above.Groups[3].Value) > double.Parse(above.Groups[4].Value, System.Globalization.CultureInfo.InvariantCulture));
            else
            {
                callback(null, new BmobException("unsupported statement: " + sql));
                return;
            }
            // results is always an empty list here, with only count carrying an answer, whereas
            // Bmob's BQL service returns the matching rows for a select that is not a count.
            callback(new QueryCallbackData<T> { results = new List<T>(), count = n }, null);
        }

        List<Row> Rows(string tableName)
        {
            if (tables == null)
            {
                path = Path.Combine(Application.persistentDataPath, "bmob.json");
                tables = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, List<Row>>>(File.ReadAllText(path)) : new Dictionary<string, List<Row>>();
            }
            List<Row> rows;
            if (!tables.TryGetValue(tableName, out rows)) tables[tableName] = rows = new List<Row>();
            return rows;
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(tables, new JsonSerializerOptions { WriteIndented = true }));
        }

        Row ById(string tableName, string objectId)
        {
            return Rows(tableName).FirstOrDefault(r => r.TryGetValue("objectId", out JsonElement v) && v.ValueKind == JsonValueKind.String && v.GetString() == objectId);
        }

        // Compared by value, so escaping and number spelling in the file do not matter.
        static bool Same(JsonElement a, JsonElement b)
        {
            if (a.ValueKind != b.ValueKind) return false;
            if (a.ValueKind == JsonValueKind.String) return a.GetString() == b.GetString();
            if (a.ValueKind == JsonValueKind.Number) return a.GetDouble() == b.GetDouble();
            return a.GetRawText() == b.GetRawText();
        }

        // A missing or non-numeric column sorts last.
        static double Number(Row row, string column)
        {
            JsonElement v;
            return row.TryGetValue(column, out v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : double.NegativeInfinity;
        }

        static T Read<T>(Row row) where T : BmobTable, new()
        {
            T model = new T();
            model.readFields(new BmobInput(row));
            return model;
        }

        static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
    }
}
