// SKELETON (compile-only, to be replaced)
// Minimal skeleton of SimpleJSON exactly as used by /work/main/src.
namespace SimpleJSON
{
    public class JSONNode
    {
        public JSONNode this[string aKey] { get => throw null; set { } }
        public int AsInt ;
        public JSONArray AsArray ;
        public static implicit operator JSONNode(string s) => throw null;
        public static implicit operator string(JSONNode d) => throw null;
    }

    public class JSONArray : JSONNode
    {
        public JSONNode this[int aIndex] { get => throw null; }
        public int Count ;
        public void Add(JSONNode aItem) => throw null;
    }

    public class JSONClass : JSONNode ;

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => throw null;
    }
}
