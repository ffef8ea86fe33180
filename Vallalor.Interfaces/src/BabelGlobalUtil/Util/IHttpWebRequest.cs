/*
 * Abstraction over an HTTP request: the caller sets the method, content type, credentials,
 * redirect and certificate-validation behaviour, then awaits GetResponseAsync for an
 * HttpWebResponse.
 */
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;

namespace BabelGlobalUtil.Util
{
    public interface IHttpWebRequest
    {
        ICredentials Credentials { get; set; }
        RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; set; }
        string Method { get; set; }

        string ContentType { get; set; }
        bool AllowAutoRedirect { get; set; }

        Task<HttpWebResponse> GetResponseAsync();
    }
}
