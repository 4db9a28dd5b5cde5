/*
 * Async source of the full list of Pays records, with no filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyribex.Models;

namespace Cyribex.Contracts.Services.Data
{
    public interface IPaysDataService
    {
        Task<IEnumerable<Pays>> GetAllPaysAsync();
    }
}
