/*
 * Looks up parcel tracking history and single-item detail for a slip code. Each result is cached
 * for 20 seconds under a key made of a prefix plus the code, and a cache miss calls the tracking
 * endpoint. A history fetch that reaches the API also records the code in a year-long cached list
 * of looked-up codes via AddCodeCache.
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
	public class TrackingDataService : BaseService, ITrackingDataService
	{
		private readonly IGenericRepository _genericRepository;

		public TrackingDataService(IGenericRepository genericRepository, IBlobCache cache = null)
			: base(cache)
		{
			_genericRepository = genericRepository;
		}

		public async Task<IEnumerable<Tracking>> GetTrackingCodeBordereau(string codeBordereau)
		{
			//get from cash
			
			var historic = await GetFromCache<IEnumerable<Tracking>>("TrackingHistory" + codeBordereau);

			if (historic != null) return historic;

			string baseUrl = "https://tracking.example/";
			UriBuilder builder = new UriBuilder(baseUrl);
			builder.Path = $"ServicesAmanati/ProxyForAmanati.svc/getTrackingPrincipalSMI/{codeBordereau}";
			string apiJson = await _genericRepository.GetAsync<responseTraking>(builder.ToString(), "");

            var tracking = JsonConvert.DeserializeObject<responseTraking>(apiJson);
            List<Tracking> listTracking = new List<Tracking>();

            // A response fills one of two lists: lstsmi is used when present, and otherwise
            // lsteips.
            if (tracking.lstsmi != null)
            {
                listTracking = tracking.lstsmi.ToList();
            }
            else
            {
                listTracking = tracking.lsteips.ToList();
            }

            // The list is cached even when it is empty.
            await Cache.InsertObject("TrackingHistory" + codeBordereau, listTracking, DateTimeOffset.Now.AddSeconds(20));

            // Only codes fetched from the API are recorded, because a cache hit returns earlier.
            await AddCodeCache(codeBordereau);

            return listTracking;
		}

		public async Task<TrackingDetail> GetTrackingDetailCodeBordereau(string codeBordereau)
		{
            var historic = await GetFromCache<TrackingDetail>("TrackingDetailHistory" + codeBordereau);

            if (historic != null) return historic;

            string baseUrl = "https://tracking.example/";
            UriBuilder builder = new UriBuilder(baseUrl);
            builder.Path = $"ServicesAmanati/ProxyForAmanati.svc/getTrackingPrincipalSngleSMI/{codeBordereau}";
            string apiJson = await _genericRepository.GetAsync<responseTrakingDetail>(builder.ToString(), "");

            var tracking = JsonConvert.DeserializeObject<responseTrakingDetail>(apiJson);
            TrackingDetail trackingDetail = new TrackingDetail();

            if (tracking.lstsmi != null)
            {
                // Only the first entry is kept, and FirstOrDefault gives null for an empty list.
                trackingDetail = tracking.lstsmi.FirstOrDefault();
            }
            else
            {
                trackingDetail = tracking.lstips.FirstOrDefault();
            }


            await Cache.InsertObject("TrackingDetailHistory" + codeBordereau, trackingDetail, DateTimeOffset.Now.AddSeconds(20));

            return trackingDetail;
        }

        public async Task AddCodeCache(string code)
        {
            var historic = await GetFromCache<List<string>>("HistoricCodes");

            if (historic != null)
            {
                // Codes are matched ignoring case, so "ab123" counts as already present when
                // "AB123" is stored, and the list keeps first-seen order.
                if (!historic.Any(c=>c.Equals(code, StringComparison.InvariantCultureIgnoreCase)))
                {
                    historic.Add(code);
                    // The one-year expiry restarts only when a new code is added. A repeated code
                    // causes no write.
                    await Cache.InsertObject("HistoricCodes", historic, DateTimeOffset.Now.AddYears(1));
                }
            }
            else
            {
                historic = new List<string>() { code };
                await Cache.InsertObject("HistoricCodes", historic, DateTimeOffset.Now.AddYears(1));
            }
        }
    }
}
