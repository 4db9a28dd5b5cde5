using System.Net;
using System.Net.Http;

namespace Cyribex.Exceptions
{
    /// <summary>
    /// An HTTP failure that keeps the response's status code.
    /// </summary>
    public class HttpRequestExceptionEx : HttpRequestException
    {
        public HttpStatusCode HttpCode { get; }

        public HttpRequestExceptionEx(HttpStatusCode code, string message) : base(message)
        {
            HttpCode = code;
        }
    }
}
