/*
 * Talks to the history endpoints of the web API: it fetches the history entries for a list of
 * codes held in the local cache, adds one entry, and deletes one by code. Fetching reads the
 * cached code list but never writes it, while deleting removes the code from that list only after
 * the server confirms the delete. Every method rethrows any failure to the caller.
 */
using Akavache;
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services.Data;
using Cyribex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyribex.Services.Data
{
    public class HistoriquesDataService : BaseService, IHistoriquesDataService
    {
        private readonly IGenericRepository _genericRepository;

        public HistoriquesDataService(IGenericRepository genericRepository, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
        }
        public async Task<IEnumerable<Historique>> GetAllHistoriquesAsync()
        {
            try
            {
                // Null when the cache has no code list; the null is then posted as is, and no
                // request is skipped.
                var historicCodes = await GetFromCache<List<string>>("HistoricCodes");

                UriBuilder builder = new UriBuilder("http://postal-service.example/")
                {
                    Path = "api/historique/get"
                };

                // The server chooses which entries to return for the posted codes, and the result
                // is not cached.
                return await _genericRepository.PostAsync<List<string>, List<Historique>>(builder.ToString(), historicCodes, "");

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task AddHistoriqueAsync(Historique historique)
        {
            try
            {
                UriBuilder builder = new UriBuilder("http://postal-service.example/")
                {
                    Path = "api/historique/add"
                };

                // Awaited, so the method ends with the post and its failures reach the caller's task.
                await _genericRepository.PostAsync<Historique>(builder.ToString(),historique, "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<bool> DeleteHistoriqueAsync(string code)
        {
            try
            {
                UriBuilder builder = new UriBuilder("http://postal-service.example/")
                {
                    Path = "api/historique/delete"
                };

                // Only Code is set on the posted object; its other fields keep their defaults.
                var historique = new Historique { Code = code};
                var resp = await _genericRepository.PostAsync<Historique, bool>(builder.ToString(), historique, "");

                // A false reply leaves the cached code list untouched, so the local list changes
                // only after a confirmed delete.
                if (!resp)
                {
                    return false;
                }

                var listeCodes = await GetFromCache<List<string>>("HistoricCodes");
                // The match ignores case, so a code stored with different casing is removed too.
                if (listeCodes != null && listeCodes.Any(c => c.Equals(code, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Only the first match is removed, so with AB1 and ab1 cached, deleting Ab1
                    // removes AB1 and keeps ab1.
                    listeCodes.Remove(listeCodes.First(c => c.Equals(code, StringComparison.InvariantCultureIgnoreCase)));
                    // The trimmed list is written back under the same key with a one-year expiry.
                    Cache.InsertObject("HistoricCodes", listeCodes, DateTimeOffset.Now.AddYears(1));
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
