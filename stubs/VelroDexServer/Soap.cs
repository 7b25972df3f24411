// Stand-in for the VelroDex ASMX services (SOAP 1.1, document/literal wrapped, namespace http://velroDex.example/), at any
// path ending in the service file name:
//   orderConfirmationService.asmx: SetOrderStatusWithUserId(orderNumber, markAsDelivered, markAsPodReturned, userId),
//     AddTypedConfirmationImage(orderNumber, userId, timestampCreation, fileExtension, imageIntent, imageData),
//     SetOrderLocation(orderNumber, latitude, longitude, userId) -> WebServiceCallResult; GetConfigurationSetting(settingName) -> ...OfString
//   DocumentService.asmx: AddTypedConfirmationImage(documentType, documentNumber, userId, timestampCreation, fileExtension, imageIntent, imageData)
//   VelroDexSettingsService.asmx: GetScanTrackDocumentTypes() -> WebServiceCallResultOfListOfScanTrackDocumentType
// Each call carries <AuthenticationHeader><ClientId/><Token><Value/></Token><UserId/></AuthenticationHeader>; without a
// token from the login the result is ResultCode AuthenticationRequired.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using static VelroDexServer.Store;

namespace VelroDexServer
{
    public static class Soap
    {
        const string Ns = "http://velroDex.example/";
        static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/", V = Ns;
        static readonly string[] Services = { "orderConfirmationService.asmx", "DocumentService.asmx", "VelroDexSettingsService.asmx" };
        static readonly string[] DocumentTypes = { "Undefined", "InterimStatement", "Statement", "StatementImages", "Order", "Quote", "Invoice", "CreditNote", "PurchaseOrder", "StockTransfer", "WorksOrder", "CustomerReturn", "SupplierReturn", "JourneyManifest", "ExternalDocument" };
        static readonly string[] Ops = { "orderconfirmationservice/setorderstatuswithuserid", "orderconfirmationservice/setorderlocation", "orderconfirmationservice/addtypedconfirmationimage",
            "orderconfirmationservice/getconfigurationsetting", "documentservice/addtypedconfirmationimage", "velrodexsettingsservice/getscantrackdocumenttypes" };
        static readonly string[] DocTypeFields = { "ScanTrackDocTypeID", "Name", "BarcodePrefix", "DefaultDocument", "ExtApprovalAction", "ObjectType", "ExtLinkTypeID", "HasBarcode", "Prompt1", "Prompt2", "SubFolder" };

        public static void Map(WebApplication app, Store store)
        {
            app.Use(async (ctx, next) =>
            {
                var service = Services.FirstOrDefault(s => (ctx.Request.Path.Value ?? "").EndsWith("/" + s, StringComparison.OrdinalIgnoreCase));
                if (service == null) { await next(); return; }
                IResult result;
                if (ctx.Request.Method != "POST") result = Results.Content($"<html><body>{service}</body></html>", "text/html");
                else
                {
                    XElement root;
                    try { root = XDocument.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync()).Root; } catch (XmlException) { root = null; }
                    lock (store.Lock) result = Call(store, service, root);
                }
                await result.ExecuteAsync(ctx);
            });
        }

        static IResult Call(Store store, string service, XElement root)
        {
            var op = root?.Element(Env + "Body")?.Elements().FirstOrDefault();
            if (op == null) return Fault("Request format is invalid.", "soap:Client");
            string Arg(string n) => op.Element(V + n)?.Value ?? "";
            int Int(string n) => int.TryParse(Arg(n), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;
            double Dbl(string n) => double.TryParse(Arg(n), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
            bool Bool(string n) => Arg(n) == "true" || Arg(n) == "1";
            var head = root.Element(Env + "Header")?.Element(V + "AuthenticationHeader");
            int user = store.UserOfToken(head?.Element(V + "Token")?.Element(V + "Value")?.Value, int.TryParse(head?.Element(V + "UserId")?.Value, out var u) ? u : 0);
            string name = op.Name.LocalName, key = (service.Split('.')[0] + "/" + name).ToLowerInvariant();
            if (!Ops.Contains(key)) return Fault($"Server did not recognize the value of HTTP Header SOAPAction: {Ns}{name}.", "soap:Client");
            if (user == 0) return Result(name, "AuthenticationRequired", "Authentication required: sign in first.", "");
            string error;
            switch (key)
            {
                case "orderconfirmationservice/setorderstatuswithuserid":
                    return Reply(name, store.SetStatus(Int("orderNumber"), Bool("markAsDelivered") ? true : null, Bool("markAsPodReturned") ? true : null, Int("userId"), null, false));
                case "orderconfirmationservice/setorderlocation":
                    return Reply(name, store.SetLocation(Int("orderNumber"), Dbl("latitude"), Dbl("longitude"), Int("userId")));
                case "orderconfirmationservice/addtypedconfirmationimage":
                case "documentservice/addtypedconfirmationimage":
                    var type = Arg("documentType") == "" ? 4 : Arg("documentType") == "PickingNote" ? 99 : Array.IndexOf(DocumentTypes, Arg("documentType"));
                    store.AddImage(new JObject { ["DocumentType"] = type, ["OrderNumber"] = Arg("orderNumber") == "" ? Arg("documentNumber") : Arg("orderNumber"), ["TimestampCreation"] = Arg("timestampCreation"),
                        ["FileExtension"] = Arg("fileExtension"), ["ImageIntent"] = Arg("imageIntent"), ["ImageData"] = Arg("imageData") }, Int("userId"), out error);
                    return Reply(name, error);
                case "orderconfirmationservice/getconfigurationsetting":
                    var value = S(store.Setting(Arg("settingName")), "Value");
                    return Reply(name, value == null ? $"Setting {Arg("settingName")} does not exist." : null, value == null ? "" : $"<Value>{SecurityElement.Escape(value)}</Value>");
                default: // velrodexsettingsservice/getscantrackdocumenttypes
                    var list = string.Concat(store.All("documentTypes").Select(d => "<ScanTrackDocumentType>" + string.Concat(DocTypeFields.Where(f => S(d, f) != null)
                        .Select(f => $"<{f}>{(Get(d, f).Type == JTokenType.Boolean ? S(d, f).ToLowerInvariant() : SecurityElement.Escape(S(d, f)))}</{f}>")) + "</ScanTrackDocumentType>"));
                    return Reply(name, null, $"<Value>{list}</Value>");
            }
        }

        static IResult Reply(string op, string error, string extra = "") => Result(op, error == null ? "OK" : "Error", error, extra);

        static IResult Result(string op, string code, string error, string extra) => Results.Content(Envelope(
            $"<{op}Response xmlns=\"{Ns}\"><{op}Result><ResultCode>{code}</ResultCode>{(error == null ? "" : $"<ErrorMessage>{SecurityElement.Escape(error)}</ErrorMessage>")}{extra}</{op}Result></{op}Response>"), "text/xml; charset=utf-8");

        static string Envelope(string body) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + body + "</soap:Body></soap:Envelope>";

        static IResult Fault(string message, string code) => Results.Content(Envelope(
            $"<soap:Fault><faultcode>{code}</faultcode><faultstring>{SecurityElement.Escape(message)}</faultstring><detail /></soap:Fault>"), "text/xml; charset=utf-8", null, 500);
    }
}
