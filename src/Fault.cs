using System.Xml.Serialization;

namespace XmlRpcProxy
{
    /// <summary>
    /// Describes an exception in a method invocation.
    /// </summary>
    public class Fault
    {
        private ValueContent _value;
        
        /// <summary>
        /// Value of an exception, contains the exception description.
        /// </summary>
        [XmlElement("value")]
        public ValueContent Value
        {
            // Invoke expects a struct here holding faultCode and faultString members.
            get { return _value; }
            set { _value = value; }
        }
    }
}
