/*
 * Test doubles for the data services. FakeRepository answers requests from a table of URI
 * fragments and records every URI it receives. MemoryCache keeps objects in a dictionary as JSON
 * tokens. Services take both through IGenericRepository and IBlobCache, so tests can prime
 * answers, count requests and read back the cached objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Akavache;
using Cyribex.Contracts.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyribex.Tests
{
    /// <summary>Answers each request whose path holds a key of Answers with that JSON, and counts calls.</summary>
    public class FakeRepository : IGenericRepository
    {
        public Dictionary<string, string> Answers { get; } = new Dictionary<string, string>();
        public List<string> Calls { get; } = new List<string>();

        private string Answer(string uri)
        {
            Calls.Add(uri);
            // The URI is recorded before the lookup, so a request with no matching key still
            // counts. That request then throws InvalidOperationException from First. When several
            // keys match, the first in dictionary order wins.
            return Answers.First(a => uri.Contains(a.Key)).Value;
        }

        /// <summary>
        /// GetAsync returns the raw JSON string whatever T is, leaving parsing to the caller.
        /// </summary>
        public Task<string> GetAsync<T>(string uri, string authToken = "") => Task.FromResult(Answer(uri));
        /// <summary>
        /// The POST answer is parsed with Json.NET, so "true" and "false" become booleans and "{}"
        /// becomes an empty object.
        /// </summary>
        public Task<T> PostAsync<T>(string uri, T data, string authToken = "") => Task.FromResult(JsonConvert.DeserializeObject<T>(Answer(uri)));
        public Task<R> PostAsync<T, R>(string uri, T data, string authToken = "") => Task.FromResult(JsonConvert.DeserializeObject<R>(Answer(uri)));
        public Task<T> PutAsync<T>(string uri, T data, string authToken = "") => throw new NotSupportedException();
        public Task DeleteAsync(string uri, string authToken = "") => throw new NotSupportedException();
    }

    /// <summary>A cache of its own per test; Expire drops every entry as time would.</summary>
    public class MemoryCache : IBlobCache
    {
        private readonly Dictionary<string, JToken> _entries = new Dictionary<string, JToken>();

        /// <summary>
        /// A missing key makes the observable fail with KeyNotFoundException, so awaiting GetObject
        /// throws. The stored token is converted to T on each read.
        /// </summary>
        public IObservable<T> GetObject<T>(string key) => _entries.TryGetValue(key, out var value)
            ? Observable.Return(value.ToObject<T>())
            : Observable.Throw<T>(new KeyNotFoundException(key));

        public AsyncSubject<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            // Storing a JToken means the entry is built from the value at insert time, and later
            // reads get new objects from it. A second insert under the same key replaces the
            // first.
            _entries[key] = JToken.FromObject(value);
            // The subject has completed before it is returned, so awaiting it finishes at once.
            var done = new AsyncSubject<Unit>();
            done.OnNext(Unit.Default);
            done.OnCompleted();
            return done;
        }

        /// <summary>
        /// Drops every entry at once. This is the only way entries leave, since absoluteExpiration
        /// is ignored.
        /// </summary>
        public void Expire() => _entries.Clear();
    }
}
