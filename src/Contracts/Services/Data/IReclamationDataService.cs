/*
 * Sends a reclamation as an untyped JSON object and returns a bool result.
 */
using System.Threading.Tasks;
using Cyribex.Models;
using Newtonsoft.Json.Linq;

namespace Cyribex.Contracts.Services.Data
{
    public interface IReclamationDataService
    {
        Task<bool> SendReclamationAsync(JObject data);
    }
}
