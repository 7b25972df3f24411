using System;
using System.Net;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    [Collection("device")]
    public class HttpRequestTests
    {
        [Fact]
        public void CallsWithoutASessionAndBadPasswordsFailAsTheClientReportsThem()
        {
            using var app = new PickingDevice();
            ((App)Xamarin.Forms.Application.Current).Timeout = 30;
            var defaults = new Uri(new Uri(app.Url), "web/v1/Users/Defaults");
            // Result wraps the failure in another exception, so the test checks its
            // InnerException.
            var refused = Assert.ThrowsAny<Exception>(() => new HttpRequest(defaults).GetAsync<object>().Result);
            Assert.IsType<PickingRemoteException>(refused.InnerException);
            var login = new Uri(new Uri(app.Url), "static/auth/j_spring_security_check");
            var bad = Assert.ThrowsAny<Exception>(() => new HttpRequest(login).Authenticate("admin", "wrong").Result);
            Assert.Equal("Authorization has failed", Assert.IsType<WebException>(bad.InnerException).Message);
            Assert.True(new HttpRequest(login).Authenticate("admin", "admin").Result);
            Assert.NotNull(new HttpRequest(defaults).GetAsync<object>().Result);
        }
    }
}
