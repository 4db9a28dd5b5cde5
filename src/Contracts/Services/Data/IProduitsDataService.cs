/*
 * Asynchronously returns Produit records for one string argument whose format the contract leaves
 * open.
 */
using Cyribex.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyribex.Contracts.Services.Data
{
    public interface IProduitsDataService
    {
        Task<IEnumerable<Produit>> GetProduitAsync(string argInput);
    }
}
