/*
 * HttpClient pipeline handler that puts a precomputed Basic Authorization header on each request
 * before it is sent, rather than waiting for the server to ask for credentials.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Session.http
{
    public class PreAuthenticateHandler : DelegatingHandler
    {
        private readonly string authHeaderValue;

        public PreAuthenticateHandler(string username, string password)
        {
            var credentials = $"{username}:{password}";
            authHeaderValue = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(credentials));
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            // An Authorization header set by the caller is kept; only requests without one get
            // these Basic credentials.
            if (!request.Headers.Contains("Authorization"))
                request.Headers.Authorization = AuthenticationHeaderValue.Parse(authHeaderValue);

            return await base
                .SendAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
