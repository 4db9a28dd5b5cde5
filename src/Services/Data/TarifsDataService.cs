/*
 * Fetches national and international postage rates from the tariffs API, with no caching. Each
 * method builds the endpoint path from its arguments, gets the JSON text from the repository and
 * deserializes it into rate models. A national lookup takes a decimal weight, while an
 * international lookup takes the weight as a string plus a country id.
 */
using Akavache;
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services.Data;
using Cyribex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Cyribex.Services.Data
{
	public class TarifsDataService : BaseService, ITarifsDataService
	{
		private readonly IGenericRepository _genericRepository;

		public TarifsDataService(IGenericRepository genericRepository, IBlobCache cache = null)
			: base(cache)
		{
			_genericRepository = genericRepository;
		}

		public async Task<TarifNational> GetTarifNational(decimal poids)
		{
			string baseUrl = "http://tariffs-api.example/";
			UriBuilder builder = new UriBuilder(baseUrl);
			// The weight is put straight into the path, written with a dot whatever the device's
			// culture.
			builder.Path = $"api/tarif/gettarif_national/{poids.ToString(CultureInfo.InvariantCulture)}";
			string apiJson = await _genericRepository.GetAsync<TarifNational>(builder.ToString(), "");
			return JsonConvert.DeserializeObject<TarifNational>(apiJson);
		}

		public async Task<IEnumerable<TarifInternational>> GetTarifInternational(string poids, int id_pays)
		{
			string baseUrl = "http://tariffs-api.example/";
			UriBuilder builder = new UriBuilder(baseUrl);
			// The weight string goes in unchanged, so its format is the caller's choice: "2" and
			// 12 give api/tarif/gettarif_international/2/12.
			builder.Path = $"api/tarif/gettarif_international/{poids}/{id_pays}";
			string apiJson = await _genericRepository.GetAsync<IEnumerable<TarifInternational>>(builder.ToString(), "");
			// ToList turns the deserialized sequence into a list before it is returned.
			return JsonConvert.DeserializeObject<IEnumerable<TarifInternational>>(apiJson).ToList();
		}
	}
}
