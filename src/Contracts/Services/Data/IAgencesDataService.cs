/*
 * Async agency lookups: every agency, the agencies of one city by name, or a single agency by its
 * code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyribex.Models;

namespace Cyribex.Contracts.Services.Data
{
    public interface IAgencesDataService
    {
        Task<IEnumerable<GpsAgence>> GetAllAgencesAsync();

        Task<IEnumerable<GpsAgence>> GetAgencesByVilleAgence(string ville);
        Task<GpsAgence> GetAgencesByCodeAgence(string code);
    }
}
