/*
 * A fake HTTP handler stands in for the server: it keeps the text of the request body and answers
 * with a fixed reply. The test calls InvokeAsync with the request and response types and six
 * parameter values, then checks the delimited text that was sent and the values built from the
 * reply. The reply also carries a PT_UNKNOWN section, yet the result holds only the three table
 * parameters.
 */
using System.Net;
using System.Text;
using PellaLix.Session.http;
using SapWas;
using Vallalor.Babel;
using Xunit;

namespace Babel.Tests
{
    public class SapProtocolTests
    {
        private sealed class NoLog : ILoggingService
        {
            public void Debug(object callerInstance, string message, Exception exception = null, string memberName = "", int line = 0) { }
            public void Error(object callerInstance, string message, Exception exception, string memberName = "", int line = 0) { }
            public void LogFallbackError(string message) { }
        }

        private sealed class Sap : HttpMessageHandler
        {
            /// <summary>
            /// SendAsync fills Request with the last request body, and every call is answered with
            /// Reply.
            /// </summary>
            public string Request = string.Empty;
            public string Reply = string.Empty;

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The body is read to a string so the assertions can check it after the call
                // returns.
                Request = await request.Content!.ReadAsStringAsync(cancellationToken);
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(Reply, Encoding.UTF8, "text/plain") };
            }
        }

        [Fact]
        public async Task RequestIsSentAsDelimitedTextAndReplyFillsTheResponseInConstructorOrder()
        {
            var sap = new Sap
            {
                Reply = "^!!^Z_MCT_SOAP_GET_PLANT\r\n^^^^PT_PLANTDATA\r\n1000°°°Plant North°Hamburg°20457°Harbour Road 1°040 1°1000°1000°\r\n" +
                        "^^^^PT_UNKNOWN\r\nx°\r\n^^^^PT_RETURN\r\n"
            };
            var protocol = new SapHttpClientProtocol(new HttpClient(sap) { BaseAddress = new Uri("http://sap.test/mct/") }, new NoLog());
            // The return table is sent with its old row, yet result[1] is empty because the
            // reply's PT_RETURN section has no rows.
            var returns = new[] { new BAPIRET2 { TYPE = "W", MESSAGE = "old" } };

            // Values follow the request type's constructor order, and the empty second string is
            // left out of the request.
            object[] result = await protocol.InvokeAsync("Z_MCT_SOAP_GET_PLANT", typeof(Z_MCT_SOAP_GET_PLANTRequest), typeof(Z_MCT_SOAP_GET_PLANTResponse),
                new object[] { "1000", string.Empty, "S1", new ZMCT_S_PLANTDATA[0], returns, new ZMCT_S_STORAGE_LOCATION[0] });

            // Empty strings are left out; arrays send their header and one row per element, cells
            // in the order of the property names.
            Assert.StartsWith("^!!^Z_MCT_SOAP_GET_PLANT\r^^^^PI_PLANT\r1000°\r^^^^PI_SESSIONID\rS1°\r^^^^PT_PLANTDATA\r^^^^PT_RETURN\r", sap.Request);
            Assert.Contains("old°", sap.Request);
            Assert.EndsWith("^^^^PT_STORAGE_LOCATION\r!^^!\r", sap.Request);

            // Only the three table parameters come back, in the order plant data, return, storage
            // location.
            Assert.Equal(3, result.Length);
            var plants = Assert.IsType<ZMCT_S_PLANTDATA[]>(result[0]);
            Assert.Equal("Plant North", Assert.Single(plants).NAME1);
            Assert.Equal("Hamburg", plants[0].ORT01);
            Assert.Empty(Assert.IsType<BAPIRET2[]>(result[1]));
            Assert.Empty(Assert.IsType<ZMCT_S_STORAGE_LOCATION[]>(result[2]));
        }
    }
}
