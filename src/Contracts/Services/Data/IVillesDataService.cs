/*
 * Asynchronously returns every Villes record; there is no filter parameter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyribex.Models;

namespace Cyribex.Contracts.Services.Data
{
    public interface IVillesDataService
    {
        Task<IEnumerable<Villes>> GetAllVillesAsync();
    }
}
