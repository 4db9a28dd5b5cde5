/*
 * Gives each data service a shared blob cache and a read helper that turns a missing key into the
 * type's default value.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Cyribex.Services.Data
{
    public class BaseService
    {
        protected IBlobCache Cache;

        public BaseService(IBlobCache cache)
        {
            // Falls back to the machine-wide Akavache cache when no cache is injected.
            Cache = cache ?? BlobCache.LocalMachine;
        }

        public async Task<T> GetFromCache<T>(string cacheName)
        {
            try
            {
                return await Cache.GetObject<T>(cacheName);
            }
            catch (KeyNotFoundException)
            {
                return default(T);
            }
        }
    }
}
