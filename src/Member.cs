namespace XmlRpcProxy
{
    /// <summary>
    /// A single member in a struct.
    /// </summary>
    public class Member
    {
        private string _name;
        private ValueContent _value;
        
        /// <summary>
        /// Used by XmlSerializer. Name and value stay empty until their elements are read.
        /// </summary>
        public Member(): this(null, null)
        {
        }
        
        public Member(string name, object value)
        {
            _name = name;
            // The value is typed through ValueContent, so nested arrays and dictionaries become
            // content objects.
            _value = new ValueContent(value);
        }
        
        /// <summary>
        /// Name of the member.
        /// </summary>
        [System.Xml.Serialization.XmlElement("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Value of the member.
        /// </summary>
        [System.Xml.Serialization.XmlElement("value")]
        public ValueContent Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
