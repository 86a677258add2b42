/*
 * A small JSON tree with a recursive-descent parser. JSON.Parse walks the text with one shared
 * index. It builds JSONClass for objects and JSONArray for arrays, and JSONData for strings and
 * bare tokens such as numbers. Reading a missing key or index returns a JSONLazyCreator instead of
 * null, so chains like json["response"].AsArray give an empty array. JSONArray can also write
 * itself as text or in a binary form tagged by JSONBinaryTag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
	public enum JSONBinaryTag
	{
		/// <summary>
		/// The tag byte that Serialize writes ahead of a node's contents.
		/// </summary>
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}

	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get
			{
				// An out-of-range read gives a JSONLazyCreator rather than throwing.
				if (aIndex < 0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				return m_List[aIndex];
			}
			set
			{
				// An out-of-range write appends. Writing index -1 or Count both add at the end.
				if (aIndex < 0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value;
			}
		}

		/// <summary>
		/// Arrays ignore string keys: reads give a missing element and writes append.
		/// </summary>
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this); }
			set { m_List.Add(value); }
		}

		public override int Count
		{
			get { return m_List.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			m_List.Add(aItem);
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
				return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			m_List.Remove(aNode);
			return aNode;
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (JSONNode N in m_List)
					yield return N;
			}
		}

		public IEnumerator GetEnumerator()
		{
			foreach (JSONNode N in m_List)
				yield return N;
		}

		public override string ToString()
		{
			string result = "[ ";
			foreach (JSONNode N in m_List)
			{
				// The result starts as "[ " (length 2), so a longer result means an element is
				// already written and needs a separator.
				if (result.Length > 2)
					result += ", ";
				result += N.ToString();
			}

			result += " ]";
			return result;
		}

		public override string ToString(string aPrefix)
		{
			string result = "[ ";
			foreach (JSONNode N in m_List)
			{
				if (result.Length > 3)
					result += ", ";
				result += "\n" + aPrefix + "   ";
				result += N.ToString(aPrefix + "   ");
			}

			result += "\n" + aPrefix + "]";
			return result;
		}

		public override string ToJSON(int prefix)
		{
			// Depth 0 indents elements and the closing bracket by 2 spaces, depth 1 by 4.
			string s = new string(' ', (prefix + 1) * 2);
			string result = "[ ";
			foreach (JSONNode N in m_List)
			{
				if (result.Length > 3)
					result += ", ";
				result += "\n" + s;
				result += N.ToJSON(prefix + 1);
			}

			result += "\n" + s + "]";
			return result;
		}

		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			// The layout is one tag byte, the element count as a 4-byte int, then each child in
			// order.
			aWriter.Write((byte)JSONBinaryTag.Array);
			aWriter.Write(m_List.Count);
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Serialize(aWriter);
			}
		}
	}

	/// <summary>
	/// A node of a parsed JSON text. Reading a missing element gives a JSONLazyCreator, never
	/// null, so reads can be chained: json["error"]["code"].AsInt.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { }
		}

		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this); }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(string aKey, JSONNode aItem)
		{
		}

		public virtual JSONNode Remove(int aIndex)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode aNode)
		{
			return aNode;
		}

		public virtual IEnumerable<JSONNode> Children
		{
			get { yield break; }
		}

		/// <summary>
		/// The unescaped text of a value node; "" for objects, arrays and missing elements.
		/// </summary>
		public virtual string Value
		{
			get { return string.Empty; }
		}

		public int AsInt
		{
			get
			{
				int result;
				// Values that are not whole numbers, such as "12.5" or "", read as 0.
				return int.TryParse(Value, out result) ? result : 0;
			}
		}

		public virtual JSONArray AsArray
		{
			// Gives null for objects and values. Only JSONLazyCreator turns a missing element into
			// an empty array.
			get { return this as JSONArray; }
		}

		public virtual string ToString(string aPrefix)
		{
			return ToString();
		}

		public virtual string ToJSON(int prefix)
		{
			return ToString();
		}

		public virtual void Serialize(BinaryWriter aWriter)
		{
		}
	}

	/// <summary>
	/// A JSON object: named children.
	/// </summary>
	public class JSONClass : JSONNode
	{
		private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return m_Dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this);
			}
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			// A duplicate key keeps the last value parsed.
			m_Dict[aKey] = aItem;
		}

	}

	/// <summary>
	/// A value: a string, number or boolean, kept as its text.
	/// </summary>
	public class JSONData : JSONNode
	{
		private readonly string m_Data;

		public JSONData(string aData)
		{
			m_Data = aData;
		}

		public override string Value
		{
			get { return m_Data; }
		}
	}

	/// <summary>
	/// Stands for a missing element of a node: it reads as "", 0 or an empty array.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		/// <summary>
		/// aNode is the node the missing element was read from.
		/// </summary>
		public JSONLazyCreator(JSONNode aNode)
		{
		}

		public override JSONArray AsArray
		{
			// A new empty array on each read, so anything added to it does not reach the tree.
			get { return new JSONArray(); }
		}
	}

	public static class JSON
	{
		/// <summary>
		/// Parses objects, arrays, strings (with escapes), numbers and booleans; throws on a cut-off
		/// text.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			var i = 0;
			return ParseValue(aJSON, ref i);
		}

		private static JSONNode ParseValue(string s, ref int i)
		{
			JSONNode node;
			switch (Next(s, ref i))
			{
				case '{':
					node = new JSONClass();
					// Next skips the commas between members. After the key, Next reaches ':' and
					// i++ steps past it.
					for (i++; Next(s, ref i) != '}'; )
					{
						var key = ParseString(s, ref i);
						Next(s, ref i);
						i++;
						node.Add(key, ParseValue(s, ref i));
					}
					i++;
					return node;
				case '[':
					node = new JSONArray();
					for (i++; Next(s, ref i) != ']'; )
						node.Add(string.Empty, ParseValue(s, ref i));
					i++;
					return node;
				case '"':
					return new JSONData(ParseString(s, ref i));
			}
			// Numbers, true, false and null are kept as their raw text up to a delimiter; "42}"
			// gives "42".
			var start = i;
			while (i < s.Length && ",:}] \t\r\n".IndexOf(s[i]) < 0)
				i++;
			return new JSONData(s.Substring(start, i - start));
		}

		/// <summary>
		/// Skips white space and commas; returns the character it stops on.
		/// </summary>
		private static char Next(string s, ref int i)
		{
			// Reading past the end throws IndexOutOfRangeException, which is how empty or cut-off
			// text fails.
			while (char.IsWhiteSpace(s[i]) || s[i] == ',')
				i++;
			return s[i];
		}

		private static string ParseString(string s, ref int i)
		{
			var result = new System.Text.StringBuilder();
			for (i++; s[i] != '"'; i++)
			{
				if (s[i] != '\\')
				{
					result.Append(s[i]);
					continue;
				}
				// Any other escaped character, such as \" \\ or \/, is kept as itself.
				var c = s[++i];
				switch (c)
				{
					case 'n': result.Append('\n'); break;
					case 't': result.Append('\t'); break;
					case 'r': result.Append('\r'); break;
					case 'b': result.Append('\b'); break;
					case 'f': result.Append('\f'); break;
					case 'u':
						result.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16));
						i += 4;
						break;
					default: result.Append(c); break;
				}
			}
			// Steps past the closing quote.
			i++;
			return result.ToString();
		}
	}
}
