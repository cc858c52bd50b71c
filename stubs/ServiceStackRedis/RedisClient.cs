// Stand-in for the ServiceStack.Redis client (ServiceStack.Redis.RedisClient), which NuGet does not
// serve: only the members 006's RedisLibrary calls. The values are kept in memory, one store per
// host and port, so every client opened on the same endpoint sees the same keys.
using System;
using System.Collections.Concurrent;

namespace ServiceStack.Redis
{
    public class RedisClient : IDisposable
    {
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> Servers =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();

        private readonly ConcurrentDictionary<string, string> store;

        public RedisClient(string host, int port)
        {
            store = Servers.GetOrAdd(host + ":" + port, _ => new ConcurrentDictionary<string, string>());
        }

        /// <summary>The value stored under the key, or null when the key does not exist.</summary>
        public string GetValue(string key)
        {
            string value;
            return store.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>Stores the value under the key, replacing any value it had.</summary>
        public void SetEntry(string key, string value)
        {
            store[key] = value;
        }

        /// <summary>True when the key existed and was removed.</summary>
        public bool Remove(string key)
        {
            string value;
            return store.TryRemove(key, out value);
        }

        public void Dispose()
        {
        }
    }
}
