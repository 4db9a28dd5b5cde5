/*
 * Fetches the products for one input value from the tariff endpoint, with no caching and no error
 * handling, so failures reach the caller.
 */
using Akavache;
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services.Data;
using Cyribex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyribex.Services.Data
{
    public class ProduitsDataService : BaseService, IProduitsDataService
    {
        private readonly IGenericRepository _genericRepository;

        public ProduitsDataService(IGenericRepository genericRepository, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
        }

        public async Task<IEnumerable<Produit>> GetProduitAsync(string argInput)
        {
            UriBuilder builder = new UriBuilder("http://postal-service.example/")
            {
                Path = "api/tarif/getproduit/" + argInput ,
            };

            string response = await _genericRepository.GetAsync<List<responseProduit>>(builder.ToString(), "");

            var responses = JsonConvert.DeserializeObject <responseProduit>(response);

            // Returns null instead of an empty sequence when the parsed body, its Produits list or
            // the list's contents are missing, so callers must test for null.
            return (responses != null && responses.Produits != null && responses.Produits.Count > 0) ? responses.Produits.ToList() : null;
        }
    }
}
