// Stand-in for the Akavache package (not served here): a key/value object cache with expiry,
// kept as JSON in one file under the user's local application data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Akavache
{
    public interface IBlobCache
    {
        /// <summary>Fails with KeyNotFoundException when the key is missing or expired.</summary>
        IObservable<T> GetObject<T>(string key);

        /// <summary>Stored at once; the returned subject is already completed.</summary>
        AsyncSubject<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);
    }

    public static class BlobCache
    {
        private static IBlobCache _localMachine;

        public static IBlobCache LocalMachine
        {
            get
            {
                if (_localMachine == null)
                {
                    var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Akavache");
                    _localMachine = new FileBlobCache(Path.Combine(folder, "LocalMachine.json"));
                }
                return _localMachine;
            }
        }
    }

    internal class FileBlobCache : IBlobCache
    {
        private class Entry
        {
            public JToken Value { get; set; }
            public DateTimeOffset? Expiration { get; set; }
        }

        private readonly string _path;
        private readonly object _lock = new object();
        private readonly Dictionary<string, Entry> _entries;

        public FileBlobCache(string path)
        {
            _path = path;
            _entries = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>()
                : new Dictionary<string, Entry>();
        }

        public IObservable<T> GetObject<T>(string key)
        {
            lock (_lock)
            {
                if (!_entries.TryGetValue(key, out var entry) || entry.Expiration <= DateTimeOffset.Now)
                    return Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
                return Observable.Return(entry.Value.ToObject<T>());
            }
        }

        /// <summary>
        /// Akavache's own InsertObject returns an IObservable&lt;Unit&gt;. This stub returns an
        /// AsyncSubject instead.
        /// </summary>
        public AsyncSubject<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            lock (_lock)
            {
                _entries[key] = new Entry { Value = value == null ? JValue.CreateNull() : JToken.FromObject(value), Expiration = absoluteExpiration };
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonConvert.SerializeObject(_entries));
            }
            var done = new AsyncSubject<Unit>();
            done.OnNext(Unit.Default);
            done.OnCompleted();
            return done;
        }
    }
}
