// Stands in for SimpleJSON's JSONNode: the JSON tree the game saves its profile, unlocks and progress with.
// Leaves are strings (numbers read with AsInt); writing goes through System.Text.Json.
using System.Buffers;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        // A missing key gives a node that compares equal to null and reads as 0 / a null string.
        public virtual JSONNode this[string aKey]
        {
            get { return new JSONMissing(); }
            set { throw new System.NotSupportedException("Only a JSONClass has keys"); }
        }

        public virtual string Value { get { return ""; } }

        public int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }

        public JSONArray AsArray { get { return this as JSONArray; } }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b) { return (IsNull(a) && IsNull(b)) || ReferenceEquals(a, b); }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        private static bool IsNull(object o) { return o is null || o is JSONMissing; }

        internal virtual void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStringValue(Value);
        }

        internal static void Write(Utf8JsonWriter writer, JSONNode node)
        {
            if (node is null) writer.WriteNullValue();
            else node.WriteTo(writer);
        }

        public override string ToString()
        {
            ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
            JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, options)) WriteTo(writer);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }
    }

    internal sealed class JSONMissing : JSONNode
    {
        public override string Value { get { return null; } }
    }
}
