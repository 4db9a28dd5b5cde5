/*
 * National rate: decimal weight, one result. International rate: weight as a string plus a country
 * id, several results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyribex.Models;

namespace Cyribex.Contracts.Services.Data
{
    public interface ITarifsDataService
    {
        Task<TarifNational> GetTarifNational(decimal poids);
        Task<IEnumerable<TarifInternational>> GetTarifInternational(string poids,int id_pays);

    }
}
