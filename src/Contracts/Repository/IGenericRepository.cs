/*
 * Async get, post, put and delete on a uri with an optional auth token. GetAsync returns a raw
 * string, not T, and PostAsync<T, R> returns an R.
 */
using System.Threading.Tasks;

namespace Cyribex.Contracts.Repository
{
    public interface IGenericRepository
    {
        Task<string> GetAsync<T>(string uri, string authToken = "");
        Task<T> PostAsync<T>(string uri, T data, string authToken = "");
        Task<T> PutAsync<T>(string uri, T data, string authToken = "");
        Task DeleteAsync(string uri, string authToken = "");
        Task<R> PostAsync<T, R>(string uri, T data, string authToken = "");
    }
}
