/*
 * Downloads the country list from the web API and caches it briefly under AllPays, serving later
 * calls from the cache until it expires. The cache stores the list unsorted, and each return sorts
 * it by name.
 */
using Akavache;
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services.Data;
using Cyribex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Cyribex.Services.Data
{
    public class PaysDataService : BaseService, IPaysDataService
    {
        private readonly IGenericRepository _genericRepository;

        public PaysDataService(IGenericRepository genericRepository, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
        }
        /// <summary>
        /// Countries are cached for 20 seconds; a fresh download and a cached list are both sorted
        /// by nompays.
        /// </summary>
        public async Task<IEnumerable<Pays>> GetAllPaysAsync()
        {
            try
            {
                // A missing or expired entry yields null and falls through to the download.
                var result = await GetFromCache<List<Pays>>("AllPays");

                if (result != null)
                {
                    // OrderBy is deferred, so the list is sorted again each time the caller
                    // enumerates the result.
                    return result.OrderBy(x => x.nompays);
                }

                UriBuilder builder = new UriBuilder("http://postal-service.example/")
                {
                    Path = "api/common/GetPays",
                };

                string response = await _genericRepository.GetAsync<List<responsePays>>(builder.ToString(), "");

                // The body is a single wrapper object whose Pays property holds the list; only
                // that list is cached and returned.
                var responses = JsonConvert.DeserializeObject<responsePays>(response);

                await Cache.InsertObject("AllPays", responses.Pays, DateTimeOffset.Now.AddSeconds(20)).GetAwaiter();

                return responses.Pays.OrderBy(x => x.nompays);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
