/*
 * Both lookups take a bordereau code. One returns a list of Tracking records, the other a single
 * TrackingDetail.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyribex.Models;

namespace Cyribex.Contracts.Services.Data
{
    public interface ITrackingDataService
    {
        Task<IEnumerable<Tracking>> GetTrackingCodeBordereau(string codeBordereau);
        Task<TrackingDetail> GetTrackingDetailCodeBordereau(string codeBordereau);
    }
}
