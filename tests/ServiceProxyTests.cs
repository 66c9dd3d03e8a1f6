/*
 * Runs a BlogService proxy against a one-shot local RemoteHost listener that holds a canned
 * methodResponse, then checks the request that host captured and the value or exception the proxy
 * produced. The tests cover typed encoding and decoding under a foreign culture, fault replies,
 * the BaseUrl override, Basic credentials, a web proxy, and replies that fail to decode.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Xunit;

// The BaseUrl app setting redirects every proxy while it is set, so no two tests call at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XmlRpcProxy.Tests
{
    /// <summary>
    /// A proxy written as a caller of the library writes one.
    /// </summary>
    public class BlogService : ServiceProxy
    {
        public BlogService(string url)
        {
            Url = url;
            MethodPrefix = "blog";
        }

        /// <summary>
        /// Using params lets tests pass any number and type of arguments; GetPost() with none
        /// passes an empty array.
        /// </summary>
        public object GetPost(params object[] args)
        {
            return Invoke("getPost", args);
        }
    }

    public class ServiceProxyTests
    {
        /// <summary>
        /// A plain success reply holding int 1, for tests that only check transport and compare the
        /// result with 1.
        /// </summary>
        private const string Reply =
            "<methodResponse><params><param><value><int>1</int></value></param></params></methodResponse>";

        [Fact]
        public void InvokePostsTypedParamsAndUnwrapsTheReply()
        {
            // The struct holds one member of each value type the test decodes, including an array
            // that nests a struct.
            string reply = "<methodResponse><params><param><value><struct>"
                + "<member><name>id</name><value><int>7</int></value></member>"
                + "<member><name>title</name><value><string>Hello</string></value></member>"
                + "<member><name>date</name><value><dateTime.iso8601>20261214T10:30:00</dateTime.iso8601></value></member>"
                + "<member><name>draft</name><value><boolean>1</boolean></value></member>"
                + "<member><name>data</name><value><base64>AQID</base64></value></member>"
                + "<member><name>tags</name><value><array><data><value><string>a</string></value>"
                + "<value><struct><member><name>n</name><value><int>2</int></value></member></struct></value>"
                + "</data></array></value></member>"
                + "</struct></value></param></params></methodResponse>";
            // This equals the reply's dateTime member, so the decoded value must compare equal to
            // it with no zone shift.
            DateTime date = new DateTime(2026, 12, 14, 10, 30, 0);
            // A culture whose time separator and minus sign are not the protocol's.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo local = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            local.DateTimeFormat.TimeSeparator = ".";
            local.NumberFormat.NegativeSign = "\u2212";
            using (RemoteHost remote = new RemoteHost(reply))
            {
                object result;
                // The culture is switched only around the call, so the request is built under it;
                // finally restores it even if the call throws, keeping later tests on the original
                // culture.
                CultureInfo.CurrentCulture = local;
                try
                {
                    // The eight arguments map in order to the eight element names asserted below.
                    // The null last argument is expected to go out as an empty string value.
                    result = new BlogService(remote.Url).GetPost(-42, "text", date, true, new byte[] { 1, 2, 3 },
                        new object[] { 1, "b" }, new Dictionary<string, object> { { "k", "v" } }, null);
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }

                Assert.Equal("POST", remote.Request.HttpMethod);
                Assert.Equal("text/xml", remote.Request.ContentType);
                XElement call = XDocument.Parse(remote.Body).Root;
                Assert.Equal("blog.getPost", (string)call.Element("methodName"));
                // Each param value must hold exactly one typed child; Single throws on zero or
                // several.
                XElement[] values = call.Element("params").Elements("param")
                    .Select(p => p.Element("value").Elements().Single()).ToArray();
                Assert.Equal(new[] { "int", "string", "dateTime.iso8601", "boolean", "base64", "array", "struct", "string" },
                    values.Select(v => v.Name.LocalName));
                // These checks require an ASCII hyphen and a colon time separator, so encoding
                // must ignore the local culture's minus sign and separator.
                Assert.Equal("-42", values[0].Value);
                Assert.Equal("20261214T10:30:00", values[2].Value);
                // A true boolean is written as 1, and the bytes 1, 2, 3 as base64 "AQID".
                Assert.Equal("1", values[3].Value);
                Assert.Equal("AQID", values[4].Value);
                Assert.Equal(new[] { "int", "string" },
                    values[5].Element("data").Elements("value").Select(v => v.Elements().Single().Name.LocalName));
                Assert.Equal("v", (string)values[6].Element("member").Element("value").Element("string"));
                Assert.Equal("", values[7].Value);

                // A struct decodes to a string-keyed dictionary, an int to a boxed int, base64 to
                // byte[] and an array to object[].
                IDictionary<string, object> post = Assert.IsAssignableFrom<IDictionary<string, object>>(result);
                Assert.Equal(7, post["id"]);
                Assert.Equal("Hello", post["title"]);
                Assert.Equal(date, post["date"]);
                Assert.Equal(true, post["draft"]);
                Assert.Equal(new byte[] { 1, 2, 3 }, post["data"]);
                object[] tags = Assert.IsType<object[]>(post["tags"]);
                Assert.Equal("a", tags[0]);
                Assert.Equal(2, ((IDictionary<string, object>)tags[1])["n"]);
            }
        }

        [Fact]
        public void FaultReplyRaisesFaultException()
        {
            // The fault value is a struct with faultCode and faultString members.
            string reply = "<methodResponse><fault><value><struct>"
                + "<member><name>faultCode</name><value><int>404</int></value></member>"
                + "<member><name>faultString</name><value><string>no such post</string></value></member>"
                + "</struct></value></fault></methodResponse>";
            using (RemoteHost remote = new RemoteHost(reply))
            {
                FaultException e = Assert.Throws<FaultException>(() => new BlogService(remote.Url).GetPost(9));

                // faultCode becomes FaultCode, and faultString becomes the exception's Message.
                Assert.Equal(404, e.FaultCode);
                Assert.Equal("no such post", e.Message);
            }
        }

        [Fact]
        public void BaseUrlAppSettingWinsOverUrl()
        {
            using (RemoteHost remote = new RemoteHost(Reply))
            {
                // The setting is written to the executable's config file, and RefreshSection drops
                // the cached section so that AppSettings reads the new value.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                config.AppSettings.Settings.Add("BaseUrl", remote.Url);
                config.Save();
                ConfigurationManager.RefreshSection("appSettings");
                try
                {
                    // The constructor URL names an unresolvable .invalid host, so reaching the
                    // listener at all shows the setting took effect.
                    Assert.Equal(1, new BlogService("http://unused.invalid/RPC2").GetPost());
                    Assert.Equal("/RPC2", remote.Request.Url.AbsolutePath);
                }
                finally
                {
                    // Removing the setting and refreshing again keeps it from redirecting later
                    // tests.
                    config.AppSettings.Settings.Remove("BaseUrl");
                    config.Save();
                    ConfigurationManager.RefreshSection("appSettings");
                }
            }
        }

        [Fact]
        public void CredentialsAuthenticateToTheHost()
        {
            // With challenge set, the first request, sent without Authorization, gets a 401 asking
            // for Basic, and RemoteHost keeps only the retried request.
            using (RemoteHost remote = new RemoteHost(Reply, challenge: true))
            {
                BlogService service = new BlogService(remote.Url);
                service.Credentials = new NetworkCredential("writer", "secret");

                Assert.Equal(1, service.GetPost());
                // The expected header is "Basic " followed by base64 of user and password joined
                // by a colon, encoded as UTF-8.
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("writer:secret")),
                    remote.Request.Headers["Authorization"]);
            }
        }

        [Fact]
        public void RequestGoesThroughTheProxy()
        {
            // A wildcard host lets the listener accept a request whose Host is the .invalid name.
            using (RemoteHost remote = new RemoteHost(Reply, host: "*"))
            {
                Uri listener = new Uri(remote.Url);
                // The target host cannot resolve, so the request can reach the listener only by
                // way of the proxy.
                BlogService service = new BlogService("http://blog.invalid:" + listener.Port + "/RPC2");
                // GetLeftPart(Authority) gives the listener's scheme, host and port as the proxy
                // address.
                service.Proxy = new WebProxy(listener.GetLeftPart(UriPartial.Authority));

                Assert.Equal(1, service.GetPost());
                // Through a proxy the request carries the full target URL, so the listener sees
                // the original host.
                Assert.Equal("blog.invalid", remote.Request.Url.Host);
            }
        }

        /// <summary>
        /// Each row gives the HTTP status, the reply, the exact exception type expected and, for
        /// two rows, the inner type. An int past Int32.MaxValue and a dashed dateTime fail while
        /// decoding, and the other rows fail on an empty response, a 500, a fault that is not a
        /// struct and a fault without faultString.
        /// </summary>
        [Theory]
        [InlineData(200, "<methodResponse><params><param><value><int>2147483648</int></value></param></params></methodResponse>",
            typeof(InvalidOperationException), typeof(OverflowException))]
        [InlineData(200, "<methodResponse><params><param><value><dateTime.iso8601>2026-12-14T10:30:00</dateTime.iso8601></value></param></params></methodResponse>",
            typeof(InvalidOperationException), typeof(FormatException))]
        [InlineData(200, "<methodResponse></methodResponse>", typeof(ArgumentOutOfRangeException), null)]
        [InlineData(500, Reply, typeof(WebException), null)]
        [InlineData(200, "<methodResponse><fault><value><string>boom</string></value></fault></methodResponse>",
            typeof(InvalidCastException), null)]
        [InlineData(200, "<methodResponse><fault><value><struct><member><name>faultCode</name><value><int>1</int></value></member></struct></value></fault></methodResponse>",
            typeof(KeyNotFoundException), null)]
        public void UnreadableReplyThrowsWithoutFaultException(int status, string reply, Type expected, Type inner)
        {
            using (RemoteHost remote = new RemoteHost(reply, status))
            {
                // Assert.Throws with a Type needs that exact type, not a subclass.
                Exception e = Assert.Throws(expected, () => new BlogService(remote.Url).GetPost());

                // A null inner type means that row does not check InnerException.
                if (inner != null)
                {
                    Assert.IsType(inner, e.InnerException);
                }
            }
        }
    }
}
