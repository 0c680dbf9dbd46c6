// Stands in for SimpleJSON's JSONClass (an object, keys in insertion order), JSONArray and JSONData (a string leaf).
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();

        public IEnumerable<string> Keys { get { return m_Dict.Keys; } }

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return m_Dict.TryGetValue(aKey, out node) && node != null ? node : new JSONMissing();
            }
            set { m_Dict[aKey] = value; }
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
            {
                writer.WritePropertyName(pair.Key);
                Write(writer, pair.Value);
            }
            writer.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public JSONNode this[int aIndex] { get { return m_List[aIndex]; } }
        public int Count { get { return m_List.Count; } }

        public void Add(JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode node in m_List) Write(writer, node);
            writer.WriteEndArray();
        }
    }

    public class JSONData : JSONNode
    {
        private readonly string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }

        public override string Value { get { return m_Data; } }
    }
}
