/*
 * Keeps one in-memory cache per type, keyed by the hash code of the Type, holding objects by
 * integer id. Missing objects are built on demand by a GetInstance delegate that RegisterType must
 * have stored for that type before the first Get or Add. Each per-type cache records when each id
 * was last used, and a background task periodically evicts entries idle longer than a configured
 * number of minutes. Public calls lazily create the per-type cache under a lock on instancer_list.
 */
using AppEngine.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace AppEngine.Lib
{
    public class CacheManager
    {
        /// <summary>
        /// Builds the object for an id on a cache miss; the result is cast to the cache's type, so
        /// it must return that type.
        /// </summary>
        public delegate object GetInstance(int id);

        /// <summary>
        /// Holds the objects of one type and their last-use times in two dictionaries that are
        /// meant to hold the same ids. The synchronized methods and the cleaner's lock (this) share
        /// one monitor.
        /// </summary>
        private class Cache<T>
        {
            private Dictionary<int, T> dictionary;
            private Dictionary<int, DateTime> last_use;
            private GetInstance create_instance;
            private bool run;
            private bool is_debug;
            private string cache_name;
            /*
             * Tiempo de espera para correr el cleaner en ms
             */
            private int cleaner_sleep_ms;
            /*
             * Establece el umbral en minutos para eliminar objetos
             */
            private int cleaner_unused_time;

            public Cache(GetInstance instancer)
            {
                dictionary = new Dictionary<int, T>();
                last_use = new Dictionary<int, DateTime>();
                create_instance = null;
                run = true;
                cache_name = typeof(T).Name;
                is_debug = ConfigurationManager.GetBool("TraceCacheManager");

                /* Obtiene la configuración del sleep */
                cleaner_sleep_ms = ConfigurationManager.GetInt("CacheManager_CleanerCheckSeconds", 120) * 1000;

                /* Obtiene la configuración del tiempo de vida */
                cleaner_unused_time = ConfigurationManager.GetInt("CacheManager_CleanerUnsedMinutes", 120) * -1;

                this.SetInstancer(instancer);

                /* Inicia hilo de verificación de objetos o uso */
                Task.Run(() => {
                    // The cleaner runs on a pool thread for as long as run stays true.
                    this.run_cleaner();
                });

                if (is_debug)
                    Log.GetLog("CacheManager", "Caché creado", Log.RegisterEventType.Information)
                        .AddInfo("Type", cache_name)
                        .AddInfo("Count", dictionary.Count)
                        .WriteLog();
            }

            /// <summary>
            /// Setting run to false ends the cleaner loop after its current sleep.
            /// </summary>
            ~Cache()
            {                
                dictionary.Clear();
                last_use.Clear();
                run = false;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            public T Get(int id)
            {
                T obj;

                if (!dictionary.ContainsKey(id))
                {
                    // The instancer is called while the cache lock is held, so other callers of
                    // this cache wait until it returns.
                    obj = (T)create_instance(id);

                    try
                    {
                        dictionary[id] = obj;
                    }
                    catch (Exception ex)
                    {
                        // If storing fails, both maps are replaced with empty ones and the new
                        // object is returned without being cached.
                        dictionary = new Dictionary<int, T>();
                        last_use = new Dictionary<int, DateTime>();

                        Log.GetLog("CacheManager", "Se restableció CACHE <" + cache_name + ">", Log.RegisterEventType.Critical)
                           .AddInfo("ID", id)
                           .AddException(ex)
                           .WriteLog();

                        return obj;
                    }

                    if (is_debug)
                        Log.GetLog("CacheManager", "Agregando registro al caché", Log.RegisterEventType.Information)
                            .AddInfo("Type", cache_name)
                            .AddInfo("ID", id)
                            .AddInfo("Count", dictionary.Count)
                            .WriteLog();
                }
                else
                {
                    obj = dictionary[id];
                }

                // Every read, hit or miss, refreshes the timestamp that keeps the entry away from
                // the cleaner.
                last_use[id] = DateTime.UtcNow;

                return obj;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            public void Add(T value, int id)
            {
                // Overwrites any existing object with the same id and restarts its idle time.
                dictionary[id] = value;
                last_use[id] = DateTime.UtcNow;               
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            public void Clear(int id)
            {
                if (dictionary.ContainsKey(id))
                {
                    dictionary.Remove(id);
                    last_use.Remove(id);

                    if (is_debug)
                        Log.GetLog("CacheManager", "Liberando item del caché", Log.RegisterEventType.Information)
                            .AddInfo("Type", cache_name)
                            .AddInfo("ID", id)
                            .AddInfo("Count", dictionary.Count)
                            .WriteLog();
                }
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            private void Internal_Clear(int id)
            {
                if (dictionary.ContainsKey(id))
                {
                    dictionary.Remove(id);
                    last_use.Remove(id);
                }
            }

            public void SetInstancer(GetInstance instancer)
            {
                create_instance = instancer;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            public void ClearAll()
            {
                if (is_debug)
                    Log.GetLog("CacheManager", "Caché limpiado", Log.RegisterEventType.Information)
                        .AddInfo("Type", cache_name)
                        .AddInfo("Count", dictionary.Count)
                        .WriteLog();

                // Only the object dictionary is replaced; later Get calls rebuild entries through
                // the instancer.
                dictionary = new Dictionary<int, T>();
            }

            private void run_cleaner()
            {
                if (is_debug)
                    Log.GetLog("CacheManager", "Iniciando cleaner de caché", Log.RegisterEventType.Information)
                        .AddInfo("Type", cache_name)
                        .AddInfo("Count", dictionary.Count)
                        .WriteLog();


                while (run)
                {
                    Thread.Sleep(cleaner_sleep_ms);

                    DateTime threshold = DateTime.UtcNow.AddMinutes(cleaner_unused_time);
                    List<int> to_remove = new List<int>();

                    to_remove.Clear();
                    // Ids are gathered under the lock and removed afterwards, because removing
                    // from last_use while enumerating its keys would end the enumeration with an
                    // exception.
                    lock (this)
                        foreach (int id in last_use.Keys)
                            if (last_use[id] < threshold)
                                to_remove.Add(id);

                    if (to_remove.Count > 0)
                    {
                        // Each Internal_Clear takes the lock again, so other callers can work
                        // between removals.
                        foreach (int id in to_remove)
                            Internal_Clear(id);


                        if (is_debug)
                            Log.GetLog("CacheManager", "Caché cleaner ejecutado", Log.RegisterEventType.Information)
                                .AddInfo("Type", cache_name)
                                .AddInfo("Count", dictionary.Count)
                                .AddInfo("Cleaned", to_remove.Count)
                                .WriteLog();
                    }
                }

                if (is_debug)
                    Log.GetLog("CacheManager", "Finalizando cleaner de caché", Log.RegisterEventType.Information)
                        .AddInfo("Type", cache_name)
                        .AddInfo("Count", dictionary.Count)
                        .WriteLog();
            }
        }

        /// <summary>
        /// Maps a Type hash code to its Cache&lt;T&gt;, stored as object and cast back by the
        /// generic methods.
        /// </summary>
        private static Dictionary<int, object> cache_list;
        private static Dictionary<int, GetInstance> instancer_list;
        
        static CacheManager()
        {
            cache_list = new Dictionary<int, object>();
            instancer_list = new Dictionary<int, GetInstance>();
        }

        public static void RegisterType(Type Object, GetInstance getInstance)
        {
            // Object.GetHashCode() on the Type equals typeof(T).GetHashCode() for that type, so
            // Get<T> finds this delegate; registering the same type twice makes Dictionary.Add
            // throw.
            instancer_list.Add(Object.GetHashCode(), getInstance);
        }

        private static void CreateCache<T>(int hash_code)
        {            
            // A type that was never registered cannot be cached, so Get and Add fail here.
            if(!instancer_list.ContainsKey(hash_code))
                throw new Exception("Instancer class required");

            int retry_faults = 0;

            while (true)
            {
                // Each attempt builds a new Cache, which starts its own cleaner task.
                var cache_object = new Cache<T>(instancer_list[hash_code]);

                /* Prevent threads exceptions */
                try
                {
                    cache_list[hash_code] = cache_object;
                }
                catch (NullReferenceException)
                {
                    /* Prevent for cache_list = null */
                    cache_list = new Dictionary<int, object>();

                    // After replacing the map, the store is retried; on the seventh failed attempt
                    // the loop gives up and the cache is not stored.
                    if (retry_faults++ > 5)
                        break;

                    continue;
                }

                break;
            }
        }

        public static T Get<T>(int ID)
        {
            int hash_code = typeof(T).GetHashCode();

            // The lock keeps two threads from creating separate caches for one type; the lookup
            // and Get that follow run outside it.
            lock (instancer_list)
                if (!cache_list.ContainsKey(hash_code))
                    CreateCache<T>(hash_code);

            return ((Cache<T>)cache_list[hash_code]).Get(ID);
        }

        public static void Add<T>(T value_object, int id)
        {
            int hash_code = typeof(T).GetHashCode();

            lock (instancer_list)
                if (!cache_list.ContainsKey(hash_code))
                    CreateCache<T>(hash_code);

            ((Cache<T>)cache_list[hash_code]).Add(value_object, id);            
        }

        public static void Clear<T>(int ID)
        {
            int hash_code = typeof(T).GetHashCode();

            // Clearing never creates a cache; an unknown type is simply ignored.
            if (!cache_list.ContainsKey(hash_code))
                return;

            ((Cache<T>)cache_list[hash_code]).Clear(ID);            
        }

        public static void ClearCache<T>()
        {
            int hash_code = typeof(T).GetHashCode();

            if (!cache_list.ContainsKey(hash_code))
                return;
            
            // If ClearAll fails, the whole cache for the type is dropped, so the next Get or Add
            // builds a new one.
            try
            {
                ((Cache<T>)cache_list[hash_code]).ClearAll();
            }
            catch
            {
                /* Prevent any error after refresh app */
                cache_list.Remove(hash_code);
            }
        }
    }
}
