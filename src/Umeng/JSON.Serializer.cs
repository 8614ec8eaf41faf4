/*
 * Implements the object node of the Umeng JSON tree, a string-keyed dictionary of child JSONNode
 * values with lookup by key or position, removal, enumeration, compact and indented text output,
 * and a binary form. Setters and Add turn a null child into JSONNull, so ToString and Serialize
 * can call into every stored value, recursing through each child's own override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Umeng
{
    public class JSONObject : JSONNode, IEnumerable
    {
        /// <summary>
        /// Holds the members; positional access and output order follow this dictionary's
        /// enumeration order.
        /// </summary>
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public JSONObject() { }
        public override JSONNodeType Tag  { get { return JSONNodeType.Object; } }
        public override bool IsObject  { get { return true; } }

        public override JSONNode this[string aKey]
        {
            // A missing key yields a JSONLazyCreator tied to this object and key rather than null.
            get {
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set {
                if (value == null)
                    value = new JSONNull();
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get {
                // Out-of-range positions return null here, not a lazy creator, and the setter
                // below silently ignores them.
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set {
                if (value == null)
                    value = new JSONNull();
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count  { get { return m_Dict.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = new JSONNull();
            // A null or empty key stores the item under a fresh GUID string, so it is kept without
            // colliding; an existing key is overwritten.
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                // First() throws when nothing matches, and the catch turns that into a null
                // return; only the first matching entry is removed.
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Children { 
            get 
            {
                foreach (KeyValuePair<string,JSONNode> N in m_Dict)
                    yield return N.Value;
            } 
        }

        /// <summary>
        /// Yields whole KeyValuePair entries, unlike Children, which yields only the values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string,JSONNode> N in m_Dict)
                yield return N;
        }

        public override string ToString ()
        {
            string result = "{";
            foreach (KeyValuePair<string,JSONNode> N in m_Dict)
            {
                // The result is just "{" until a member is appended, so the separator goes before
                // every member but the first; {"a":1 is already 6 characters when "b" follows.
                if (result.Length > 2)
                    result += ", ";
                result += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
            }
            result += "}";

            return result;
        }

        internal override string ToString (string aIndent, string aPrefix)
        {
            string result = "{ ";
            foreach (KeyValuePair<string,JSONNode> N in m_Dict)
            {
                // Same separator rule with the two-character "{ " start; nested values get deeper
                // indentation through aPrefix + aIndent.
                if (result.Length > 3)
                    result += ", ";
                result += "\n" + aPrefix + aIndent + "\"" + JSONNode.Escape(N.Key) + "\" : ";
                result += N.Value.ToString (aIndent, aPrefix + aIndent);
            }
            result += "\n" + aPrefix + "}";
            return result;
        }   
        
        public override void Serialize (System.IO.BinaryWriter aWriter)
        {
            // Writes the Object tag byte, the member count as a 4-byte int, then each key as a
            // length-prefixed string followed by its value's serialized form; a reader must
            // consume them in this order.
            aWriter.Write((byte)JSONBinaryTag.Object);
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }
}
