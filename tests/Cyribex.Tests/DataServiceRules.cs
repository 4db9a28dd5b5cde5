/*
 * Unit tests for the data services, run against FakeRepository and MemoryCache instead of the
 * network and the device cache. Each test puts JSON into Answers under a fragment of the request
 * URI and calls a service. It then checks three things: what the service returns, how many
 * requests reached the repository (Calls), and what the service left in the cache. Services built
 * over the same _cache share its entries, so the cached-list test can count how many requests a
 * second service instance avoids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Cyribex.Models;
using Cyribex.Repository;
using Cyribex.Services.Data;
using Xunit;

namespace Cyribex.Tests
{
    public class DataServiceRules
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each [Fact], so the fake and the cache
        /// start empty in every test.
        /// </summary>
        private readonly FakeRepository _repository = new FakeRepository();
        private readonly MemoryCache _cache = new MemoryCache();

        [Fact]
        public async Task Tracking_FallsBackToLsteips_AndKeepsASearchedCodeOnceWhateverItsCase()
        {
            // The answer has only a lsteips list and no lstsmi. The state can come out as "Déposé"
            // only if the service falls back to lsteips.
            _repository.Answers["getTrackingPrincipalSMI"] = "{\"lsteips\":[{\"etat\":\"Déposé\"}]}";
            var service = new TrackingDataService(_repository, _cache);
            Assert.Equal("Déposé", (await service.GetTrackingCodeBordereau("ab12")).Single().etat);
            // The same code in upper case still makes a second request, which is why Calls reaches
            // 2. The history, though, keeps the code once, in the spelling of the first search.
            await service.GetTrackingCodeBordereau("AB12");
            Assert.Equal(2, _repository.Calls.Count);
            Assert.Equal(new[] { "ab12" }, await _cache.GetObject<List<string>>("HistoricCodes"));
        }

        [Fact]
        public async Task AgenciesByName_IgnoreCaseAndKeepOnePerCode()
        {
            // Two rows share code R1 and differ only in the case of their name, and R2 is named
            // just "Rabat". A single R1 result therefore needs a case-insensitive exact name match
            // and one row per code.
            _repository.Answers["GetAgences"] = "[{\"Codeagence\":\"R1\",\"nom_site_bam\":\"Rabat Agdal\"},{\"Codeagence\":\"R1\",\"nom_site_bam\":\"RABAT AGDAL\"},{\"Codeagence\":\"R2\",\"nom_site_bam\":\"Rabat\"}]";
            var found = await new AgencesDataService(_repository, _cache).GetAgencesByVilleAgence("rabat agdal");
            Assert.Equal("R1", found.Single().Codeagence);
        }

        [Fact]
        public async Task HistoryDelete_RefusedByTheServerLeavesTheLocalCodes()
        {
            // The codes are seeded under the same key that the tracking test reads back, so the
            // history service works on the list that tracking fills.
            await _cache.InsertObject("HistoricCodes", new List<string> { "K1", "K2" });
            var service = new HistoriquesDataService(_repository, _cache);
            // FakeRepository turns "false" into the boolean false. The first delete must be
            // refused and leave both codes; only the "true" answer below removes K1.
            _repository.Answers["historique/delete"] = "false";
            Assert.False(await service.DeleteHistoriqueAsync("K1"));
            Assert.Equal(new[] { "K1", "K2" }, await _cache.GetObject<List<string>>("HistoricCodes"));
            _repository.Answers["historique/delete"] = "true";
            Assert.True(await service.DeleteHistoriqueAsync("K1"));
            Assert.Equal(new[] { "K2" }, await _cache.GetObject<List<string>>("HistoricCodes"));
        }

        [Fact]
        public async Task HistoryAdd_FailsWhenTheServersAreDown()
        {
            // This test uses the real GenericRepository, so the failure has to come from HTTP.
            // ThrowsAnyAsync also accepts types derived from HttpRequestException.
            var service = new HistoriquesDataService(new GenericRepository(), _cache);
            await AppDriver.ServersDown(() => Assert.ThrowsAnyAsync<HttpRequestException>(() => service.AddHistoriqueAsync(new Historique { Code = "K1" })));
        }

        [Fact]
        public async Task CachedLists_AreServedWithoutARequestUntilTheyExpire()
        {
            _repository.Answers["GetVilles"] = "{\"Villes\":[{\"nomville\":\"Rabat\"}]}";
            _repository.Answers["GetPays"] = "{\"Pays\":[{\"codepays\":1,\"nompays\":\"France\"}]}";
            _repository.Answers["GetAgences"] = "[{\"Codeagence\":\"R1\"}]";
            _repository.Answers["GetServiceEmballages"] = "[{\"idservice\":1}]";
            // New service instances are built on every call. Any request saved on the second round
            // must therefore come from the shared _cache, not from a field of a service.
            async Task LoadAll()
            {
                await new VillesDataService(_repository, _cache).GetAllVillesAsync();
                await new PaysDataService(_repository, _cache).GetAllPaysAsync();
                await new AgencesDataService(_repository, _cache).GetAllAgencesAsync();
                await new ServicesDataService(_repository, _cache).GetServiceEmballagesAsync();
            }
            await LoadAll();
            await LoadAll();
            // Four lists cost one request each on the first round and none on the second: 4 after
            // two rounds. After Expire, a third round gives 8.
            Assert.Equal(4, _repository.Calls.Count);
            // MemoryCache ignores absoluteExpiration. Clearing every entry is how this test makes
            // the lists expire.
            _cache.Expire();
            await LoadAll();
            Assert.Equal(8, _repository.Calls.Count);
        }
    }
}
