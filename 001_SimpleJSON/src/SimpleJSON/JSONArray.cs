/*
 * Holds an ordered list of child nodes and exposes it through the shared node interface. Integer
 * indexing reads and writes positions, while string-keyed access and Add ignore the key and
 * append. Reads outside the range return a lazy creator bound to this array rather than throwing.
 * ToString and Serialize walk the list in order and let each child produce its own text or binary
 * form.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                // An out-of-range read yields a placeholder tied to this array instead of an
                // exception; index 3 on a two-item list is one such case.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                // Writing to any out-of-range index appends at the end; on a two-item list,
                // writing to index -1 or 10 adds a third item instead of growing the list to that
                // position.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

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
            JSONNode removed = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return removed;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            // Only the first matching entry is removed, and the argument is returned whether or
            // not it was present.
            m_List.Remove(aNode);
            return aNode;
        }

        public override IEnumerable<JSONNode> Childs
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
            foreach (JSONNode node in m_List)
            {
                // The opener "[ " is two characters, so a longer string means an element is
                // already written and needs a separator.
                if (result.Length > 2)
                    result += ", ";
                result += node.ToString();
            }
            result += " ]";
            return result;
        }

        public override string ToString(string aPrefix)
        {
            string result = "[ ";
            foreach (JSONNode node in m_List)
            {
                // Before the first element the string is just the two-character opener; after it
                // the length is well past three, so every later element gets a comma.
                if (result.Length > 3)
                    result += ", ";
                result = result + "\n" + aPrefix + "   ";
                result += node.ToString(aPrefix + "   ");
            }
            result = result + "\n" + aPrefix + "]";
            return result;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            // A marker byte comes first, then the element count as an int, then each child in
            // order; a reader must consume them in that same sequence.
            aWriter.Write((byte)1);
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++)
            {
                m_List[i].Serialize(aWriter);
            }
        }
    }
}
