/*
 * Loads the list of agencies from the web API, keeps it in the blob cache for 20 seconds, and
 * answers lookups by agency code or by city by filtering that list in memory. Both lookups call
 * GetAllAgencesAsync, so they cost a network round trip only when the cached list is missing or
 * expired. ItemEqualityComparer lets the city lookup drop agencies that share a code.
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
    public class AgencesDataService : BaseService, IAgencesDataService
       
    {
        private readonly IGenericRepository _genericRepository;

        public AgencesDataService(IGenericRepository genericRepository, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
        }
        public async Task<IEnumerable<GpsAgence>> GetAllAgencesAsync()
        {
            try
            {
                // A null result means the key was absent, which leads to a download. An empty list
                // stored earlier is returned as is.
                var result = await GetFromCache<List<GpsAgence>>("AllAgences");

                if (result != null)
                {
                    return result;
                }

                UriBuilder builder = new UriBuilder("http://postal-service.example/")
                {
                    Path = "api/common/GetAgences",
                };

               
                
                // The repository hands back the raw response body, which is parsed here rather
                // than by the repository.
                string response = await _genericRepository.GetAsync<List<GpsAgence>>(builder.ToString(), "");

                var responses = JsonConvert.DeserializeObject<List<GpsAgence>>(response);

                // Entries expire after 20 seconds, so server-side changes show up within that
                // window.
                await Cache.InsertObject("AllAgences", responses, DateTimeOffset.Now.AddSeconds(20)).GetAwaiter();

                return responses;

            }
            catch (Exception ex)
            {
                
                throw ex;
            }
        }

        public async Task<GpsAgence> GetAgencesByCodeAgence(string code)
        {

            var res = await GetAllAgencesAsync();
            // Exact, case-sensitive match on Codeagence; returns null when no agency has that
            // code.
            return res.Where(x => x.Codeagence == code).FirstOrDefault();
            
        }
        public async Task<IEnumerable<GpsAgence>> GetAgencesByVilleAgence(string ville)
        {

            var res = await GetAllAgencesAsync();
            // The city match ignores case. Distinct keeps the first agency for each code, so
            // entries with codes A1, A1, B2 in that order give two results.
            return res.Where(x => x.nom_site_bam.Equals(ville, StringComparison.InvariantCultureIgnoreCase)).Distinct(new ItemEqualityComparer()).ToList();

        }

    }

    //Classe permettant avoir une egalite sur le Model Agence par son code
    class ItemEqualityComparer : IEqualityComparer<GpsAgence>
    {
        /// <summary>
        /// Two agencies are equal when their codes are equal under an ordinal, case-sensitive
        /// comparison; every other field is ignored.
        /// </summary>
        public bool Equals(GpsAgence x, GpsAgence y)
        {

             return (x.Codeagence == y.Codeagence);
        }

        public int GetHashCode(GpsAgence obj)
        {
            // Hashes the code alone so that agencies that compare equal also hash alike, as
            // Distinct requires.
            return obj.Codeagence.GetHashCode();
        
         
        }
    }
}
