/*
 * Builds the request envelope that XmlSerializer writes as a methodCall root holding a methodName
 * and a params element with one param per argument. The constructor wraps each argument in a
 * Param, whose ValueContent chooses the argument's XML tag from its runtime type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace XmlRpcProxy
{
    /// <summary>
    /// Represents a service call.
    /// </summary>
    [XmlRoot("methodCall")]
    public class MethodCall
    {
        private string _methodName;
        private List<Param> _paramArray;
        
        /// <summary>
        /// Gives the serializer its parameterless constructor, with a null method name and no
        /// parameters.
        /// </summary>
        public MethodCall(): this(null, new object[0])
        {
        }
        
        public MethodCall(string methodName, object[] paramArray)
        {
            _methodName = methodName;
            _paramArray = new List<Param>();
            // Arguments keep their order, since the server matches param elements by position.
            foreach (object o in paramArray)
            {
                _paramArray.Add(new Param(o));
            }
        }
        
        /// <summary>
        /// The name of the method to invoke.
        /// </summary>
        [XmlElement("methodName")]
        public string MethodName
        {
            get { return _methodName; }
            set { _methodName = value; }
        }

        /// <summary>
        /// A list of parameters.
        /// </summary>
        [XmlArray("params"), XmlArrayItem("param")]
        public List<Param> ParamArray
        {
            get { return _paramArray; }
            set { _paramArray = value; }
        }
    }
}
