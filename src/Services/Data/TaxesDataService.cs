/*
 * Holds an injected generic repository and hands an optional Akavache blob cache to its base
 * service.
 */
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services;
using Cyribex.Contracts.Services.Data;
using Cyribex.Models;

namespace Cyribex.Services.Data
{
    public class TaxesDataService : BaseService, ITaxesDataService
    {
        private readonly IGenericRepository _genericRepository;

        /// <summary>
        /// The cache defaults to null and goes unchanged to the base constructor.
        /// </summary>
        public TaxesDataService(IGenericRepository genericRepository, Akavache.IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
        }
    }
}
