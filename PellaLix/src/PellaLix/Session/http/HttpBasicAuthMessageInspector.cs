/*
 * WCF client message inspector that stamps every outgoing SOAP request with a fixed HTTP Basic
 * Authorization header, built once from the given user name and password.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;

namespace PellaLix.Session.http
{
    public class HttpBasicAuthMessageInspector : IClientMessageInspector
    {
        private readonly string authHeader;

        public HttpBasicAuthMessageInspector(string username, string password)
        {
            var credentials = $"{username}:{password}";
            // Example: "user" and "pw" give "Basic dXNlcjpwdw=="; characters outside ASCII become
            // '?' before encoding.
            authHeader = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(credentials));
        }

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            // HTTP-Request-Properties ist Pflicht - in einigen Runtimes fehlt sie sonst!
            if (!request.Properties.ContainsKey(HttpRequestMessageProperty.Name))
            {
                // Without this property there are no HTTP headers to set, so one is created when
                // it is absent.
                request.Properties.Add(HttpRequestMessageProperty.Name, new HttpRequestMessageProperty());
            }

            var httpRequest = (HttpRequestMessageProperty)request.Properties[HttpRequestMessageProperty.Name];
            // The assignment replaces any Authorization header that is already present.
            httpRequest.Headers["Authorization"] = authHeader;

            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // Nothing needed here.
        }
    }
}
