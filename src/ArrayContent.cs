/*
 * Carries an XML-RPC array so XmlSerializer writes it as a data element holding one value element
 * per item, and reads it back the same way. The constructor wraps each raw object in a
 * ValueContent, which picks that item's XML tag. Value unwraps the items into a fresh object
 * array, and nested arrays and structs unwrap recursively through ValueContent.Value.
 */
using System.Collections.Generic;

namespace XmlRpcProxy
{
    /// <summary>
    /// Represents an array of values.
    /// </summary>
    public class ArrayContent
    {
        private List<ValueContent> _data = new List<ValueContent>();

        /// <summary>
        /// Chains to the array constructor with no items, which leaves an empty list; XmlSerializer
        /// needs this parameterless constructor.
        /// </summary>
        public ArrayContent(): this(new object[0])
        {
        }

        public ArrayContent(object[] data)
        {
            // Item order is kept, so element i of the input becomes the i-th value element.
            foreach (object o in data)
                _data.Add(new ValueContent(o));
        }

        /// <summary>
        /// List of elements in the array.
        /// </summary>
        [System.Xml.Serialization.XmlArray("data"), System.Xml.Serialization.XmlArrayItem("value")]
        public List<ValueContent> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Gets the underlying value.
        /// </summary>
        /// <value>The value.</value>
        [System.Xml.Serialization.XmlIgnore]
        public object[] Value
        {
            get
            {
                int n = _data.Count;
                // A new array is built on every read, so replacing its elements leaves _data
                // unchanged.
                object[] resultingArray = new object[n];
                for (int i = 0; i < n; i++)
                {
                    resultingArray[i] = _data[i].Value;
                }
                
                return resultingArray;
            }
        }
    }
}
