/*
 * Posts a complaint, given as a JSON object, to the web API and reports success as a bool.
 */
using Akavache;
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services.Data;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Cyribex.Services.Data
{
    public class ReclamationDataService : BaseService, IReclamationDataService
    {
        private readonly IGenericRepository _genericRepository;

        public ReclamationDataService(IGenericRepository genericRepository, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
        }
        public async Task<bool> SendReclamationAsync(JObject data)
        {
            try
            {
                // A null payload returns false without sending any request.
                if (data == null)
                {
                    return false;
                }

                UriBuilder builder = new UriBuilder("http://postal-service.example/")
                {
                    Path = "api/common/sendreclamation"
                };

                return await _genericRepository.PostAsync<JObject,bool>(builder.ToString(), data, "");

            }
            catch (Exception)
            {
                // Any failure, whether network or parsing, also returns false, so callers cannot
                // tell it apart from the server replying false.
                return false;
            }
        }

       
    }
}
