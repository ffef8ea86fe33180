/*
 * Adapts an HttpWebRequest to IHttpWebRequest. Every property reads and writes straight through to
 * the wrapped request, which holds all the state, and the response call awaits the wrapped
 * request's own.
 */
using System.Net;
using System.Net.Security;

namespace BabelGlobalUtil.Util
{
    public class HttpWebRequestWrapper : IHttpWebRequest
    {
        private readonly HttpWebRequest inner;

        public HttpWebRequestWrapper(HttpWebRequest inner)
        {
            this.inner = inner;
        }
        public ICredentials? Credentials
        {
            get => this.inner.Credentials;
            set => this.inner.Credentials = value;
        }

        public RemoteCertificateValidationCallback? ServerCertificateValidationCallback
        {
            get => this.inner.ServerCertificateValidationCallback;
            set => this.inner.ServerCertificateValidationCallback = value;
        }

        public string Method
        {
            get => this.inner.Method;
            set => this.inner.Method = value;
        }

        public bool AllowAutoRedirect
        {
            get => this.inner.AllowAutoRedirect;
            set => this.inner.AllowAutoRedirect = value;
        }

        public string ContentType
        {
            get => this.inner.ContentType;
            set => this.inner.ContentType = value;
        }

        public async Task<HttpWebResponse> GetResponseAsync()
        {
            // The cast holds for http and https requests, and a non-success status code arrives as
            // a WebException from the awaited call rather than as a returned response.
            return (HttpWebResponse)await this.inner.GetResponseAsync();
        }
    }
}
