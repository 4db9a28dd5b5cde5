/*
 * Returns the city list sorted by name, served from the Akavache cache when it is there and
 * otherwise fetched from the API and cached for 20 seconds.
 */
using Akavache;
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services.Data;
using Cyribex.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyribex.Services.Data
{
  public class VillesDataService : BaseService, IVillesDataService
  {
    private readonly IGenericRepository _genericRepository;

    /// <summary>
    /// A null cache is passed to BaseService, which decides what cache to use.
    /// </summary>
    public VillesDataService(IGenericRepository genericRepository, IBlobCache cache = null) : base(cache)
    {
      _genericRepository = genericRepository;
    }

    public async Task<IEnumerable<Villes>> GetAllVillesAsync()
    {
      // The cache key must match the one used in InsertObject below; the first cached list that is
      // not null is reused.
      var Cached = await GetFromCache<List<Villes>>("AllVilles");

      if (Cached != null)
        return Cached.OrderBy(x => x.nomville);

      var uriBuilder = new System.UriBuilder("http://backend.example/")
      {
        Path = $"api/common/GetVilles"
      };

      // GetAsync returns the raw text, which is then parsed here as one responseVilles object.
      var json = await _genericRepository.GetAsync<List<responseVilles>>(uriBuilder.ToString(), "");

      // A null Villes list here would make both the cache insert and the sort below fail or store
      // null.
      var response = JsonConvert.DeserializeObject<responseVilles>(json);

      // The expiry is absolute, at 20 seconds from now, after which the next call goes back to the
      // API.
      await Cache.InsertObject("AllVilles", response.Villes, System.DateTimeOffset.Now.AddSeconds(20));

      // The list is sorted by city name here and on a cache hit, after the raw list has gone into
      // the cache.
      return response.Villes.OrderBy(x => x.nomville);
    }
  }
}
