using System;

namespace Cyribex.Exceptions
{
    /// <summary>
    /// The server refused the request as unauthorised (401) or forbidden (403).
    /// </summary>
    public class ServiceAuthenticationException : Exception
    {
        public ServiceAuthenticationException(string content) : base(content)
        {
        }
    }
}
