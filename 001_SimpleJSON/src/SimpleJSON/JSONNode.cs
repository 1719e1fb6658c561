/*
 * Models a JSON tree and reads JSON text into it. Parse walks the text once with one cursor index
 * that every helper takes by reference and moves forward. ParseValue looks at the first non-space
 * character and picks the object, array, string or bare-text branch, recursing for nested values;
 * Parse then requires only whitespace to remain. The base class gives every structural member an
 * empty or null default and keeps scalars as text, so the As* accessors convert through Value with
 * invariant culture and fall back to 0 or false. JSONLazyCreator keeps a parent and an optional
 * key and writes into that parent on its first assignment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// Base of every node. Scalars are kept as text and read through the As* members; a missing key
	/// or index reads as a JSONLazyCreator, which equals null until something is set on it.
	/// </summary>
	public class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }

		public virtual void Add(string aKey, JSONNode aItem) { }
		/// <summary>
		/// A keyless append goes to the keyed Add with an empty key, so a subclass that overrides
		/// only the keyed Add also handles this form.
		/// </summary>
		public virtual void Add(JSONNode aItem) { Add("", aItem); }
		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual JSONNode Remove(int aIndex) { return null; }
		/// <summary>
		/// Unlike the other two removals, the base returns the node passed in rather than null.
		/// </summary>
		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		public override string ToString() { return "JSONNode"; }
		public virtual string ToString(string aPrefix) { return "JSONNode"; }
		public virtual void Serialize(BinaryWriter aWriter) { }

		public virtual int AsInt {
			// Text that does not parse as an integer, such as "12.5" or an empty Value, reads as
			// 0.
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual float AsFloat {
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual double AsDouble {
			get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual bool AsBool {
			// Only "true" or "false" in any letter case parse; anything else, including "1", reads
			// as false.
			get { bool v; return bool.TryParse(Value, out v) && v; }
			set { Value = value ? "true" : "false"; }
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		/// <summary>
		/// d == null goes through the custom operator below, so a JSONLazyCreator converts to null
		/// rather than to its empty Value.
		/// </summary>
		public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }

		/// <summary>
		/// A lazy creator equals null; a string compares with the node's value.
		/// </summary>
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
			bool bNull = b == null || b is JSONLazyCreator;
			if (aNull || bNull)
				return aNull && bNull;
			// A string operand compares by text, so a node whose Value is "5" equals "5". Any
			// other operand compares by reference, so two separate nodes holding the same value
			// are unequal.
			if (b is string)
				return a.Value == (string)b;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static string Escape(string aText)
		{
			StringBuilder result = new StringBuilder();
			// A null text gives an empty result. Characters not listed, including other control
			// characters, are copied unchanged.
			foreach (char c in aText ?? "")
			{
				switch (c)
				{
					case '\\': result.Append("\\\\"); break;
					case '\"': result.Append("\\\""); break;
					case '\n': result.Append("\\n"); break;
					case '\r': result.Append("\\r"); break;
					case '\t': result.Append("\\t"); break;
					case '\b': result.Append("\\b"); break;
					case '\f': result.Append("\\f"); break;
					default: result.Append(c); break;
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Objects, arrays and strings with escapes; bare values such as 12 or true are kept as text.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			JSONNode result = ParseValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			// Anything but whitespace after the first value fails; for "{} x" the cursor stops at
			// index 3 on 'x'.
			if (i < aJSON.Length)
				throw new Exception("JSON Parse: unexpected '" + aJSON[i] + "' at " + i);
			return result;
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length)
				throw new Exception("JSON Parse: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				JSONClass node = new JSONClass();
				i++;
				SkipSpace(s, ref i);
				// An empty object is accepted right after the brace. A trailing comma, as in
				// {"a":1,}, fails because the loop then requires a quoted key.
				if (i < s.Length && s[i] == '}') { i++; return node; }
				while (true)
				{
					SkipSpace(s, ref i);
					if (i >= s.Length || s[i] != '"')
						throw new Exception("JSON Parse: a key must be a string at " + i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					Expect(s, ref i, ':');
					node.Add(key, ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, '}');
					return node;
				}
			}
			if (c == '[')
			{
				JSONArray node = new JSONArray();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return node; }
				while (true)
				{
					node.Add(ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, ']');
					return node;
				}
			}
			if (c == '"')
				return new JSONData(ParseString(s, ref i));
			int start = i;
			while (i < s.Length && ",]}".IndexOf(s[i]) < 0 && !char.IsWhiteSpace(s[i]))
				i++;
			// Nothing was consumed when the value position holds a terminator, as with the ']' in
			// [1,] or the '}' in {"a":}.
			if (i == start)
				throw new Exception("JSON Parse: unexpected '" + c + "' at " + i);
			return new JSONData(s.Substring(start, i - start));
		}

		static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c)
				throw new Exception("JSON Parse: expected '" + c + "' at " + i);
			i++;
		}

		static string ParseString(string s, ref int i)
		{
			StringBuilder result = new StringBuilder();
			i++;
			while (i < s.Length && s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { result.Append(c); continue; }
				// A backslash as the last character ends the loop, and the Expect below then
				// throws for the missing closing quote.
				if (i >= s.Length)
					break;
				char e = s[i++];
				switch (e)
				{
					case 'n': result.Append('\n'); break;
					case 'r': result.Append('\r'); break;
					case 't': result.Append('\t'); break;
					case 'b': result.Append('\b'); break;
					case 'f': result.Append('\f'); break;
					case 'u':
						result.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
						i += 4;
						break;
					// Any other escaped character stands for itself, which covers \", \\ and \/.
					default: result.Append(e); break;
				}
			}
			Expect(s, ref i, '"');
			return result.ToString();
		}
	}

	/// <summary>
	/// Stands for a key or index that is not there. Setting a value on it writes the value into
	/// its parent under that key, so json["0"].AsInt = 12 creates the entry.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node = null;
		private string m_Key = null;

		public JSONLazyCreator(JSONNode aNode)
		{
			m_Node = aNode;
		}
		public JSONLazyCreator(JSONNode aNode, string aKey)
		{
			m_Node = aNode;
			m_Key = aKey;
		}

		private void Set(JSONNode aVal)
		{
			// A parent that is itself a lazy creator compares equal to null, so the reference is tested.
			if (ReferenceEquals(m_Node, null))
				return;
			if (m_Key == null)
				m_Node.Add(aVal);
			else
				m_Node.Add(m_Key, aVal);
			// Clearing the parent makes later assignments on the same creator do nothing, so the
			// entry is created at most once.
			m_Node = null;
		}

		public override JSONNode this[int aIndex] {
			get { return new JSONLazyCreator(this); }
			// The index is ignored. The value is wrapped in a new array, so json["a"][0] = x makes
			// "a" an array holding x.
			set { JSONArray tmp = new JSONArray(); tmp.Add(value); Set(tmp); }
		}
		public override JSONNode this[string aKey] {
			get { return new JSONLazyCreator(this, aKey); }
			// json["a"]["b"] = x puts {"b": x} under "a". A deeper chain such as
			// json["a"]["b"]["c"] = x goes through the creators' Add overrides and builds the
			// objects from the innermost outward.
			set { JSONClass tmp = new JSONClass(); tmp.Add(aKey, value); Set(tmp); }
		}
		public override void Add(JSONNode aItem)
		{
			JSONArray tmp = new JSONArray();
			tmp.Add(aItem);
			Set(tmp);
		}
		public override void Add(string aKey, JSONNode aItem)
		{
			JSONClass tmp = new JSONClass();
			tmp.Add(aKey, aItem);
			Set(tmp);
		}
		public override string Value {
			get { return ""; }
			set { Set(new JSONData(value)); }
		}
		public override string ToString() { return ""; }
		public override string ToString(string aPrefix) { return ""; }
	}
}
