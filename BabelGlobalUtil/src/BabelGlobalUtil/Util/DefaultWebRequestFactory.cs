/*
 * Builds a new HttpWebRequest for each URL and returns it wrapped; a URL with a non-HTTP scheme
 * fails the cast.
 */
using System.Net;
using BabelGlobalInterface;

namespace BabelGlobalUtil.Util
{
    public class DefaultWebRequestFactory : IWebRequestFactory
    {
        public IHttpWebRequest Create(string requestUrl)
        {
            var baseReq = (HttpWebRequest)WebRequest.Create(requestUrl);
            return new HttpWebRequestWrapper(baseReq);
        }
    }
}
