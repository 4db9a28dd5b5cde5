/*
 * Sends HTTP requests through a fresh HttpClient per call, each built by CreateHttpClient with an
 * optional Bearer token. The GET, POST and PUT methods run the request under a Polly policy that
 * retries only when a WebException is thrown, waiting 2, 4, 8, 16 and 32 seconds across its five
 * retries. Every HttpClient routes through ApiUrlHandler, which can redirect each request to the
 * address held in the CYRIBEX_API_URL environment variable. GetAsync returns the body as text,
 * while the POST and PUT methods turn JSON bodies into objects with Json.NET. Non-success statuses
 * become HttpRequestExceptionEx, and the POST and PUT methods first map 401 and 403 to
 * ServiceAuthenticationException.
 */
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services;
using Cyribex.Exceptions;
using Cyribex.Utility;
using Newtonsoft.Json;
using Polly;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Cyribex.Repository
{
  public class GenericRepository : IGenericRepository
  {
    /// <summary>
    /// The type argument T plays no part here, so callers get the raw string and deserialize it
    /// themselves.
    /// </summary>
    public async Task<string> GetAsync<T>(string uri, string authToken = "")
    {
      try
      {
        HttpClient httpClient = CreateHttpClient(uri, authToken);

        var jsonResult = string.Empty;

        // The delay is 2 to the power of the attempt number, so all six tries can take up to 62
        // seconds in waiting alone; other exception types fail at once.
        HttpResponseMessage response = await
           Policy
           .Handle<WebException>((ex) => true)
          .WaitAndRetryAsync(
                retryCount: 5,
                sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))

           .ExecuteAsync(async () =>
           {
             return await httpClient.GetAsync(uri);
           });

        if (response.IsSuccessStatusCode)
        {
          jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

          StringBuilder jsonResult2 = new StringBuilder(jsonResult);

          // Strips the string element wrapper that an XML-serializing service puts around the
          // JSON; Replace removes every match, including any inside the payload.
          jsonResult2.Replace("<string xmlns=\"http://schemas.microsoft.com/2003/10/Serialization/\">", "");
          jsonResult2.Replace("</string>", "");

          return jsonResult2.ToString();
        }
        else
        {
          // jsonResult is still empty at this point, since the body is read only on success.
          throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
        }
      }
      catch (Exception)
      {
        throw;
      }

    }

    /// <summary>
    /// The same object type is sent and expected back; use the two-type overload when the reply
    /// differs.
    /// </summary>
    public async Task<T> PostAsync<T>(string uri, T data, string authToken = "")
    {
      try
      {
        HttpClient httpClient = CreateHttpClient(uri, authToken);

        // The data is serialized once before the retry loop, so every attempt reuses the same
        // content instance.
        var content = new StringContent(JsonConvert.SerializeObject(data));
        content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");
        var jsonResult = string.Empty;

        HttpResponseMessage response = await
            Policy
            .Handle<WebException>((ex) => true)
           .WaitAndRetryAsync(
                 retryCount: 5,
                 sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))

            .ExecuteAsync(async () =>
            {
              return await httpClient.PostAsync(uri, content);
            });

        if (response.IsSuccessStatusCode)
        {
          jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

          return JsonConvert.DeserializeObject<T>(jsonResult);
        }

        // Here jsonResult is still empty, since the body is read only in the success branch above.
        if (response.StatusCode == HttpStatusCode.Forbidden
            || response.StatusCode == HttpStatusCode.Unauthorized)
        {
          throw new ServiceAuthenticationException(jsonResult);
        }

        throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Serializes a T and deserializes the reply as TR; otherwise this follows PostAsync&lt;T&gt;
    /// step for step.
    /// </summary>
    public async Task<TR> PostAsync<T, TR>(string uri, T data, string authToken = "")
    {
      try
      {
        HttpClient httpClient = CreateHttpClient(uri, authToken);

        var content = new StringContent(JsonConvert.SerializeObject(data));
        content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");
        var jsonResult = string.Empty;

        HttpResponseMessage response = await
         Policy
         .Handle<WebException>((ex) => true)
        .WaitAndRetryAsync(
              retryCount: 5,
              sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))

         .ExecuteAsync(async () =>
         {
           return await httpClient.PostAsync(uri, content);
         });

        if (response.IsSuccessStatusCode)
        {
          jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

          return JsonConvert.DeserializeObject<TR>(jsonResult);
        }

        if (response.StatusCode == HttpStatusCode.Forbidden
            || response.StatusCode == HttpStatusCode.Unauthorized)
        {
          throw new ServiceAuthenticationException(jsonResult);
        }

        throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// PUT counterpart of PostAsync&lt;T&gt;, with the same retry, status mapping and
    /// deserialization of the reply into T.
    /// </summary>
    public async Task<T> PutAsync<T>(string uri, T data, string authToken = "")
    {
      try
      {
        HttpClient httpClient = CreateHttpClient(uri, authToken);

        var content = new StringContent(JsonConvert.SerializeObject(data));
        content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");
        var jsonResult = string.Empty;

        HttpResponseMessage response = await
         Policy
         .Handle<WebException>((ex) => true)
        .WaitAndRetryAsync(
              retryCount: 5,
              sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))

         .ExecuteAsync(async () =>
         {
           return await httpClient.PutAsync(uri, content);
         });

        if (response.IsSuccessStatusCode)
        {
          jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

          return JsonConvert.DeserializeObject<T>(jsonResult);
        }

        if (response.StatusCode == HttpStatusCode.Forbidden
            || response.StatusCode == HttpStatusCode.Unauthorized)
        {
          throw new ServiceAuthenticationException(jsonResult);
        }

        throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// No retry policy and no status check, so a failed status code returns quietly, and only
    /// transport errors surface.
    /// </summary>
    public async Task DeleteAsync(string uri, string authToken = "")
    {
      HttpClient httpClient = CreateHttpClient(uri, authToken);

      await httpClient.DeleteAsync(uri);
    }

    /// <summary>
    /// The uri becomes the client's BaseAddress and must be absolute, or the Uri constructor
    /// throws; a token given is sent as a Bearer authorization header.
    /// </summary>
    private HttpClient CreateHttpClient(string uri, string authToken)
    {
      // A new HttpClient and handler chain are created on every call and never disposed here.
      var httpClient = new HttpClient(new ApiUrlHandler()) { BaseAddress = new System.Uri(uri) };

      // Clearing Accept sends no Accept header unless a caller adds one later.
      httpClient.DefaultRequestHeaders.Accept.Clear();
      if (!string.IsNullOrEmpty(authToken))
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
      return httpClient;
    }

    /// <summary>
    /// When the CYRIBEX_API_URL setting is present, each request goes to that address with its own
    /// path and query.
    /// </summary>
    private class ApiUrlHandler : DelegatingHandler
    {
      public ApiUrlHandler() : base(new HttpClientHandler())
      {
      }

      protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
      {
        // The setting is read on every send, so changing it takes effect on the next request.
        var apiUrl = Environment.GetEnvironmentVariable("CYRIBEX_API_URL");
        if (!string.IsNullOrEmpty(apiUrl))
          request.RequestUri = new Uri(new Uri(apiUrl), request.RequestUri.PathAndQuery);
        return base.SendAsync(request, cancellationToken);
      }
    }
  }
}
