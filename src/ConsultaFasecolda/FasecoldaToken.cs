/*
 * Obtains and caches an authorization token from a token endpoint, using a password grant with
 * settings read once when the class is first used. GetToken returns the cached token while it is
 * still valid. Otherwise it calls LoadJSON, which posts the form fields and parses the JSON reply,
 * including JSON error bodies. Every failure is logged with the password masked, and an empty
 * string is returned. The token and its expiry are static, so all callers share them.
 */
using System;
using System.Collections.Generic; 
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq;
using System.Linq; 
using System.IO;
using System.Net; 

namespace ConsultaFasecolda
{
	public partial class FasecoldaInfo
	{
	}

	public static class FasecoldaToken
	{
		#region Private Properties
		private const string MODULE_NAME = "FasecoldaScheduler"; 
		/// <summary>
		/// Together with expires, this starts out empty, so the first GetToken call always fetches
		/// a token.
		/// </summary>
		private static string token = string.Empty; 
		private static DateTime expires = DateTime.MinValue;
		
		private static string Urltoken { get; set; }
		private static string GrantType { get; set; }
		private static string Username { get; set; }
		private static string Password { get; set; }
		#endregion 

		#region Private Static Methodos
		/// <summary>
		/// Runs once before the first member access; the URL and grant type fall back to empty
		/// strings when they are not configured.
		/// </summary>
		static FasecoldaToken() 
		{
			Urltoken = Galterex.Process.Data.TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_urltoken", string.Empty); 
			GrantType = Galterex.Process.Data.TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_grantype", string.Empty); 
			Username = Galterex.Process.Data.TAppConfiguration.GetSecureConfiguration(MODULE_NAME, "fasecolda_sched_username"); 
			Password = Galterex.Process.Data.TAppConfiguration.GetSecureConfiguration(MODULE_NAME, "fasecolda_sched_password"); 
		}

		private static JObject LoadJSON()
		{
			using (WebClient wc = new WebClient()) 
			{
				var data = new System.Collections.Specialized.NameValueCollection();
				data.Add("grant_type", GrantType);
				data.Add("username", Username);
				data.Add("password", Password);
				
				wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

				string json; 
				try 
				{
					// UploadValues sends a POST with the fields form-encoded and returns the raw
					// response bytes.
					var responseBytes = wc.UploadValues(Urltoken, data); 
					json = System.Text.Encoding.UTF8.GetString(responseBytes); 
				}
				catch (WebException ex) {
					var httpsRes = (HttpWebResponse)ex.Response;
					// A non-JSON error body, or no response at all, is rethrown undisposed so
					// GetToken logs the HTTP status; a JSON error body is parsed instead so its
					// "error" fields reach the log.
					if (httpsRes == null || !httpsRes.Headers["Content-Type"].Contains("application/json")) {
						throw; 
					}
					using (httpsRes) 
					{ 
						using (StreamReader reader = new StreamReader(httpsRes.GetResponseStream())) 
						{ 
							json = reader.ReadToEnd(); 
						}
					}
				}
				// A success body that is not JSON makes Parse throw, which GetToken's general
				// catch logs.
				return JObject.Parse(json);
			}
		}

		#endregion 

		public static string GetToken( bool force = false )
		{
			// Any caller can pass force to skip the cache, even when the token is still valid.
			if (!force && DateTime.Now < expires && !string.IsNullOrEmpty(token)) { return token; }
			try
			{
				MainController.WriteLog("Fasecolda::GetToken", "Obteniendo nuevo Token", false, null); 
				var info = LoadJSON(); 
				var error = info["error"];
				if (error != null) 
				{
					MainController.WriteLog("Fasecolda::GetToken", "Error al obtener token de autenticación", true, new Dictionary<string, string>()
					{
						["error"] = (string)error, 
						["description"] = (string)info["error_description"], 
						["granttype"] = GrantType, 
						["username"] = Username, 
						["password"] = "*******"
					});
					// A JSON error reply leaves the cached token and expiry as they were.
					return string.Empty;
				}
				
				var newToken = info["access_token"]; 
				if (newToken != null) 
				{
					var bearer = info["token_type"]; 
					// A missing or non-numeric expires_in throws here and ends in the general
					// catch.
					var expiresIn = (int)info["expires_in"];
					
					// Joins the type and the value with a space, for example "Bearer abc".
					token = string.Join(" ", bearer, newToken); 
					// Expiry is moved 120 seconds early: with expires_in 3600, the token is reused
					// for 3480 seconds and then refetched.
					expires = DateTime.Now.AddSeconds(expiresIn - 120); 
					MainController.WriteLog("Fasecolda::GetToken", "Token generado con éxito", false, null); 
					return token; 
				}

				MainController.WriteLog("Fasecolda::GetToken", "Respuesta inesperada del tokenizador", true, new Dictionary<string, string>()
				{
					["granttype"] = GrantType, 
					["username"] = Username, 
					["password"] = "*******", 
					["response"] = Convert.ToString(info)
				});
			}
			catch (WebException ex) 
			{
				MainController.WriteLog("Fasecolda::GetToken", "Error al obtener token de autenticación", true, new Dictionary<string, string>()
				{
					["error"] = ex.Message, 
					["code"] = ((HttpWebResponse)ex.Response)?.StatusCode.ToString(), 
					["description"] = ((HttpWebResponse)ex.Response)?.StatusDescription, 
					["granttype"] = GrantType, 
					["username"] = Username, 
					["password"] = "*******"
				});
			}
			catch (Exception ex) 
			{
				MainController.WriteLog("Fasecolda::GetToken", "Error al obtener token de autenticación", true, new Dictionary<string, string>()
				{
					["error"] = ex.Message, 
					["granttype"] = GrantType, 
					["username"] = Username, 
					["password"] = "*******"
				});
			}
			// Every failure path ends here with an empty string and leaves the cache unchanged.
			return string.Empty; 
		}
	}
}
