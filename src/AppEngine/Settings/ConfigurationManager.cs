/*
 * Reads typed values from the application's appSettings section, falling back to a caller-supplied
 * default and logging whenever a key is missing or a value cannot be parsed. Every typed getter
 * goes through GetConfiguration, passing its default as text so that a missing key parses back to
 * the same default. It also reads connection strings and writes appSettings entries into either a
 * web or an executable configuration file.
 */
using AppEngine.Lib;
using System;

namespace AppEngine.Settings
{
	/// <summary>
	/// Clase que simpifica el manejo de la sección AppSettings del archivo de configuración.
	/// Utilice esta clase en remplazo de <seealso cref="System.Configuration.ConfigurationManager"/>
	/// </summary>
	public static class ConfigurationManager
	{
		private static string ReturnDefault(string ConfigurationName, string DefaultValue)
		{
			// Logged on every read of a missing key, not only the first.
			Log.GetLog("ConfigurationManager", "ReturnDefault(). Valor por defecto retornado.", Log.RegisterEventType.Information)
				 .AddInfo("ConfigurationName", ConfigurationName)
				 .AddInfo("DefaultValue", DefaultValue)
				 .WriteLog();

			return DefaultValue;
			}

		/// <summary>
		/// Obtiene el contenido de la configuración solicitada. 
		/// Si esta configuración no existe, retorna el valor por defecto.
		/// </summary>
		public static string GetConfiguration(string name, string Default = "")
		{
			try
			{
				// A null value means the key is missing; an empty value is returned as it is.
				return System.Configuration.ConfigurationManager.AppSettings[name] ?? ReturnDefault(name, Default);
			}
			catch(Exception ex)
			{
				Log.GetLog("ConfigurationManager", "GetConfiguration(). Error al recuperar valor de configuración")
					 .AddInfo("ConfigurationName", name)
					 .AddInfo("DefaultValue", Default)
					 .AddInfo("Ex", ex.Message)
					 .WriteLog();

				return Default;
			}
		}

		/// <summary>
		/// Obtiene el valor de la propiedad como integer. 
		/// Si esta configuración no existe, retorna el valor por defecto.
		/// </summary>
		public static int GetInt(string name, int Default = 0)
		{
			try
			{
				// The default is passed as text so that a missing key parses back to it; an empty
				// or non-numeric value is logged and also gives the default.
				return Int32.Parse(GetConfiguration(name, Default.ToString()));
			}
			catch(Exception ex)
			{
				Log.GetLog("ConfigurationManager", "GetInt(). Error al convertir a entero")
					 .AddInfo("ConfigurationName", name)
					 .AddInfo("DefaultValue", Default)
					 .AddInfo("Ex", ex.Message)
					 .WriteLog();

				return Default;
			}
		}

		/// <summary>
		/// Obtiene el valor de la propiedad como array de integers. 
		/// Si esta configuración no existe, retorna el valor por defecto.
		/// </summary>
		public static int[] GetIntArray(string name, int[] Default = null)
		{
			// A missing or empty setting returns Default, which may be null.
			string value = GetConfiguration(name);

			if (string.IsNullOrEmpty(value)) return Default;

			// "1|2|3" gives {1, 2, 3}; one bad element such as "1|x" makes the whole result
			// Default.
			string[] values = value.Split('|');

			if (values.Length == 0) return Default;

			int[] results = new int[values.Length];

			for (int i = 0; i < results.Length; i++)
			{
				try
				{
					results[i] = int.Parse(values[i]);
				}
				catch (Exception ex)
				{
					Log.GetLog("ConfigurationManager", "GetIntArray(). Error al convertir a entero")
						 .AddInfo("ConfigurationName", name)
						 .AddInfo("ValueToConvert", values[i])
						 .AddInfo("Ex", ex.Message)
						 .WriteLog();

					 // The partly filled array is discarded.
					 return Default;
				}
			}

			return results;
		}
		/// <summary>
		/// Obtiene el valor de la propiedad como booleano. 
		/// Si esta configuración no existe, retorna el valor por defecto.
		/// </summary>
		public static bool GetBool(string name, bool Default = false)
		{
			try
			{
				// bool.Parse accepts "true" or "false" in any letter case; anything else is logged
				// and gives the default.
				return bool.Parse(GetConfiguration(name, Default.ToString()));
			}
			catch (Exception ex)
			{
				Log.GetLog("ConfigurationManager", "GetBool(). Error al convertir a boolean")
					 .AddInfo("ConfigurationName", name)
					 .AddInfo("DefaultValue", Default)
					 .AddInfo("Ex", ex.Message)
					 .WriteLog();

				return Default;
			}
		}

		/// <summary>
		/// Obtiene el valor de la propiedad como una cadena. 
		/// Si esta configuración no existe, retorna el valor por defecto.
		/// </summary>
		public static string GetString(string name, string Default = "")
		{
			return GetConfiguration(name, Default);
		}

		/// <summary>
		/// Obtiene el contenido de la configuración como un array de cadenas.
		/// Si esta configuración no existe, retorna el valor por defecto.
		/// </summary>
		public static string[] GetStringArray(string name, string[] Default = null)
		{
			string value = GetConfiguration(name, "");

			if (string.IsNullOrEmpty(value)) return Default;

			string[] values = value.Split('|');

			if (values.Length == 0) return Default;

			return values;
		}

		/// <summary>
		/// Obtiene el valor de la propiedad como valor flotante de simple precisión.
		/// Si esta configuración no existe, retorna el valor por defecto.
		/// </summary>
		public static float GetFloat(string name, float Default = 0)
		{
			try
			{
				// Default.ToString() and float.Parse both use the current culture, so the
				// default's decimal separator survives the round trip.
				return float.Parse(GetConfiguration(name, Default.ToString()));
			}
			catch (Exception ex)
			{
				Log.GetLog("ConfigurationManager", "GetFloat(). Error al convertir a boolean")
					 .AddInfo("ConfigurationName", name)
					 .AddInfo("DefaultValue", Default)
					 .AddInfo("Ex", ex.Message)
					 .WriteLog();

				return Default;
			}
		}

		/// <summary>
		/// Obtiene el valor de la propiedad como valora flotante double precisión. Por ejemplo para operaciones matemáticas.
		/// Si esta configuración no existe, retorna el valor por defecto.
		/// </summary>
		public static double GetDouble(string name, double Default = 0)
		{
			try
			{
				// As with GetFloat, formatting and parsing share the current culture.
				return double.Parse(GetConfiguration(name, Default.ToString()));
			}
			catch (Exception ex)
			{
				Log.GetLog("ConfigurationManager", "GetDouble(). Error al convertir a boolean")
					 .AddInfo("ConfigurationName", name)
					 .AddInfo("DefaultValue", Default.ToString())
					 .AddInfo("Ex", ex.Message)
					 .WriteLog();

				return Default;
			}
		}

		/// <summary>
		/// Determina si existen cadenas de conexión en el archivo de configuración.
		/// </summary>
		public static bool HasConnectionStrings()
		{
			return System.Configuration.ConfigurationManager.ConnectionStrings.Count > 0;
		}

		public static string GetStringConnection(int index = 0)
		{
			// Returns an empty string when there are no connection strings at all; an index beyond
			// the collection is not checked here.
			return HasConnectionStrings() ? System.Configuration.ConfigurationManager.ConnectionStrings[index].ConnectionString : string.Empty;
		}

		/// <summary>
		/// Establece la configuración en el app settings de un archivo Web.Config
		/// </summary>
		public static void SetWebConfiguration(string name, string value)
		{
			// "~" opens the configuration file at the web application's root.
			var config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");

			// A missing key is added and an existing one is overwritten, so repeated calls never
			// create duplicate keys.
			if (config.AppSettings.Settings[name] == null)
				config.AppSettings.Settings.Add(name, value);
			else
				config.AppSettings.Settings[name].Value = value;

			// Save writes the change to the file on disk.
			config.Save();
	}

		/// <summary>
		/// Establece la configuración en el app settings de un archivo app.config
		/// </summary>
		public static void SetAppConfiguration(string name, string value)
		{
			// Opens the configuration file of the running executable, not a per-user one.
			var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

			if (config.AppSettings.Settings[name] == null)
				config.AppSettings.Settings.Add(name, value);
			else
				config.AppSettings.Settings[name].Value = value;

			config.Save();
		}
	}


}
