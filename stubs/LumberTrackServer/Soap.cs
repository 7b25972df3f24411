// Stand-in for the SOAP MobileService (LumberTrackServices/MobileService.asmx), SOAP 1.1, document/literal wrapped.
// Namespace: http://webtrack.example/   (SOAPAction "http://webtrack.example/<Operation>")
// Header:    <WebTrackAuthenticationHeader xmlns="http://webtrack.example/"><Buffer>base64</Buffer></WebTrackAuthenticationHeader> (accepted, not read)
// Operations (request element = operation name, reply element = <Operation>Response holding <Operation>Result):
//   RegisterMACAddress(appName, macAddress) -> RegisterMACAddressResult: string, always "FALSE" (device not licensed)
//   PushTransferDataFile(appArea, fileName, fileData: base64Binary) -> empty PushTransferDataFileResponse; the file is stored
//   PullTransferDataFile(appArea, fileName) -> PullTransferDataFileResult: base64Binary; a missing file gives a soap:Fault "Could not find file ..."
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace LumberTrackServer
{
    public static class Soap
    {
        const string Ns = "http://webtrack.example/";
        static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";

        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/LumberTrackServices/MobileService.asmx", async (HttpContext ctx) =>
            {
                XElement op;
                try { op = XDocument.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync()).Root?.Element(Env + "Body")?.Elements().FirstOrDefault(); }
                catch (System.Xml.XmlException) { op = null; }
                if (op == null) return Fault("Request format is invalid.", "soap:Client");
                string Arg(string name) => op.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value ?? "";
                string name = op.Name.LocalName;
                lock (store.Lock)
                {
                    switch (name)
                    {
                        case "RegisterMACAddress":
                            return Reply(name, "FALSE");
                        case "PushTransferDataFile":
                            byte[] data;
                            try { data = Convert.FromBase64String(Arg("fileData")); } catch (FormatException) { return Fault("fileData is not base64.", "soap:Client"); }
                            store.A("files").OfType<JObject>().Where(f => (string)f["appArea"] == Arg("appArea") && (string)f["fileName"] == Arg("fileName")).ToList().ForEach(f => f.Remove());
                            store.A("files").Add(new JObject { ["appArea"] = Arg("appArea"), ["fileName"] = Arg("fileName"), ["size"] = data.Length, ["fileData"] = Convert.ToBase64String(data), ["received"] = DateTime.Now.ToString("s") });
                            return Reply(name, null);
                        case "PullTransferDataFile":
                            var file = store.A("files").OfType<JObject>().LastOrDefault(f => (string)f["appArea"] == Arg("appArea") && (string)f["fileName"] == Arg("fileName"));
                            return file == null ? Fault($"Could not find file '{Arg("appArea")}/{Arg("fileName")}'.", "soap:Server") : Reply(name, (string)file["fileData"]);
                        default:
                            return Fault($"Server did not recognize the value of HTTP Header SOAPAction: {Ns}{name}.", "soap:Client");
                    }
                }
            });
        }

        static string Envelope(string body) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + body + "</soap:Body></soap:Envelope>";

        static IResult Reply(string op, string result) => Results.Content(Envelope(result == null
            ? $"<{op}Response xmlns=\"{Ns}\" />"
            : $"<{op}Response xmlns=\"{Ns}\"><{op}Result>{SecurityElement.Escape(result)}</{op}Result></{op}Response>"), "text/xml; charset=utf-8");

        static IResult Fault(string message, string code) => Results.Content(Envelope(
            $"<soap:Fault><faultcode>{code}</faultcode><faultstring>{SecurityElement.Escape(message)}</faultstring><detail /></soap:Fault>"), "text/xml; charset=utf-8", null, 500);
    }
}
