/*
 * Factory contract that turns a URL string into an IHttpWebRequest.
 */
using BabelGlobalUtil.Util;

namespace BabelGlobalInterface
{
    public interface IWebRequestFactory
    {
        IHttpWebRequest Create(string url);
    }
}
