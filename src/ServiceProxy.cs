using System;
using System.Net;
using System.IO;
using System.Configuration;
using System.Xml.Serialization;

namespace XmlRpcProxy
{
    /// <summary>
    /// Base class for XML-RPC service proxies. This class contains all logic of communication with the target server.
    /// </summary>
    public abstract class ServiceProxy : IService
    {
        private string _url;
        private string _methodPrefix;
        private ICredentials _credentials;
        private IWebProxy _proxy;

        /// <summary>
        /// Gets or sets the URL of a remote host.
        /// </summary>
        /// <value>String containing absolute URL.</value>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// Gets or sets the method prefix.
        /// </summary>
        /// <value>The method prefix.</value>
        protected string MethodPrefix
        {
            get { return _methodPrefix; }
            set { _methodPrefix = value; }
        }

        /// <summary>
        /// Gets or sets the credentials used for host authentication.
        /// </summary>
        /// <value>Instance of ICredentials interface.</value>
        public ICredentials Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        /// <summary>
        /// Gets or sets the proxy used for making requests to the remote host.
        /// </summary>
        /// <value>Instance of IWebProxy interface.</value>
        public IWebProxy Proxy
        {
            get { return _proxy; }
            set { _proxy = value; }
        }

        /// <summary>
        /// Invokes request to remote API.
        /// </summary>
        /// <param name="methodName">The name of the service method.</param>
        /// <param name="args">Arguments of the service method.</param>
        /// <returns>Method execution result.</returns>
        public object Invoke(string methodName, object[] args)
        {
            // The wire name is "prefix.name"; for example, prefix "blog" and name "getPost" give
            // "blog.getPost". A null prefix still leaves the leading dot.
            methodName = string.Format("{0}.{1}", this._methodPrefix, methodName);

            // prepares the outgoing request envelope
            MethodCall callObject = new MethodCall(methodName, args);

            // prepare an XML serializer
            XmlSerializer callSerializer = new XmlSerializer(typeof (MethodCall));
            
            // allow URL to be overridden in config
            string url = ConfigurationManager.AppSettings["BaseUrl"];
            // When the BaseUrl app setting exists, it wins over the Url property for every proxy
            // instance. It is read again on each call.
            if (url == null)
            {
                url = Url;
            }

            // prepare HTTP request
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // Redirect replies are not followed.
            request.AllowAutoRedirect = false;
            request.ContentType = "text/xml";
            // These are passed through as set. A null value sends no credentials.
            request.Credentials = _credentials;
            request.Proxy = _proxy;

            // send request
            using (Stream requestStream = request.GetRequestStream())
            {
                // The body is written straight into the request stream. Disposing the stream must
                // finish before GetResponse is called.
                callSerializer.Serialize(requestStream, callObject);
            }

            // Error HTTP statuses throw WebException here, so transport failures never reach the
            // fault handling below.
            WebResponse response = request.GetResponse();
            MethodResponse responseEnvelope = null;

            //  read response envelope
            {
                XmlSerializer responseSerializer = new XmlSerializer(typeof (MethodResponse));
                using (Stream respStream = response.GetResponseStream())
                {
                    responseEnvelope = (MethodResponse) responseSerializer.Deserialize(respStream);
                }

                // The fault value must be a struct with an int faultCode and a string faultString.
                // Any other shape throws a cast or key exception instead of FaultException.
                // Without a fault, only the first param is returned.
                if (responseEnvelope.Fault != null)
                {
                    // fault message
                    var faultStruct = (System.Collections.Generic.IDictionary<string, object>)responseEnvelope.Fault.Value.Value;
                    throw new FaultException((int) faultStruct["faultCode"], (string) faultStruct["faultString"]);
                } else
                {
                    // extract return value
                    return responseEnvelope.ParamArray[0].Value.Value;
                }
            }
        }
    }
}
