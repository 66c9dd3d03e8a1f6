/*
 * Holds an XML-RPC struct as a list of Member entries, written as repeated member elements with no
 * wrapper element between them and struct. A dictionary passed to the constructor becomes one
 * Member per key. Value rebuilds a dictionary from the members, unwrapping nested arrays and
 * structs through ValueContent.Value.
 */
using System.Collections.Generic;

namespace XmlRpcProxy
{
    /// <summary>
    /// Represents a struct value, a collection of Name-Value pairs.
    /// </summary>
    public class StructContent
    {
        private List<Member> _members = new List<Member>();        

        /// <summary>
        /// List of members.
        /// </summary>
        [System.Xml.Serialization.XmlElement("member")]
        public List<Member> Members
        {
            get { return _members; }
            set { _members = value; }
        }

        /// <summary>
        /// Gets the underlying value.
        /// </summary>
        /// <value>The value.</value>
        [System.Xml.Serialization.XmlIgnore]
        public IDictionary<string, object> Value
        {
            get
            {
                // A new dictionary is built on each read, so changes to it do not reach _members.
                IDictionary<string, object> resultingStruct = new Dictionary<string, object>();
                foreach (Member m in _members)
                {
                    // Dictionary.Add throws ArgumentException when two members share a name and
                    // ArgumentNullException when a name is null.
                    resultingStruct.Add(m.Name, m.Value.Value);
                }
                
                return resultingStruct;
            }
        }
        
        /// <summary>
        /// Parameterless constructor for XmlSerializer, starting with no members.
        /// </summary>
        public StructContent()
        {   
        }
        
        public StructContent(IDictionary<string, object> map)
        {
            // Member order follows the key order the dictionary enumerates.
            foreach (string k in map.Keys)
            {
                _members.Add(new Member(k, map[k]));
            }
        }
    }
}
