// Stand-in for System.Web.Services (SoapHttpClientProtocol and the attributes wsdl.exe proxies use): a SOAP 1.1 client over HttpClient and XmlSerializer.
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace System.Web.Services
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class WebServiceBindingAttribute : Attribute
    {
        public WebServiceBindingAttribute() { }
        public WebServiceBindingAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public string Namespace { get; set; }
    }
}

namespace System.Web.Services.Description
{
    public enum SoapBindingUse { Default, Encoded, Literal }
}

namespace System.Web.Services.Protocols
{
    using System.Web.Services.Description;

    public enum SoapParameterStyle { Default, Bare, Wrapped }

    public enum SoapHeaderDirection { In = 1, Out = 2, InOut = 3, Fault = 4 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SoapDocumentMethodAttribute : Attribute
    {
        public SoapDocumentMethodAttribute() { }
        public SoapDocumentMethodAttribute(string action) { Action = action; }
        public string Action { get; set; }
        public string RequestNamespace { get; set; }
        public string ResponseNamespace { get; set; }
        public string RequestElementName { get; set; }
        public string ResponseElementName { get; set; }
        public SoapBindingUse Use { get; set; }
        public SoapParameterStyle ParameterStyle { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class SoapHeaderAttribute : Attribute
    {
        public SoapHeaderAttribute(string memberName) { MemberName = memberName; }
        public string MemberName { get; set; }
        public SoapHeaderDirection Direction { get; set; } = SoapHeaderDirection.In;
        public bool Required { get; set; } = true;
    }

    public abstract class SoapHeader
    {
        [XmlAttribute("mustUnderstand", Namespace = SoapHttpClientProtocol.SoapNs)]
        [DefaultValue(false)]
        public bool MustUnderstand { get; set; }
    }

    public class SoapException : Exception
    {
        public SoapException(string message, XmlQualifiedName code) : base(message) { Code = code; }
        public XmlQualifiedName Code { get; }
    }

    public class InvokeCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal InvokeCompletedEventArgs(object[] results, Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { Results = results; }
        public object[] Results { get; }
    }

    public class SoapHttpClientProtocol : Component
    {
        internal const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

        public string Url { get; set; }
        public int Timeout { get; set; } = 100000;
        /// <summary>
        /// UseDefaultCredentials, RequestEncoding and Credentials are only stored and no request
        /// uses them, while the real proxy sends the credentials and encodes the request with
        /// RequestEncoding.
        /// </summary>
        public bool UseDefaultCredentials { get; set; }
        public Text.Encoding RequestEncoding { get; set; }
        public Net.ICredentials Credentials { get; set; }

        protected object[] Invoke(string methodName, object[] parameters)
        {
            MethodInfo method = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == methodName && m.GetCustomAttribute<SoapDocumentMethodAttribute>() != null);
            var soap = method.GetCustomAttribute<SoapDocumentMethodAttribute>();
            var importer = new XmlReflectionImporter();
            var inParams = method.GetParameters().Where(p => !p.IsOut).ToArray();
            // The attribute's Use and ParameterStyle are ignored and the parameters always go as
            // one wrapped literal element, whereas the real class also handles bare and encoded
            // messages.
            var requestMapping = importer.ImportMembersMapping(soap.RequestElementName ?? methodName, soap.RequestNamespace,
                inParams.Select(p => Member(p.Name, p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType, p)).ToArray(), true);
            var outMembers = new[] { Member(methodName + "Result", method.ReturnType, method.ReturnParameter) }
                .Where(m => method.ReturnType != typeof(void))
                .Concat(method.GetParameters().Where(p => p.ParameterType.IsByRef).Select(p => Member(p.Name, p.ParameterType.GetElementType(), p))).ToArray();
            var responseMapping = importer.ImportMembersMapping(soap.ResponseElementName ?? methodName + "Response", soap.ResponseNamespace, outMembers, true);
            // Only In headers are sent, and headers marked Out are never read back from the
            // response into their members as the real class does.
            var headers = method.GetCustomAttributes<SoapHeaderAttribute>().Where(h => (h.Direction & SoapHeaderDirection.In) != 0)
                .Select(h => GetMemberValue(h.MemberName)).Where(v => v != null).ToArray();
            var serializers = XmlSerializer.FromMappings(new XmlMapping[] { requestMapping, responseMapping });

            string body;
            using (var sw = new Utf8StringWriter())
            {
                using (var w = XmlWriter.Create(sw, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    w.WriteStartDocument();
                    w.WriteStartElement("soap", "Envelope", SoapNs);
                    w.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                    w.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
                    if (headers.Length > 0)
                    {
                        w.WriteStartElement("Header", SoapNs);
                        foreach (var header in headers)
                            new XmlSerializer(header.GetType()).Serialize(w, header);
                        w.WriteEndElement();
                    }
                    w.WriteStartElement("Body", SoapNs);
                    serializers[0].Serialize(w, parameters);
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                body = sw.ToString();
            }

            using (var client = new HttpClient { Timeout = Timeout <= 0 ? Threading.Timeout.InfiniteTimeSpan : TimeSpan.FromMilliseconds(Timeout) })
            using (var request = new HttpRequestMessage(HttpMethod.Post, Url))
            {
                request.Content = new StringContent(body, Encoding.UTF8, "text/xml");
                request.Headers.TryAddWithoutValidation("SOAPAction", "\"" + soap.Action + "\"");
                HttpResponseMessage response;
                try { response = client.Send(request); }
                catch (Threading.Tasks.TaskCanceledException e) { throw new Net.WebException("The operation has timed out", e, Net.WebExceptionStatus.Timeout, null); }
                catch (Net.Http.HttpRequestException e) { throw new Net.WebException(e.Message, e, Net.WebExceptionStatus.ConnectFailure, null); }
                string text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                var doc = new XmlDocument();
                try { doc.LoadXml(text); }
                catch (XmlException) { throw new InvalidOperationException($"Client found response content type of '{response.Content.Headers.ContentType}', but expected 'text/xml'. ({(int)response.StatusCode})\n{text}"); }
                var ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("soap", SoapNs);
                var fault = doc.SelectSingleNode("/soap:Envelope/soap:Body/soap:Fault", ns);
                if (fault != null)
                {
                    var code = fault.SelectSingleNode("faultcode")?.InnerText ?? "";
                    // The fault's detail element is dropped, while the real SoapException also
                    // carries it as Detail.
                    throw new SoapException(fault.SelectSingleNode("faultstring")?.InnerText, new XmlQualifiedName(code.Contains(':') ? code.Substring(code.IndexOf(':') + 1) : code, SoapNs));
                }
                var resultElement = doc.SelectSingleNode("/soap:Envelope/soap:Body", ns)?.FirstChild;
                while (resultElement != null && resultElement.NodeType != XmlNodeType.Element) resultElement = resultElement.NextSibling;
                if (resultElement == null)
                    throw new InvalidOperationException($"Response has no SOAP body ({(int)response.StatusCode}).");
                using (var reader = new XmlNodeReader(resultElement))
                    return (object[])serializers[1].Deserialize(reader);
            }
        }

        protected void InvokeAsync(string methodName, object[] parameters, SendOrPostCallback callback, object userState)
        {
            var context = SynchronizationContext.Current;
            Threading.Tasks.Task.Run(() =>
            {
                object[] results = null; Exception error = null;
                try { results = Invoke(methodName, parameters); } catch (Exception e) { error = e; }
                var args = new InvokeCompletedEventArgs(results, error, false, userState);
                if (context != null) context.Post(callback, args); else callback(args);
            });
        }

        /// <summary>
        /// This does nothing, so a started call always runs to the end and reports Cancelled as
        /// false, whereas the real method cancels the pending call.
        /// </summary>
        public void CancelAsync(object userState) { }

        private object GetMemberValue(string name)
        {
            var type = GetType();
            var field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            return field != null ? field.GetValue(this) : type.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(this);
        }

        private static XmlReflectionMember Member(string name, Type type, ICustomAttributeProvider provider)
        {
            var attributes = new XmlAttributes(provider);
            return new XmlReflectionMember { MemberName = name, MemberType = type, XmlAttributes = attributes };
        }

        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
