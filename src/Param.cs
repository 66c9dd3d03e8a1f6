namespace XmlRpcProxy
{
    /// <summary>
    /// Describes a parameter used during RPC service method invocation.
    /// </summary>
    public class Param
    {
        private ValueContent _value;

        /// <summary>
        /// XmlSerializer needs this constructor. It leaves a ValueContent that wraps null.
        /// </summary>
        public Param(): this(null)
        {
        }

        /// <summary>
        /// The value is always wrapped, so Value is never null after construction.
        /// </summary>
        public Param(object value)
        {
            _value = new ValueContent(value);
        }

        /// <summary>
        /// Value of the parameter.
        /// </summary>
        [System.Xml.Serialization.XmlElement("value")]
        public ValueContent Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
