using System.Net;

namespace XmlRpcProxy
{
    /// <summary>
    /// Common interface of all service proxies.
    /// </summary>
    public interface IService
    {   
        /// <summary>
        /// The URL of a remote host.
        /// </summary>
        string Url { get; set; }

        /// <summary>
        /// The credentials used for host authentication.
        /// </summary>
        ICredentials Credentials { get; set; }
        
        /// <summary>
        /// The proxy used for making requests to the remote host.
        /// </summary>
        IWebProxy Proxy { get; set; }
    }
}
