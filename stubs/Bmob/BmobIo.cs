// Stand-in for the Bmob SDK's data types (cn.bmob.io): queries, table models and the field
// readers/writers the models use.
using System.Collections.Generic;
using System.Text.Json;

namespace cn.bmob.io
{
    public class BmobQuery
    {
        internal readonly Dictionary<string, JsonElement> where = new Dictionary<string, JsonElement>();
        internal string order;
        internal int limit = -1;
        internal bool count;

        public BmobQuery WhereEqualTo(string column, object value) { where[column] = BmobOutput.ToJson(value); return this; }
        // Numeric, descending, stable.
        public BmobQuery OrderByDescending(string column) { order = column; return this; }
        public BmobQuery Limit(int n) { limit = n; return this; }
        // Asks for the number of matching rows (before Limit) in the response's count.
        public BmobQuery Count() { count = true; return this; }
    }

    public class BmobTable
    {
        // Set by the store; read back through readFields.
        public string objectId { get; set; }
        public string createdAt { get; set; }
        public string updatedAt { get; set; }

        public virtual string table { get { return GetType().Name; } }

        public virtual void readFields(BmobInput input)
        {
            objectId = input.getString("objectId");
            createdAt = input.getString("createdAt");
            updatedAt = input.getString("updatedAt");
        }

        public virtual void write(BmobOutput output, bool all) { }
    }

    public class BmobInt
    {
        readonly int value;
        public BmobInt(int value) { this.value = value; }
        public int Get() { return value; }
        public static implicit operator BmobInt(int value) { return new BmobInt(value); }
    }

    public class BmobInput
    {
        readonly Dictionary<string, JsonElement> row;
        internal BmobInput(Dictionary<string, JsonElement> row) { this.row = row; }

        // null when the column is missing or of another type.
        public string getString(string key)
        {
            JsonElement v;
            return row.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        public BmobInt getInt(string key)
        {
            JsonElement v;
            return row.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? new BmobInt((int)v.GetDouble()) : null;
        }
    }

    public class BmobOutput
    {
        internal readonly Dictionary<string, JsonElement> fields = new Dictionary<string, JsonElement>();

        // A null value is not written, so an update keeps the stored column.
        public void Put(string key, object value) { if (value != null) fields[key] = ToJson(value); }

        internal static JsonElement ToJson(object value)
        {
            BmobInt i = value as BmobInt;
            return JsonSerializer.SerializeToElement(i != null ? i.Get() : value);
        }
    }
}
