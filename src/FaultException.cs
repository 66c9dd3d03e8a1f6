using System;

namespace XmlRpcProxy
{
    /// <summary>
    /// Describes a service implementation exception.
    /// </summary>
    public class FaultException : Exception
    {   
        private int _faultCode;

        /// <summary>
        /// faultString becomes the exception Message. The numeric code is kept apart in FaultCode.
        /// </summary>
        public FaultException(int faultCode, string faultString): base(faultString)
        {
            _faultCode = faultCode;
        }

        /// <summary>
        /// The exception code.
        /// </summary>
        public int FaultCode
        {
            get { return _faultCode; }
            set { _faultCode = value; }
        }
    }
}
