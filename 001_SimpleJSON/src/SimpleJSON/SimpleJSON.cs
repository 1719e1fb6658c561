/*
 * Stores a JSON object as a string-keyed dictionary of child nodes in JSONClass, and a scalar as
 * its text in JSONData, with JSON.Parse forwarding to JSONNode.Parse. Reading a missing key gives
 * back a JSONLazyCreator tied to the object and key instead of storing anything. Both types
 * produce a text form through ToString and a tagged binary form through Serialize, and JSONClass
 * writes its children by calling each child's own Serialize in turn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SimpleJSON
{
	public class JSONClass: JSONNode, IEnumerable
	{
		private Dictionary<string,JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		public JSONClass(){}
		public override JSONNode this[string aKey]
		{
			get{
				// A missing key is not added here; the returned JSONLazyCreator only holds this
				// object and the key.
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set{
				// The setter adds or replaces an entry, and unlike Add it does not reroute empty
				// keys.
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}
		public override JSONNode this[int aIndex] 
		{ 
			get { 
				// Position follows the dictionary's enumeration order via ElementAt; an
				// out-of-range get returns null and an out-of-range set does nothing.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value; 
			}
			set { 
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value; 
			} 
		}
		public override int Count{get{return m_Dict.Count;}}
			
		public override void Add(string aKey, JSONNode aItem)
		{
			// A null or empty key is stored under a fresh Guid string, so each keyless Add creates
			// a separate entry, as when items are added without names.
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
				// Matches the first entry whose value compares == to aNode; when none matches,
				// First throws and the catch returns null.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}
		
		public override IEnumerable<JSONNode> Childs { 
			get {
				foreach(KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}
		
		public IEnumerator GetEnumerator()
		{
			foreach(KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}
		
		public override string ToString()
		{
			string tmp = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// tmp starts as "{" (length 1) and passes length 2 only after the first pair, so
				// ", " goes before every later pair; an empty object gives "{}".
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
			}
			tmp +="}";
			return tmp;
		}
		public override string ToString(string aPrefix)
		{
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// tmp starts as "{ " (length 2), so the separator is added only from the second
				// entry on; each entry goes on its own line, indented three spaces past aPrefix,
				// and children get the deeper prefix.
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
				tmp += "\"" + JSONNode.Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "}";
			return tmp;
		}
		
		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Class);
			// Binary layout is the Class tag, an Int32 entry count, then for each key a
			// length-prefixed string from BinaryWriter followed by the child's own encoding.
			aWriter.Write(m_Dict.Count);
			foreach(string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}

		}
	}	
	// End of JSONClass
	
	public class JSONData : JSONNode
	{
		/// <summary>
		/// Holds the scalar as text; the numeric and bool constructors set it through the inherited
		/// As* setters.
		/// </summary>
		private string m_Data;
		
		public JSONData(string aData)
		{
			m_Data = aData;
		}
		public JSONData(float aData)
		{
			AsFloat = aData;
		}
		public JSONData(double aData)
		{
			AsDouble = aData;
		}
		public JSONData(bool aData)
		{
			AsBool = aData;
		}
		public JSONData(int aData)
		{
			AsInt = aData;
		}
		
		public override string Value{
			get{
				return m_Data;
			}
			set{
				m_Data = value;
			}
		}
		
		public override string ToString()
		{
			// Always quoted, so numbers and booleans come out as JSON strings in the text form.
			return "\"" + JSONNode.Escape(m_Data) + "\"";
		}
		public override string ToString(string aPrefix)
		{
			return "\"" + JSONNode.Escape(m_Data) + "\"";
		}
		public override void Serialize (System.IO.BinaryWriter aWriter)
		{

			// Chooses the binary tag by round-trip: each typed reading is written into a scratch
			// node, and its text is compared with m_Data; the first exact match, tried as int,
			// float, double, then bool, decides the tag, otherwise the raw string is written.
			var tmp = new JSONData("");

			tmp.AsInt = AsInt;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.IntValue);
				aWriter.Write(AsInt);
				return;
			}
			tmp.AsFloat = AsFloat;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.FloatValue);
				aWriter.Write(AsFloat);
				return;
			}
			tmp.AsDouble = AsDouble;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.DoubleValue);
				aWriter.Write(AsDouble);
				return;
			}

			tmp.AsBool = AsBool;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.BoolValue);
				aWriter.Write(AsBool);
				return;
			}
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(m_Data);
		}
	}
	// End of JSONData
	
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
