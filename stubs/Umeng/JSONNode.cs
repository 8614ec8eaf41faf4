// Plain stand-in for the Umeng SDK's JSON node classes that src/Umeng's JSONObject builds on: a small JSON tree with parse, escape, text and binary output.
using System.Collections.Generic;
using System.Globalization;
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

		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			return ParseValue(aJSON, ref i);
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			char c = s[i];
			if (c == '{' || c == '[')
			{
				JSONNode node = c == '{' ? new JSONObject() : new JSONArray();
				char end = c == '{' ? '}' : ']';
				i++;
				SkipSpace(s, ref i);
				if (s[i] == end) { i++; return node; }
				while (true)
				{
					string key = null;
					if (c == '{')
					{
						SkipSpace(s, ref i);
						key = ParseString(s, ref i);
						SkipSpace(s, ref i);
						i++; // ':'
					}
					node.Add(key, ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (s[i++] == end)
						return node;
				}
			}
			if (c == '"')
				return new JSONData(ParseString(s, ref i), JSONNodeType.String);
			int start = i;
			while (i < s.Length && ",]}".IndexOf(s[i]) < 0 && !char.IsWhiteSpace(s[i]))
				i++;
			string token = s.Substring(start, i - start);
			if (token == "null")
				return new JSONNull();
			if (token == "true" || token == "false")
				return new JSONData(token, JSONNodeType.Boolean);
			return new JSONData(token, JSONNodeType.Number);
		}

		static string ParseString(string s, ref int i)
		{
			StringBuilder sb = new StringBuilder();
			i++; // opening quote
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c == '\\')
				{
					c = s[i++];
					switch (c)
					{
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'u': c = (char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber); i += 4; break;
					}
				}
				sb.Append(c);
			}
			i++; // closing quote
			return sb.ToString();
		}
	}

	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
		public override JSONNode this[int aIndex] { get { return m_List[aIndex]; } set { m_List[aIndex] = value; } }
		public override int Count { get { return m_List.Count; } }
		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }
		public override IEnumerable<JSONNode> Children { get { return m_List; } }

		public override string ToString() { return "[" + string.Join(", ", m_List) + "]"; }

		internal override string ToString(string aIndent, string aPrefix)
		{
			string result = "[ ";
			for (int i = 0; i < m_List.Count; ++i)
			{
				if (i > 0)
					result += ", ";
				result += "\n" + aPrefix + aIndent + m_List[i].ToString(aIndent, aPrefix + aIndent);
			}
			return result + "\n" + aPrefix + "]";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			aWriter.Write(m_List.Count);
			foreach (JSONNode N in m_List)
				N.Serialize(aWriter);
		}
	}

	// A string, number or boolean, kept as its text.
	public class JSONData : JSONNode
	{
		private string m_Value;
		private JSONNodeType m_Tag;

		public JSONData(string aValue, JSONNodeType aTag) { m_Value = aValue; m_Tag = aTag; }
		public override JSONNodeType Tag { get { return m_Tag; } }

		public override string ToString() { return m_Tag == JSONNodeType.String ? "\"" + Escape(m_Value) + "\"" : m_Value; }

		public override void Serialize(BinaryWriter aWriter)
		{
			if (m_Tag == JSONNodeType.String)
			{
				aWriter.Write((byte)JSONBinaryTag.String);
				aWriter.Write(m_Value);
			}
			else if (m_Tag == JSONNodeType.Number)
			{
				aWriter.Write((byte)JSONBinaryTag.Number);
				aWriter.Write(double.Parse(m_Value, CultureInfo.InvariantCulture));
			}
			else
			{
				aWriter.Write((byte)JSONBinaryTag.Boolean);
				aWriter.Write(m_Value == "true");
			}
		}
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
