/*
 * Async access to stored history entries: list all, add one, and delete one by code, with success
 * reported as a bool.
 */
using Cyribex.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyribex.Contracts.Services.Data
{
    public interface IHistoriquesDataService
    {
        Task<IEnumerable<Historique>> GetAllHistoriquesAsync();
        Task AddHistoriqueAsync(Historique historique);
        Task<bool> DeleteHistoriqueAsync(string code);

    }
}
