/*
 * Asynchronously lists every ServiceEmballage record; the method takes no filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyribex.Models;

namespace Cyribex.Contracts.Services.Data
{
    public interface IServicesDataService
    {
        Task<IEnumerable<ServiceEmballage>> GetServiceEmballagesAsync();
    }
}
