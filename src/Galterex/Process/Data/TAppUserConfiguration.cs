/*
 * Stores and reads settings per user, one row per user ID and configuration name in the
 * AppUserConfiguration table, with a static per-user dictionary in front of it. All getters end in
 * getConfigurationValue and all setters in setConfigurationValue, both synchronized on this type.
 * Arrays are joined with SP_UNIT_STR and DateTime values are kept as ticks. Unlike
 * TAppConfiguration, the name column holds ConfigurationName as given and the value column holds
 * plain text.
 */
namespace Galterex.Process.Data {
    using System;
    using System.Collections.Generic;
    using AppEngine.Lib;
    
    /// <summary>
    /// Clase que representa configuraciones de usuarios que se encuentran en la base de datos
    /// para el componente de Gestión de Reportes.
    /// </summary>
    public class TAppUserConfiguration : Dao.TableAppUserConfiguration {
        
        /// <summary>
        /// Cache de configuraciones por usuario.
        /// </summary>
        private static Dictionary<int, Dictionary<string, string>> cache;
        
        /// <summary>
        /// Fecha y hora por defecto del inicio para la aplicación.
        /// </summary>
        public static DateTime START_INSTANT = new DateTime(2017, 6, 22, 20, 0, 0);
        
        public TAppUserConfiguration() : 
                base() {
        }
        
        public TAppUserConfiguration(int _ID) : 
                base(_ID) {
        }
        
        public TAppUserConfiguration(Dao.TableAppUserConfiguration e) : 
                base(e) {
        }
        
        /// <summary>
        /// A first read of a missing setting stores this default, so with the empty default the row
        /// is created holding an empty string, and reads keep returning the caller's default.
        /// </summary>
        public static string getConfiguration(int ID_AppUser, string ConfigurationName, string DefaultValue = "") {
            return getConfigurationValue(ID_AppUser, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// For example, getConfiguration(7, "PageSize", 20) on a missing row saves "20" for user 7
        /// and returns 20; the same name for user 8 is a separate row and a separate cache entry.
        /// </summary>
        public static int getConfiguration(int ID_AppUser, string ConfigurationName, int DefaultValue = default(int)) {
            return getConfigurationValue(ID_AppUser, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// A long default is saved as its digits and read back through the Int64 branch.
        /// </summary>
        public static long getConfiguration(int ID_AppUser, string ConfigurationName, long DefaultValue = default(long)) {
            return getConfigurationValue(ID_AppUser, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// A float default is saved through its ToString and read back through the Single branch.
        /// </summary>
        public static float getConfiguration(int ID_AppUser, string ConfigurationName, float DefaultValue = default(float)) {
            return getConfigurationValue(ID_AppUser, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// A bool default is saved through ToString, so a new row holds True or False.
        /// </summary>
        public static bool getConfiguration(int ID_AppUser, string ConfigurationName, bool DefaultValue = default(bool)) {
            return getConfigurationValue(ID_AppUser, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// A null default is replaced by this class's own START_INSTANT, a separate writable field
        /// from the one in TAppConfiguration, so a missing setting is created holding its ticks.
        /// </summary>
        public static DateTime getConfiguration(int ID_AppUser, string ConfigurationName, DateTime? DefaultValue = null) {
            DateTime value = START_INSTANT;
            if (DefaultValue.HasValue) {
                value = DefaultValue.Value;
            }
            return getConfigurationValue(ID_AppUser, ConfigurationName, value);
        }
        
        /// <summary>
        /// Each element is parsed separately, and an empty or missing setting gives an empty array
        /// rather than null.
        /// </summary>
        public static bool[] getConfiguration(int ID_AppUser, string ConfigurationName, bool[] DefaultValue = null) {
            // Calls array method.
            var values = getConfigurationArray(ID_AppUser, ConfigurationName, DefaultValue);
            // Return empty if no values.
            if (values.Length == 0) return new bool[0];
            // Change values to expected values.
            else return Array.ConvertAll(values, value => value.Parse(false));
        }
        
        /// <summary>
        /// Each element is parsed to int; an empty stored value gives an empty array.
        /// </summary>
        public static int[] getConfiguration(int ID_AppUser, string ConfigurationName, int[] DefaultValue = null) {
            // Calls array method.
            var values = getConfigurationArray(ID_AppUser, ConfigurationName, DefaultValue);
            // Return empty if no values.
            if (values.Length == 0) return new int[0];
            // Change values to expected values.
            else return Array.ConvertAll(values, value => value.Parse(0));
        }
        
        /// <summary>
        /// String elements come back exactly as split, with no parsing.
        /// </summary>
        public static string[] getConfiguration(int ID_AppUser, string ConfigurationName, string[] DefaultValue = null) {
            // Return array of data.
            return getConfigurationArray(ID_AppUser, ConfigurationName, DefaultValue);
        }
        
        /// <summary>
        /// A null or empty default leaves the empty string, which is stored on first read and later
        /// reads back as an empty array.
        /// </summary>
        private static string[] getConfigurationArray<ArrayType>(int ID_AppUser, string ConfigurationName, ArrayType[] DefaultValue = null) {
            // Set default value of string as concatenated values.
            string value = String.Empty;
            // If null or empty, send empty values. Else, set default value as joined values using the specified 
            // separator SP_UNIT_STR -- special ASCII character.
            if (DefaultValue != null && DefaultValue.Length > 0) {
                // For {"a", "b"} the stored text is a, the separator and b, and reading splits it
                // back into two elements; an element containing the separator would come back
                // split.
                value = String.Join(AppEngine.Lib.Text.SP_UNIT_STR, DefaultValue);
            }
            // Retrieve value of configuration.
            string values = getConfigurationValue(ID_AppUser, ConfigurationName, value);
            // Return values. If empty, return empty array, else, return splitted values.
            if (String.IsNullOrEmpty(values)) return new string[0];
            else return values.Split(AppEngine.Lib.Text.SP_UNIT);
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, string ConfigurationValue) {
            // Overwrites any existing value for this user and name; a missing row is created by
            // the same call.
            setConfigurationValue(ID_AppUser, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, int ConfigurationValue) {
            // The int is stored through Convert.ToString and read back through the Int32 branch.
            setConfigurationValue(ID_AppUser, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, bool ConfigurationValue) {
            // The bool is stored as True or False.
            setConfigurationValue(ID_AppUser, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, DateTime ConfigurationValue) {
            // The DateTime is stored as its tick count by setConfigurationValue.
            setConfigurationValue(ID_AppUser, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, long ConfigurationValue) {
            // The long is stored as its digits.
            setConfigurationValue(ID_AppUser, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, float ConfigurationValue) {
            // The float is stored through Convert.ToString and read back through the Single
            // branch.
            setConfigurationValue(ID_AppUser, ConfigurationName, ConfigurationValue);
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, string[] ConfigurationValue) {
            // Transform to safe array of values and set it to the configuration.
            setConfigurationValue(ID_AppUser, ConfigurationName, String.Join(AppEngine.Lib.Text.SP_UNIT_STR, ConfigurationValue));
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, int[] ConfigurationValue) {
            // Arrays are joined with SP_UNIT_STR so getConfigurationArray can split them back; an
            // empty array stores an empty string.
            setConfigurationValue(ID_AppUser, ConfigurationName, String.Join(AppEngine.Lib.Text.SP_UNIT_STR, ConfigurationValue));
        }
        
        /// <summary>
        /// Sets a specific user configuration. This method overwrites because the values here, are static per user.
        /// </summary>
        /// <param name="ID_AppUser">The reference of the user.</param>
        /// <param name="ConfigurationName">The name of the configuration.</param>
        /// <param name="ConfigurationValue">The value of the configuration.</param>
        public static void setConfiguration(int ID_AppUser, string ConfigurationName, bool[] ConfigurationValue) {
            // Bools join as True and False, which the bool[] getter parses element by element.
            setConfigurationValue(ID_AppUser, ConfigurationName, String.Join(AppEngine.Lib.Text.SP_UNIT_STR, ConfigurationValue));
        }
        
        /// <summary>
        /// Synchronized on a static method locks the TAppUserConfiguration type, so setters and
        /// getters for all users run one at a time, database work included.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static void setConfigurationValue(int ID_AppUser, string ConfigurationName, object Value) {
            if (Value is DateTime) {
                // Ticks make the stored text the digit string that the TypeCode.DateTime branch
                // reads back; the DateTime Kind is not kept.
                Value = ((DateTime) Value).Ticks;
            }
            // A null value is stored as empty, which reads back as the default.
            string newValue = Convert.ToString(Value);
            // First, if no cache for this user, create it.
            if (TAppUserConfiguration.cache == null) TAppUserConfiguration.cache = new Dictionary<int, Dictionary<string, string>>();
            // Then, we have a valid cache, but no cache for this user, create it.
            Dictionary<string, string> userConfiguration;
            // A user seen for the first time gets an empty dictionary, so a value can be cached
            // before any read for that user.
            if (TAppUserConfiguration.cache.ContainsKey(ID_AppUser)) {
                userConfiguration = TAppUserConfiguration.cache[ID_AppUser];
            }
            else {
                userConfiguration = new Dictionary<string, string>();
                TAppUserConfiguration.cache[ID_AppUser] = userConfiguration;
            }
            // The cache takes the new value before the row is saved, so later reads in this
            // process return it without a query.
            userConfiguration[ConfigurationName] = newValue;
            TAppUserConfiguration.cache[ID_AppUser] = userConfiguration;
            // Verify that this not exist in the database.
            TAppUserConfiguration config = _GetFirst<TAppUserConfiguration>(Dao.TableAppUserConfiguration.TableInformation.Query()
                                                                            .MaxRows(1)
                                                                            .AND(Dao.TableAppUserConfiguration.Fields.CName, AppEngine.Data.QueryBuilder.Operators.Equal, ConfigurationName)
                                                                            .AND(Dao.TableAppUserConfiguration.Fields.ID_AppUser, AppEngine.Data.QueryBuilder.Operators.Equal, ID_AppUser)
                                                                            .GetDataTable());
            // First, check if we need to create the user configuration.
            if (config._ID <= 0)
            {
                // Only a new row gets its name and user set; an existing row keeps them and just
                // takes the new value.
                config._CName = ConfigurationName;
                config._ID_AppUser = ID_AppUser;
            }
            // Stored as plain text, unlike TAppConfiguration, which encrypts the value and hashes
            // the name.
            config._CValue = newValue;
            config.Save();
        }
        
        /// <summary>
        /// Shares the type lock with setConfigurationValue, so the cache check and the row creation
        /// below cannot interleave with a write.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static TypeRequired getConfigurationValue<TypeRequired>(int ID_AppUser, string ConfigurationName, TypeRequired DefaultValue) {
            // First, check user cache, to use only 1 query in all AppUSer Configuration.
            if (TAppUserConfiguration.cache == null) TAppUserConfiguration.cache = new Dictionary<int, Dictionary<string, string>>();
            // Then, we have a valid cache, but no cache for this user, create it.
            Dictionary<string, string> userConfiguration;
            // Creating an empty user dictionary on a miss lets the lookup below treat an unknown
            // user the same as an unknown name.
            if (TAppUserConfiguration.cache.ContainsKey(ID_AppUser)) {
                userConfiguration = TAppUserConfiguration.cache[ID_AppUser];
            }
            else {
                userConfiguration = new Dictionary<string, string>();
                TAppUserConfiguration.cache[ID_AppUser] = userConfiguration;
            }
            // After we've set values, we get the first configuration happend.
            string value;
            // A cache hit returns without touching the database; the first read of each user and
            // name per process does one query.
            if (!userConfiguration.TryGetValue(ConfigurationName, out value)) {
                // Fetches at most one row matched by the plain name and the user ID; an _ID of
                // zero or less means no row exists.
                TAppUserConfiguration config = _GetFirst<TAppUserConfiguration>(Dao.TableAppUserConfiguration.TableInformation.Query()
                                                                                .MaxRows(1)
                                                                                .AND(Dao.TableAppUserConfiguration.Fields.CName, AppEngine.Data.QueryBuilder.Operators.Equal, ConfigurationName)
                                                                                .AND(Dao.TableAppUserConfiguration.Fields.ID_AppUser, AppEngine.Data.QueryBuilder.Operators.Equal, ID_AppUser)
                                                                                .GetDataTable());
                // First, check if we need to create the user configuration / force update of default values.
                if (config._ID <= 0) {
                    // If default value is a DateTime, we need to get the DateTime as Ticks.
                    if (typeof(TypeRequired) == typeof(DateTime)) {
                        // The cast goes through object because TypeRequired cannot be cast to
                        // DateTime directly.
                        value = ((DateTime) (object) DefaultValue).Ticks.ToString();
                    }
                    // Else, we get the data as original string.
                    else value = DefaultValue.ToString();

                    // A missing row is created with the default, so from then on the stored value
                    // wins over any default passed by later calls.
                    config._CName = ConfigurationName;
                    config._CValue = value;
                    config._ID_AppUser = ID_AppUser;
                    config.Save();
                }
                // For a new row this is the default text just saved; for an existing one it is the
                // stored value, cached even when empty.
                value = config._CValue;
                // Write the value of the configuration.
                userConfiguration[ConfigurationName] = value;
            }

            // Set data to be returned.
            // First, return null or default if the value in db is empty or null.
            if (String.IsNullOrEmpty(value)) {
                // An empty stored value returns this call's DefaultValue without writing anything.
                return DefaultValue;
            }
            // Else, convert the type as specified in the Type argument.
            else {
                Type TypeArgument = typeof(TypeRequired);
                // The type code of TypeRequired picks the parse; each result is boxed to object
                // and cast back to TypeRequired.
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
                        // The stored tick count becomes a DateTime with unspecified Kind.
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
    }
}
