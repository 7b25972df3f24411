/*
 * Tests the app's web service clients against a local HttpListener instead of the full test
 * server. Listen binds the listener to a free loopback port and answers each request with whatever
 * the test's callback returns, so every test scripts its own replies and can inspect what was
 * sent. The tests cover a REST client turning replies and status codes into ServiceResponse
 * values, the custom condition version check and version ordering, and a SOAP client for order
 * status.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices;
using OcService = Brironix.VelroDex.WebServices.Android.OrderConfirmationService;
using Xunit;

namespace VelroDex.Delivery.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Port 0 makes the OS pick a free port. The probe is stopped so HttpListener can bind the
        /// same port, and the background loop keeps answering until the listener is disposed.
        /// </summary>
        private static (HttpListener, string) Listen(Func<HttpListenerRequest, (int, string)> answer)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            string url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var (status, body) = answer(context.Request);
                    context.Response.StatusCode = status;
                    // A null body from the callback is sent as an empty reply.
                    var bytes = Encoding.UTF8.GetBytes(body ?? "");
                    // The reply type mirrors the request, so SOAP calls sent as text/xml get XML
                    // back and anything else gets JSON.
                    context.Response.ContentType = context.Request.ContentType?.StartsWith("text/xml") == true ? "text/xml; charset=utf-8" : "application/json";
                    await context.Response.OutputStream.WriteAsync(bytes);
                    context.Response.Close();
                }
            });
            return (listener, url);
        }

        [Fact]
        public void RestRepliesMapToServiceResponses()
        {
            // Only paths ending in /Branch/ answer with a branch; every other path gets a 404 with
            // a plain-text body.
            var (listener, url) = Listen(r => r.Url.AbsolutePath.EndsWith("/Branch/") ? (200, "{\"BranchID\":7,\"BranchName\":\"North\"}") : (404, "No such controller"));
            using (listener)
            {
                using (var http = new HttpRequestDependency().Create())
                {
                    http.SetUrl(url + "api/Branch/", 10);
                    var ok = http.InvokeMethod<Branch>("GET", "");
                    Assert.False(ok.HasErrors);
                    Assert.Equal("North", ok.Response.BranchName);
                }
                using (var http = new HttpRequestDependency().Create())
                {
                    http.SetUrl(url + "api/Journey/", 10);
                    // A 404 must come back as a response with HasErrors set, the default false
                    // result and the status code kept, not as an exception.
                    var missing = http.InvokeMethod<bool>("HEAD", "");
                    Assert.True(missing.HasErrors);
                    Assert.False(missing.Response);
                    Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
                }
            }
        }

        [Fact]
        public void CustomConditionsOnlyTakeKnownCompatibilityVersions()
        {
            // A known compatibility version is accepted and kept as Version; a version outside the
            // known ones throws InvalidOperationException.
            var condition = new VelroDexMobileCustomCondition("{76C5AC33-834C-4FA7-942E-244F29AED8D2}", s => new ServiceResponse<bool>());
            Assert.Equal("{76C5AC33-834C-4FA7-942E-244F29AED8D2}", condition.Version);
            Assert.Throws<InvalidOperationException>(() => new VelroDexMobileCustomCondition("{00000000-0000-0000-0000-000000000000}", s => null));
            // The versions are expected to compare part by part, since as strings "5.0.100" would
            // sort before "5.0.71".
            Assert.True(new WebTrackVersion("5.0.100") >= new WebTrackVersion("5.0.71"));
        }

        [Fact]
        public void OrderStatusTravelsAsSoapWithTheAuthenticationHeader()
        {
            // The callback stores the raw request body here so the test can check the SOAP
            // envelope afterwards.
            string seen = null;
            var (listener, url) = Listen(r =>
            {
                seen = new StreamReader(r.InputStream).ReadToEnd();
                // The scripted reply is an Error result, so the test checks that the client hands
                // back the server's error code and message instead of failing.
                return (200, "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<SetOrderStatusWithUserIdResponse xmlns=\"http://velroDex.example/\"><SetOrderStatusWithUserIdResult><ResultCode>Error</ResultCode><ErrorMessage>Order is not marked as picked yet.</ErrorMessage></SetOrderStatusWithUserIdResult></SetOrderStatusWithUserIdResponse></soap:Body></soap:Envelope>");
            });
            using (listener)
            {
                var service = new OcService.OrderConfirmationService { Url = url + "orderConfirmationService.asmx" };
                service.AuthenticationHeaderValue = new OcService.AuthenticationHeader { ClientId = "MDA", UserId = 3, Token = new OcService.AuthenticationToken { Value = "tok" } };
                var result = service.SetOrderStatusWithUserId(1001, true, false, 3);
                Assert.Equal(OcService.WebServiceResultCode.Error, result.ResultCode);
                Assert.Equal("Order is not marked as picked yet.", result.ErrorMessage);
                // The body must name the parameter orderNumber and carry the header's token value.
                Assert.Contains("<orderNumber>1001</orderNumber>", seen);
                Assert.Contains("<Value>tok</Value>", seen);
            }
        }
    }
}
