/*
 * Returns the list of packaging services. It first checks the cache under the fixed key
 * "AllServiceEmballages", and on a miss it fetches JSON from the tariffs API, deserializes it and
 * stores it in the cache briefly before returning it.
 */
using Akavache;
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services.Data;
using Cyribex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Cyribex.Services.Data
{
	public class ServicesDataService : BaseService, IServicesDataService
	{
		private readonly IGenericRepository _genericRepository;

		public ServicesDataService(IGenericRepository genericRepository, IBlobCache cache = null)
			: base(cache)
		{
			_genericRepository = genericRepository;
		}

		public async Task<IEnumerable<ServiceEmballage>> GetServiceEmballagesAsync()
		{
			var cached = await GetFromCache<List<ServiceEmballage>>("AllServiceEmballages");
			if (cached != null) return cached;

			string baseUrl = "http://tariffs-api.example/";
			UriBuilder builder = new UriBuilder(baseUrl);
			builder.Path = "api/common/GetServiceEmballages";
			string apiJson = await _genericRepository.GetAsync<List<ServiceEmballage>>(builder.ToString(), "");

            var serviceEmballages = JsonConvert.DeserializeObject<List<ServiceEmballage>>(apiJson);

            // A null or empty result is returned as null and is not cached, so the next call goes
            // to the API again.
            if (serviceEmballages == null || serviceEmballages.Count == 0) return null;
            // The entry expires 20 seconds after insertion, so calls within that window reuse this
            // list.
            await Cache.InsertObject("AllServiceEmballages", serviceEmballages, DateTimeOffset.Now.AddSeconds(20));
            return serviceEmballages;
		}
	}
}
