/*
 * Stores and reads application settings grouped by module, keeping each one as a row in the
 * AppConfiguration table and a copy in a static two-level dictionary for the life of the process.
 * Every public getter and setter ends in GetConfigurationValue or SetConfigurationValue. These two
 * share the cache and are synchronized on the type, so reads and writes never interleave. Row
 * names are a hash-derived key built by get_configname, and stored values go through Encrypt while
 * the cache holds the decrypted text. Arrays are kept as one string joined with Text.SP_UNIT_STR,
 * and DateTime values are kept as tick counts.
 */
namespace Galterex.Process.Data {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using static AppEngine.Data.QueryBuilder;
    using AppEngine.Lib;
    
    
    /// <summary>
    /// An instance stands for one settings row, found by module name and the hashed key from
    /// get_configname; the static members use these rows as a store keyed by module and
    /// configuration name.
    /// </summary>
    public class TAppConfiguration : Dao.TableAppConfiguration {
        
        /// <summary>
        /// Maps module name to (configuration name to decrypted value). It is created lazily by the
        /// first get or set. It is private and nothing here removes entries, so a value once read
        /// or written is served from memory for the rest of the process, and later changes made to
        /// the row outside this class are not seen.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> cache;
        
        /// <summary>
        /// Default start date for all date configurations.
        /// Initially 22 de Junio 2017.
        /// </summary>
        public static DateTime START_INSTANT = new DateTime(2017, 6, 22, 20, 0, 0);
        
        /// <summary>
        /// Special key that generates default key in database.
        /// </summary>
        private const string SIGN_DEFAULT = "EQUI-PROCS";
        
        public TAppConfiguration() : 
                base() {
        }
        
        public TAppConfiguration(int _ID) : 
                base(_ID) {
        }
        
        public TAppConfiguration(Dao.TableAppConfiguration e) : 
                base(e) {
        }
        
        /// <summary>
        /// Gets a <see cref="string"/> of a encrypted configuration from a <paramref name="ModuleName"/>.
        /// If the value is null or empty, empty string is sent.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <returns>
        /// The decrypted secure configuration. Empty string if the value is null.
        /// </returns>
        public static string GetSecureConfiguration(string ModuleName, string ConfigurationName) {
            // The empty default means a first read of a missing setting creates its row with an
            // empty value, which this method then returns as empty without calling Decrypt.
            string value = GetConfiguration(ModuleName, ConfigurationName, String.Empty);
            // If it's null or empty directly, we return the same configuracion.
            if (String.IsNullOrEmpty(value)) {
                return String.Empty;
            }
            else {
                // GetConfigurationValue has already undone the storage layer of encryption; this
                // second Decrypt undoes the Encrypt applied by SetSecureConfiguration, so a secure
                // value is encrypted twice in the table and once in the cache.
                return value.Decrypt();
            }
        }
        
        /// <summary>
        /// Gets a <see cref="string"/> from a <paramref name="ModuleName"/>, 
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static string GetConfiguration(string ModuleName, string ConfigurationName, string DefaultValue = "") {
            // The scalar overloads differ only in the type argument given to
            // GetConfigurationValue, which picks the conversion from the stored text. For example,
            // GetConfiguration("Mail", "Port", 25) on a missing row saves "25", caches it and
            // returns 25; later calls return the cached value without a query.
            return GetConfigurationValue(ModuleName, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// Gets a <see cref="int"/> from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static int GetConfiguration(string ModuleName, string ConfigurationName, int DefaultValue = default(int)) {
            // An int default is saved through its ToString on first read and comes back through
            // the Int32 branch of GetConfigurationValue.
            return GetConfigurationValue(ModuleName, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// Gets a <see cref="long"/> from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static long GetConfiguration(string ModuleName, string ConfigurationName, long DefaultValue = default(long)) {
            // A long default is saved as its digits and read back through the Int64 branch.
            return GetConfigurationValue(ModuleName, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// Gets a <see cref="float"/> from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static float GetConfiguration(string ModuleName, string ConfigurationName, float DefaultValue = default(float)) {
            // A float default is saved through its ToString and read back through the Single
            // branch.
            return GetConfigurationValue(ModuleName, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// Gets a <see cref="bool"/> from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static bool GetConfiguration(string ModuleName, string ConfigurationName, bool DefaultValue = default(bool)) {
            // A bool default is saved through ToString, so a newly created row holds True or
            // False, read back through the Boolean branch.
            return GetConfigurationValue(ModuleName, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// Gets a <see cref="DateTime"/> from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static DateTime GetConfiguration(string ModuleName, string ConfigurationName, DateTime? DefaultValue = null) {
            // A null default is replaced by START_INSTANT before the call, so a missing DateTime
            // setting is created holding START_INSTANT's ticks. START_INSTANT is a writable public
            // static field, so assigning it changes this fallback for every later first read.
            DateTime value = START_INSTANT;
            if (DefaultValue.HasValue) {
                value = DefaultValue.Value;
            }
            return GetConfigurationValue(ModuleName, ConfigurationName, value);
        }
        
        /// <summary>
        /// Gets an array of <see cref="bool"/> values from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static bool[] GetConfiguration(string ModuleName, string ConfigurationName, bool[] DefaultValue = null) {
            // Calls array method.
            var values = GetConfigurationArray(ModuleName, ConfigurationName, DefaultValue);
            // Return empty if no values.
            if (values.Length == 0) return new bool[0];
            // Change values to expected values.
            else return Array.ConvertAll(values, value => value.Parse(false));
        }
        
        /// <summary>
        /// Gets an array of <see cref="int"/> values from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static int[] GetConfiguration(string ModuleName, string ConfigurationName, int[] DefaultValue = null) {
            // Calls array method.
            var values = GetConfigurationArray(ModuleName, ConfigurationName, DefaultValue);
            // Return empty if no values.
            if (values.Length == 0) return new int[0];
            // Change values to expected values.
            else return Array.ConvertAll(values, value => value.Parse(0));
        }
        
        /// <summary>
        /// Gets an array of <see cref="string"/> values from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        public static string[] GetConfiguration(string ModuleName, string ConfigurationName, string[] DefaultValue = null) {
            // Return array of data.
            return GetConfigurationArray(ModuleName, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// Gets an array of <see cref="object"/> values from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <remarks>
        /// This method is meant to be private, it gets base values and serializes them.
        /// </remarks>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        private static string[] GetConfigurationArray<ArrayType>(string ModuleName, string ConfigurationName, ArrayType[] DefaultValue = null) {
            // Set default value of string as concatenated values.
            string value = String.Empty;
            // If null or empty, send empty values. Else, set default value as joined values using the specified 
            // separator SP_UNIT_STR -- special ASCII character.
            if (DefaultValue != null && DefaultValue.Length > 0) {
                // Each element is turned into text with its ToString and joined with the
                // separator, so a default of {1, 2, 3} becomes 1, 2 and 3 separated by
                // SP_UNIT_STR. A null or empty default leaves the empty string, which is stored on
                // first read and reads back as an empty array. On read, a non-empty value is split
                // on Text.SP_UNIT, so an element that itself contains that character comes back as
                // two elements.
                value = String.Join(Text.SP_UNIT_STR, DefaultValue);
            }
            // Retrieve value of configuration.
            string values = GetConfigurationValue(ModuleName, ConfigurationName, value);
            // Return values. If empty, return empty array, else, return splitted values.
            if (String.IsNullOrEmpty(values)) return new string[0];
            else return values.Split(Text.SP_UNIT);
        }
        
        /// <summary>
        /// Sets secure configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetSecureConfiguration(string ModuleName, string ConfigurationName, string ConfigurationValue) {
            // If the value is null or empty, we don't encrypt. Otherwhise, we encrypt.
            if (String.IsNullOrEmpty(ConfigurationValue)) {
                // A null or empty value skips Encrypt; SetConfigurationValue stores it as empty,
                // and GetSecureConfiguration returns empty for it without decrypting.
                SetConfigurationValue(ModuleName, ConfigurationName, ConfigurationValue);
            }
            else {
                // The encrypted text is encrypted again when SetConfigurationValue writes the row,
                // and this once-encrypted form is what the cache holds and what
                // GetSecureConfiguration decrypts.
                SetConfigurationValue(ModuleName, ConfigurationName, ConfigurationValue.Encrypt());
            }
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, string ConfigurationValue) {
            // Plain strings are cached as given and stored through the single Encrypt in
            // SetConfigurationValue.
            SetConfigurationValue(ModuleName, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, int ConfigurationValue) {
            // The int reaches the row as its Convert.ToString text, which the Int32 branch of
            // GetConfigurationValue parses back.
            SetConfigurationValue(ModuleName, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, bool ConfigurationValue) {
            SetConfigurationValue(ModuleName, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, DateTime ConfigurationValue) {
            // The DateTime is reduced to its tick count inside SetConfigurationValue, matching how
            // the DateTime getter reads it back.
            SetConfigurationValue(ModuleName, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, long ConfigurationValue) {
            // The long is stored as its digits and read back through the Int64 branch.
            SetConfigurationValue(ModuleName, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, float ConfigurationValue) {
            SetConfigurationValue(ModuleName, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, string[] ConfigurationValue) {
            // Transform to safe array of values and set it to the configuration.
            SetConfigurationValue(ModuleName, ConfigurationName, String.Join(Text.SP_UNIT_STR, ConfigurationValue));
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, int[] ConfigurationValue) {
            // Int and bool arrays are joined exactly like string arrays, so they read back through
            // the same split in GetConfigurationArray; an empty array stores an empty string,
            // which reads back as an empty array.
            SetConfigurationValue(ModuleName, ConfigurationName, String.Join(Text.SP_UNIT_STR, ConfigurationValue));
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void SetConfiguration(string ModuleName, string ConfigurationName, bool[] ConfigurationValue) {
            // Each bool is written through its ToString, so the stored elements are True and
            // False, which the bool[] getter parses element by element.
            SetConfigurationValue(ModuleName, ConfigurationName, String.Join(Text.SP_UNIT_STR, ConfigurationValue));
        }
        
        /// <summary>
        /// Sets configuration of a <paramref name="ModuleName"/>, with configuration 
        /// <paramref name="ConfigurationName"/>, and value of <paramref name="ConfigurationValue"/>.
        /// </summary>
        /// <remarks>
        /// This method is meant to be private, it sets base values.
        /// </remarks>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static void SetConfigurationValue(string ModuleName, string ConfigurationName, object Value) {
            // Replacing a DateTime by its Ticks makes the stored text the digit string that the
            // TypeCode.DateTime branch of GetConfigurationValue turns back into a DateTime; the
            // Kind of the value is not kept.
            if (Value is DateTime) {
                Value = ((DateTime) Value).Ticks;
            }
            // A null value is stored as empty, which reads back as the default.
            string newValue = Convert.ToString(Value);
            // Synchronized on a static method locks on the TAppConfiguration type, so this lazy
            // creation cannot race the same step in GetConfigurationValue.
            if (TAppConfiguration.cache == null) TAppConfiguration.cache = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> moduleConfiguration;
            // A module seen for the first time gets an empty dictionary before the value is added
            // to it.
            if (TAppConfiguration.cache.ContainsKey(ModuleName)) {
                moduleConfiguration = TAppConfiguration.cache[ModuleName];
            }
            else {
                moduleConfiguration = new Dictionary<string, string>();
                TAppConfiguration.cache[ModuleName] = moduleConfiguration;
            }
            // The cache takes the plain text before the row is written, so any later get in this
            // process sees the new value without a query.
            moduleConfiguration[ConfigurationName] = newValue;
            TAppConfiguration.cache[ModuleName] = moduleConfiguration;
            // The name column holds this hashed key, not ConfigurationName, so a stored row can
            // only be found again through get_configname with the same SIGN_DEFAULT.
            string key = get_configname(ConfigurationName);
            // Fetches at most one row matched by module name and hashed key; when none exists the
            // returned entity has an _ID of zero or less.
            TAppConfiguration config = Galterex.Process.Data.Dao.TableAppConfiguration._GetFirst<TAppConfiguration>(Dao.TableAppConfiguration.TableInformation.Query().MaxRows(1).AND(Dao.TableAppConfiguration.Fields.ModuleName, Operators.Equal, ModuleName).AND(Dao.TableAppConfiguration.Fields.CName, Operators.Equal, key).GetDataTable());
            // First, check if we need to set the new configuration.
            if (config._ID <= 0) {
                // Module and key are set only for a new row; an existing row keeps its identity
                // and only its value changes.
                config._CName = key;
                config._ModuleName = ModuleName;
            }
            // The table always holds the encrypted form, while the cache above holds the plain
            // text.
            config._CValue = newValue.Encrypt();
            // Save runs while the type lock is held, so every other configuration read or write in
            // the process waits for this database round trip.
            config.Save();
        }
        
        /// <summary>
        /// Gets a <see cref="object"/> from a <paramref name="ModuleName"/>,
        /// with configuration <paramref name="ConfigurationName"/>
        /// optional <paramref name="DefaultValue"/>.
        /// </summary>
        /// <remarks>
        /// This method is meant to be private, it retrieves a value from the database.
        /// </remarks>
        /// <param name="ModuleName">The name of the module.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="DefaultValue">The optional default value.</param>
        /// <returns>
        /// Value of the specified configuration name.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static TypeRequired GetConfigurationValue<TypeRequired>(string ModuleName, string ConfigurationName, TypeRequired DefaultValue) {
            // This method and SetConfigurationValue lock the same type object, so cache access
            // here never overlaps a write.
            if (TAppConfiguration.cache == null) TAppConfiguration.cache = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> moduleConfiguration;
            // Creating an empty module dictionary on a miss lets the lookup below treat an unknown
            // module the same as an unknown name.
            if (TAppConfiguration.cache.ContainsKey(ModuleName)) {
                moduleConfiguration = TAppConfiguration.cache[ModuleName];
            }
            else {
                moduleConfiguration = new Dictionary<string, string>();
                TAppConfiguration.cache[ModuleName] = moduleConfiguration;
            }
            string value;
            // A cache hit skips both the query and Decrypt; only the first read of each module and
            // name per process touches the table.
            if (!moduleConfiguration.TryGetValue(ConfigurationName, out value)) {
                string key = get_configname(ConfigurationName);

                // Same lookup as in SetConfigurationValue: at most one row matched by module name
                // and the hashed key, with an _ID of zero or less meaning no row exists.
                TAppConfiguration config = Galterex.Process.Data.Dao.TableAppConfiguration._GetFirst<TAppConfiguration>(Dao.TableAppConfiguration.TableInformation.Query().MaxRows(1).AND(Dao.TableAppConfiguration.Fields.ModuleName, Operators.Equal, ModuleName).AND(Dao.TableAppConfiguration.Fields.CName, Operators.Equal, key).GetDataTable());
                // First, check if we need to create the configuration / force update of default values.
                if (config._ID <= 0) {
                    // If default value is a DateTime, we need to get the DateTime as Ticks.
                    if (typeof(TypeRequired) == typeof(DateTime)) {
                        // The double cast through object is needed because a generic TypeRequired
                        // cannot be cast to DateTime directly; the tick count matches what
                        // SetConfigurationValue stores.
                        value = ((DateTime) (object) DefaultValue).Ticks.ToString();
                    }
                    // Else, we get the data as original string.
                    else value = DefaultValue.ToString();

                    // A missing row is created holding this call's default, so from then on the
                    // stored text wins over whatever default later calls pass.
                    config._CName = key;
                    // Encrypted like every stored value, so the Decrypt just below gives back the
                    // same text for new and existing rows alike.
                    config._CValue = value.Encrypt();
                    config._ModuleName = ModuleName;
                    config.Save();
                }
                // Decrypt value of configuration, and set it in cache.
                value = config._CValue.Decrypt();
                // The decrypted text is cached even when empty, so a stored empty value is not
                // queried again.
                moduleConfiguration[ConfigurationName] = value;
            }

            // Set data to be returned.
            // First, return null or default if the value in db is empty or null.
            if (String.IsNullOrEmpty(value)) {
                // An empty stored value yields this call's DefaultValue unchanged, and nothing is
                // written.
                return DefaultValue;
            }
            // Else, convert the type as specified in the Type argument.
            else {
                Type TypeArgument = typeof(TypeRequired);
                // The type code of TypeRequired picks the parse; each parsed result is boxed to
                // object and cast back to TypeRequired.
                switch (Type.GetTypeCode(TypeArgument)) {
                    case TypeCode.String:
                        return (TypeRequired) (object) value;
                    case TypeCode.Boolean:
                        return (TypeRequired) (object) value.Parse(false);
                    case TypeCode.Int32:
                        return (TypeRequired) (object) value.Parse(0);
                    case TypeCode.DateTime:
                        // Transform long value to DateTime by ticks.
                        long val = value.Parse(0L);
                        // Turns the stored tick count back into a DateTime; a value saved from
                        // START_INSTANT comes back as the same instant, with an unspecified Kind.
                        return (TypeRequired) (object) new DateTime(val);
                    case TypeCode.Int64:
                        return (TypeRequired) (object) value.Parse(0L);
                    case TypeCode.Single:
                        return (TypeRequired) (object) value.Parse(0F);
                    case TypeCode.Double:
                        return (TypeRequired) (object) value.Parse(0D);
                    case TypeCode.Decimal:
                        return (TypeRequired) (object) value.Parse(0F);
                    default:
                        return (TypeRequired) (object) value.Parse(0);
                }
            }
        }
        
        /// <summary>
        /// Generates a key of the configuration name.
        /// </summary>
        /// <remarks>
        /// This method is meant to be private, it generates a key from specified expression.
        /// </remarks>
        /// <param name="expression">The expression to generate key.</param>
        /// <returns>
        /// Generated key of the configuration.
        /// </returns>
        private static string get_configname(string expression)
        {
            // The name is joined to SIGN_DEFAULT with a tilde before hashing, so changing
            // SIGN_DEFAULT changes every key and existing rows are no longer found.
            var md5 = Crypto.GetMD5(String.Join("~", SIGN_DEFAULT, expression)).ToCharArray();
            // Group the hash characters with dashes every six characters, between braces.
            int size = md5.Length;
            // Dashes are only added while the index is below finalcut, which keeps the last group
            // longer than six characters.
            int finalcut = size - 6;

            // Generate key.
            StringBuilder key = new StringBuilder();
            // Add head of cut with sign.
            key.Append("{");
            for (int i = 0; i < size; i++)
            {
                key.Append(md5[i]);
                // For a 32-character hash, finalcut is 26 and dashes follow indices 0, 6, 12, 18
                // and 24. Because 0 % 6 is 0, this gives a one-character first group, four groups
                // of six and a last group of seven, all between braces.
                if (i < finalcut && ((i % 6) == 0))
                    key.Append("-");
            }
            // Add end of cut with sign.
            key.Append("}");

            // Upper-casing makes the key independent of the letter case that Crypto.GetMD5
            // returns.
            return key.ToString().ToUpper();
        }
    }
}
