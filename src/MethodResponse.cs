using System.Collections.Generic;
using System.Xml.Serialization;

namespace XmlRpcProxy
{
    /// <summary>
    /// Represents an XML-RPC service response envelope.
    /// </summary>
    [XmlRoot("methodResponse")]
    public class MethodResponse
    {
        private List<Param> _paramArray;
        private Fault _fault;
        
        /// <summary>
        /// XmlSerializer uses this constructor. A fault reply has no params element and keeps this
        /// empty list.
        /// </summary>
        public MethodResponse(): this(new object[0])
        {
        }

        public MethodResponse(object[] paramArray)
        {
            _paramArray = new List<Param>();
            foreach (object o in paramArray)
            {
                _paramArray.Add(new Param(o));
            }
        }
        
        /// <summary>
        /// List of values returned by the service method.
        /// </summary>
        [XmlArray("params"), XmlArrayItem("param")]
        public List<Param> ParamArray
        {
            // Invoke reads only entry 0. A reply with neither a fault nor a param makes that index
            // throw.
            get { return _paramArray; }
            set { _paramArray = value; }
        }

        /// <summary>
        /// Exception thrown by the service method.
        /// </summary>
        [XmlElement("fault")]
        public Fault Fault
        {
            // Null unless the reply holds a fault element. Invoke checks this before the params.
            get { return _fault; }
            set { _fault = value; }
        }
    }
}
