// Plain stand-in for the Umeng SDK's JSON node classes that src/Umeng's JSONObject builds on: the node base, escape, null and lazy member.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Umeng
{
	public enum JSONNodeType { Array = 1, Object = 2, String = 3, Number = 4, NullValue = 5, Boolean = 6, None = 7 }

	public enum JSONBinaryTag { Array = 1, Object = 2, String = 3, Number = 4, NullValue = 5, Boolean = 6 }

	public abstract class JSONNode
	{
		public virtual JSONNodeType Tag { get { return JSONNodeType.None; } }
		public virtual bool IsObject { get { return false; } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual JSONNode Remove(int aIndex) { return null; }
		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }
		internal virtual string ToString(string aIndent, string aPrefix) { return ToString(); }
		public virtual void Serialize(BinaryWriter aWriter) { }

		public static string Escape(string aText)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in aText)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\"': sb.Append("\\\""); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		// Only Umeng.JSON.Parse calls this, and nothing calls that: the stand-in does not parse.
		public static JSONNode Parse(string aJSON) { throw new System.NotSupportedException("Umeng JSON parsing is not stood in"); }
	}

	public class JSONNull : JSONNode
	{
		public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
		public override string ToString() { return "null"; }
		public override void Serialize(BinaryWriter aWriter) { aWriter.Write((byte)JSONBinaryTag.NullValue); }
	}

	// Stands for a missing member of an object; assigning into it adds the member to that object.
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;
		private string m_Key;

		/// <summary>
		/// Neither this class nor JSONNode overloads ==, so a missing member read through
		/// this[string] compares unequal to null here, unlike SimpleJSON's lazy creator, which
		/// compares equal to null.
		/// </summary>
		public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { Add(aKey, value); } }

		public override void Add(string aKey, JSONNode aItem)
		{
			JSONObject tmp = new JSONObject();
			tmp.Add(aKey, aItem);
			m_Node.Add(m_Key, tmp);
		}

		public override string ToString() { return ""; }
	}
}
