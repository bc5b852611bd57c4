/*
 * Downloads paged vehicle-guide records from a remote JSON service over a range of dates and hands
 * the result to the ProcessOnOsiris step. The schedule constructor reads settings, normalises the
 * query URL and turns the schedule's parameter text into a start and end date. ProcessData then
 * splits that span into chunks of at most max_range days, queued as "start|end" strings. For each
 * chunk it follows nextPageLink pages through LoadJSON, passes each page's items to ProcessItems
 * and retries failed or denied requests. The other constructor skips the download and calls
 * ProcessOnOsiris directly with the count from FindMaxModel.
 */
using AppEngine.Lib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Newtonsoft.Json.Linq;

namespace ConsultaFasecolda
{
	public partial class FasecoldaInfo
	{
		private const string MODULE_NAME = "FasecoldaScheduler";
		private const string USADO = "USADO";
		private const string NUEVO = "NUEVO";

		TFasecoldaSchedule schedule;
		Service instance;
		int token_retries;
		int token_try_time;
		int getdata_retries;
		int getdata_try_time;
		int page_size;
		int max_range;
		bool use_droptable;

		string domain_url;
		string query_url;
		string date_format;
		string start_date;
		string end_date;

		string oracle_host;
		string oracle_ssid;
		int oracle_port;
		string oracle_user;
		string oracle_pwd;
		string oracle_table;

		/// <summary>
		/// Elapsed milliseconds of every request made through LoadJSON. A request that fails still
		/// adds an entry. ProcessData clears the list at the start of each run.
		/// </summary>
		List<long> times;
		/// <summary>
		/// Pending date chunks, each stored as "start|end" in date_format. fill_dates_to_process
		/// fills the queue and ProcessData drains it.
		/// </summary>
		Queue<string> queue;

		/// <summary>
		/// Initialize must run before the query_url check below. SetQueryDates must run after
		/// schedule is assigned, because it reads the schedule's parameter text.
		/// </summary>
		public FasecoldaInfo(TFasecoldaSchedule schedule, Service current_service)
		{
			Initialize();

			this.schedule = schedule;
			this.instance = current_service;

			// Adds a trailing '?' so ProcessData can append "&PageSize=..." straight after it. A
			// URL one character long is left unchanged.
			if (!string.IsNullOrEmpty(query_url) && query_url.Length > 1 && query_url[query_url.Length - 1] != '?')
				query_url += "?";

			times = new List<long>();
			queue = new Queue<string>();
			SetQueryDates();
		}

		/// <summary>
		/// Runs immediately without contacting the remote service. A placeholder schedule is built
		/// so that code reading schedule fields has an object to use.
		/// </summary>
		public FasecoldaInfo(string row_group, bool clear_before)
		{
			Initialize();
			
			schedule = new TFasecoldaSchedule() { _Description = "Run on air" };

			// The value from FindMaxModel takes the place of the per-page insert count that
			// ProcessData would normally pass on.
			var model = TFasecoldaCambiosGuiaModelo.FindMaxModel();
			ProcessOnOsiris(model, row_group, clear_before);
		}

		/// <summary>
		/// Every value comes from configuration under the same module name. The retry counts
		/// default to 0, which disables retries, and the wait times are in seconds.
		/// </summary>
		void Initialize()
		{
			domain_url = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_urldomain", string.Empty);
			query_url = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_urlconsultas", string.Empty);
			token_retries = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_token_retries", 0);
			token_try_time = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_token_retries_time", 60);
			page_size = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_pagesize", 10);
			max_range = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_dateranges", 10);
			date_format = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_dateformat", "MM/dd/yyyy");
			getdata_retries = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_getdata_retries", 0);
			getdata_try_time = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_getdata_time_retries", 60);
			oracle_host = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_osiris_host", string.Empty);
			oracle_ssid = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_osiris_ssid", string.Empty);
			oracle_port = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_osiris_port", 0);
			oracle_user = TAppConfiguration.GetSecureConfiguration(MODULE_NAME, "fasecolda_sched_osiris_user");
			oracle_pwd = TAppConfiguration.GetSecureConfiguration(MODULE_NAME, "fasecolda_sched_osiris_pwd");
			oracle_table = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_osiris_table", string.Empty);
			use_droptable = TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_clear_with_droptable", true);
		}

		/// <summary>
		/// Sets start_date and end_date as strings in date_format. An option that matches no
		/// keyword and has no separator leaves both at today's date.
		/// </summary>
		void SetQueryDates()
		{
			var option = schedule._ParameterInfo.ToUpper();
			// In .NET format strings a bare "/" is replaced by the culture's date separator.
			// Quoting it keeps a literal slash, so "MM/dd/yyyy" becomes "MM'/'dd'/'yyyy".
			// ConvertToDate reverses this before splitting.
			date_format = date_format.Replace("/", "'/'");
			start_date = end_date = DateTime.Now.ToString(date_format);

			if (option == "TODAY")
			{
				start_date = end_date = DateTime.Today.ToString(date_format);
				return;
			}

			if (option == "YESTERDAY")
			{
				start_date = end_date = DateTime.Today.AddDays(-1).ToString(date_format);
				return;
			}

			if (option == "LASTWEEK")
			{
				start_date = DateTime.Today.AddDays(-7).ToString(date_format);
				end_date = DateTime.Today.AddDays(-1).ToString(date_format);
				return;
			}

			if (option == "LASTMONTH")
			{
				start_date = DateTime.Today.AddDays(-30).ToString(date_format);
				end_date = DateTime.Today.AddDays(-1).ToString(date_format);
				return;
			}

			if (option == "PASTMONTH")
			{
				// PASTMONTH covers the whole previous calendar month. Start is the 1st of last
				// month, and end is the day before the 1st of this month, which is last month's
				// final day.
				var tm = DateTime.Today.AddMonths(-1);
				start_date = new DateTime(tm.Year, tm.Month, 1).ToString(date_format);
				end_date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1).ToString(date_format);
				return;
			}

			// Custom ranges such as "START:-10;END:-1" are handled here. The option was
			// upper-cased, so the keys must be START and END. A missing key keeps today's date.
			if (option.Contains(";") || option.Contains(",") || option.Contains("|"))
			{
				foreach (string option_clause in option.Split(new char[] { ';', ',', '|' }))
				{
					string[] values = option_clause.Trim().Split(':');
					if (values.Length == 2)
					{
						if (values[0].Trim() == "START") start_date = values[1].Trim();
						if (values[0].Trim() == "END") end_date = values[1].Trim();
					}
				}

				int daynum = 0;
				// A plain integer is treated as an offset in days from today. With "START:-10" the
				// start becomes ten days ago in date_format. Any other text is kept as written and
				// must later parse in ConvertToDate.
				if (int.TryParse(start_date, out daynum))
					start_date = DateTime.Today.AddDays(daynum).ToString(date_format);

				if (int.TryParse(end_date, out daynum))
					end_date = DateTime.Today.AddDays(daynum).ToString(date_format);

				return;
			}
		}

		/// <summary>
		/// try_load counts token attempts made for this URL. GetToken receives true only on a
		/// retry. Retries happen through recursion, up to token_retries extra calls.
		/// </summary>
		JObject LoadJSON(string url, int try_load = 0)
		{
			var access_token = FasecoldaToken.GetToken(try_load > 0);
			if (string.IsNullOrEmpty(access_token))
			{
				MainController.WriteLog("CallFasecolda::" + schedule._ParameterInfo,
					string.Format("[{0}] No fue posible obtener un token de autenticación válido (Intento: {1})",
						schedule._ID, try_load), true);

				if (try_load < token_retries)
				{
					// Waits token_try_time seconds in one-second steps, so a service stop is
					// noticed within about a second and returns null.
					for (int t = 0; t < token_try_time; t++)
					{
						Thread.Sleep(1000);
						if (!this.instance.KeepRunning)
						{
							return null;
						}
					}

					return LoadJSON(url, try_load + 1);
				}

				return null;
			}

			var stopWatch = new Stopwatch();
			using (var wc = new System.Net.WebClient())
			{
				wc.Headers.Add("Authorization", access_token);
				wc.Encoding = Encoding.UTF8;

				if (MainController.DebugMode)
					MainController.WriteLog("CallFasecolda::LoadJSON()",
						string.Format("[{0}] Lanzando petición Fasecolda: {1}", schedule._ID, url), false);

				string json = null;
				try
				{
					stopWatch.Start();
					json = wc.DownloadString(url);
					stopWatch.Stop();
					MainController.WriteLog("CallFasecolda::LoadJSON()",
						string.Format("[{0}] Petición finalizada: {1}", schedule._ID, url));
				}
				catch (WebException wex)
				{
					MainController.WriteLog("CallFasecolda::LoadJSON()",
						string.Format("[{0}] Error al obtener información: {1}", schedule._ID, url), true,
						new Dictionary<string, string>() { { "Error", wex.Message } });

					stopWatch.Stop();

					// Some error responses still carry a JSON body. If the error response has a
					// JSON content type, that body is read and parsed like a normal result.
					// Otherwise the original WebException is rethrown to the caller.
					using (HttpWebResponse response = (HttpWebResponse)wex.Response)
					{
						if (response == null || response.Headers["Content-Type"] == null || !response.Headers["Content-Type"].Contains("application/json"))
							throw;

						using (var reader = new StreamReader(response.GetResponseStream()))
						{
							json = reader.ReadToEnd();
						}
					}
				}
				finally
				{
					// Runs on both success and failure, so times gains one entry per request that
					// reached the download step.
					times.Add(stopWatch.ElapsedMilliseconds);
				}

				// Throws if the body is not a valid JSON object. ProcessData's catch around
				// LoadJSON turns that into a null response.
				return JObject.Parse(json);
			}
		}

		/// <summary>
		/// Builds one "name=value" pair for the query string, used with "&amp;" in ProcessData.
		/// </summary>
		string value(string name, string value)
		{
			return name + "=" + value;
		}

		/// <summary>
		/// Splits the inclusive range into chunks of max_range days. With max_range 10 and a span
		/// from day 1 to day 25, the chunks are 1–10, 11–20 and 21–25. The last chunk is clipped to
		/// the end date.
		/// </summary>
		void fill_dates_to_process()
		{
			var dtStart = ConvertToDate(start_date);
			var dtEnd = ConvertToDate(end_date);

			for (DateTime dt = dtStart; dt <= dtEnd; dt = dt.AddDays(max_range))
			{
				var dtBase = dt.AddDays(max_range - 1);
				if (dtBase > dtEnd)
					dtBase = dtEnd;

				queue.Enqueue(dt.ToString(date_format) + "|" + dtBase.ToString(date_format));
			}
		}

		/// <summary>
		/// Maps date pieces by position against date_format. With "MM/dd/yyyy", the first piece is
		/// the month, the second the day and the third the year. An expression may use '/', '-' or
		/// '.' as its separator.
		/// </summary>
		DateTime ConvertToDate(string expression)
		{
			var exValues = expression.Split('/', '-', '.');
			var fmValues = date_format.Replace("'/'", "/").Split('/', '-', '.');

			if (exValues.Length < 3)
				throw new Exception("Se requiere un separador para las fechas");

			// A field that no format piece matches stays 0 and is rejected by the range checks
			// below. A format without "d" therefore always throws.
			int day = 0, month = 0, year = 0;

			for (int f = 0; f < exValues.Length; f++)
			{
				if (fmValues[f].Contains("d"))
					day = TypeTools.Parse(exValues[f], 0);

				if (fmValues[f].Contains("M"))
					month = TypeTools.Parse(exValues[f], 0);

				if (fmValues[f].Contains("y"))
					year = TypeTools.Parse(exValues[f], 0);
			}

			if (day < 1 || day > 31) throw new Exception("Formato de fecha inválido o fallo en la conversión. Day:" + day.ToString());
			if (month < 1 || month > 12) throw new Exception("Formato de fecha inválido o fallo en la conversión. Month" + month.ToString());
			if (year < 1990 || year > 2100) throw new Exception("Formato de fecha inválido o fallo en la conversión. Year" + year.ToString());

			// Day 31 passes the range check, but the DateTime constructor still throws for a month
			// that lacks that day.
			return new DateTime(year, month, day);
		}

		/// <summary>
		/// Each run shares one batch key and timestamp across every chunk and page. The finally
		/// block hands max_insertions to ProcessOnOsiris even after a stop signal, exhausted
		/// retries or an exception.
		/// </summary>
		public void ProcessData()
		{
			var total_requests = 0;
			var max_insertions = 0;
			var attempt = 0;

			PageLoaded = 0;
			times.Clear();

			fill_dates_to_process();
			var batch_key = Guid.NewGuid().ToString();
			var batch_time = DateTime.UtcNow;

			try
			{
				while (queue.Count > 0)
				{
					var dates = queue.Dequeue().Split('|');
					// The first request of a chunk builds its URL from configuration. Later pages
					// use the server's nextPageLink instead.
					var url = string.Join("&", new string[]
					{
						domain_url + query_url,
						value("PageSize", page_size.ToString()),
						value("FechaInicio", dates[0]),
						value("FechaFin", dates[1])
					});
					var prev_url = string.Empty;

					while (!string.IsNullOrEmpty(url))
					{
						if (!this.instance.KeepRunning)
						{
							if (MainController.VerboseRunning)
								MainController.WriteLog("FasecoldaInfo::ProcessData", string.Format("[{0}] Abortando proceso. Stop service received", schedule._ID));
							return;
						}

						// The attempt counter only grows while the same URL is requested again;
						// any new page URL resets it to 0. prev_url is the URL of the previous
						// pass, so a retry of any page counts up.
						attempt = (prev_url == url) ? attempt + 1 : 0;
						prev_url = url;

						JObject response = null;
						if (MainController.DebugMode)
							MainController.WriteLog("FasecoldaInfo::ProcessData", "Consultando información", false,
								new Dictionary<string, string>()
								{
									{ "parameter", schedule._ParameterInfo },
									{ "pageSize", page_size.ToString() },
									{ "pageLoaded", PageLoaded.ToString() },
									{ "fechaInicio", dates[0] },
									{ "fechaFin", dates[1] },
									{"intento", attempt.ToString()},
									{ "url", url }
								});

						try
						{
							response = LoadJSON(url);
						}
						catch (Exception e)
						{
							MainController.WriteLog("FasecoldaInfo::ProcessData",
								string.Format("[{0}] Error crítico al obtener información", schedule._ID), true,
								new Dictionary<string, string>()
								{
									{ "parameter", schedule._ParameterInfo },
									{ "pageSize", page_size.ToString() },
									{ "pageLoaded", PageLoaded.ToString() },
									{"fechaInicio", dates[0]},
									{"fechaFin", dates[1]},
									{"intento", attempt.ToString()},
									{ "url", url },
									{ "exception", e.Message }
								});
						}

						// A failed request (null response) stops the whole run once the same URL
						// has been retried getdata_retries times; a valid response is always
						// processed.
						if(response == null && attempt >= getdata_retries)
						{
							MainController.WriteLog("FasecoldaInfo::ProcessData",
								string.Format("[{0}] Número de reintentos superado", schedule._ID), true,
								new Dictionary<string, string>()
								{
									{ "parameter", schedule._ParameterInfo },
									{ "pageSize", page_size.ToString() },
									{ "pageLoaded", PageLoaded.ToString() },
									{"intento", attempt.ToString()},
									{"fechaInicio", dates[0]},
									{"fechaFin", dates[1]},
									{"url", url}
								});

							return;
						}

						MainController.WriteLog("FasecoldaInfo::ProcessData",
							string.Format("[{0}] Procesando respuesta Fasecolda", schedule._ID));

						// A null response reaching this point always has retries left, because the
						// earlier check already returned once attempt reached getdata_retries.
						// This branch waits getdata_try_time seconds and then requests the same
						// URL again.
						if (response == null)
						{
							MainController.WriteLog("FasecoldaInfo::ProcessData", "Se recibe NULL");
							if (!this.instance.KeepRunning)
							{
								MainController.WriteLog("FasecoldaInfo::ProcessData", "Abortando proceso. Stop service received");
								return;
							}

							if (attempt < getdata_retries)
							{
								attempt++;
								MainController.WriteLog("FasecoldaInfo::ProcessData", String.Format("Ejecutando reintento en {0}seg", getdata_try_time));
								for (int t = 0; t < getdata_try_time; t++)
								{
									Thread.Sleep(1000);
									if (!this.instance.KeepRunning)
									{
										MainController.WriteLog("FasecoldaInfo::ProcessData", "Abortando proceso. Stop service received");
										return;
									}
								}

								continue;
							}
						}

						// Counts responses actually handled. It is logged together with attempt as
						// "iteracion" in the form "requests.attempt".
						total_requests++;

						// An errorMessage field means this chunk has no data. The break moves on
						// to the next queued chunk rather than ending the run.
						if (response["errorMessage"] != null)
						{
							MainController.WriteLog("FasecoldaInfo::ProcessData",
							string.Format("[{0}] Sin resultados", schedule._ID), false,
							new Dictionary<string, string>()
							{
								{ "parameter", schedule._ParameterInfo },
								{ "pageSize", page_size.ToString() },
								{ "pageLoaded", PageLoaded.ToString() },
								{ "fechaInicio", dates[0] },
								{ "fechaFin", dates[1] },
								{ "url", url },
								{"result", (string)response["errorMessage"]},
								{"iteracion", string.Format("{0}.{1}",total_requests,attempt)}
							});

							break;
						}

						// Any other message is only logged, and its items, if present, are still
						// processed below.
						if (response["message"] != null)
						{
							var message = (string)response["message"];

							MainController.WriteLog("FasecoldaInfo::ProcessData",
							string.Format("[{0}] Resultado con <message>", schedule._ID), false,
							new Dictionary<string, string>()
							{
								{ "message", message },
								{ "parameter", schedule._ParameterInfo },
								{ "pageSize", page_size.ToString() },
								{ "pageLoaded", PageLoaded.ToString() },
								{ "fechaInicio", dates[0] },
								{ "fechaFin", dates[1] },
								{ "url", url },
								{"iteracion", string.Format("{0}.{1}", total_requests, attempt)}
							});

							// An authorization-denied message forces a token refresh and requests
							// the same URL again, up to getdata_retries times.
							if (message.ToLower().Contains("authorization") && message.ToLower().Contains("denied") && attempt < getdata_retries)
							{
								FasecoldaToken.GetToken(true);
								continue;
							}
						}

						try
						{
							if (response["items"] != null)
							{
								PageLoaded++;
								// max_insertions keeps the largest single-page count rather than a
								// total. Pages inserting 10, 10 and 4 rows give 10.
								var inserted = ProcessItems((JArray)response["items"], batch_key, batch_time);
								if (max_insertions < inserted)
									max_insertions = inserted;
							}
						}
						catch (Exception e)
						{
							MainController.WriteLog("FasecoldaInfo::ProcessData",
								string.Format("[{0}] Error al intentar procesar Array de items recibido", schedule._ID), true,
								new Dictionary<string, string>()
								{
									{ "parameter", schedule._ParameterInfo },
									{ "pageSize", page_size.ToString() },
									{ "pageFailed", PageLoaded.ToString() },
									{ "fechaInicio", dates[0] },
									{ "fechaFin", dates[1] },
									{ "url", url },
									{"iteracion", string.Format("{0}.{1}", total_requests, attempt)},
									{ "Error", e.Message }
								});
						}

						MainController.WriteLog("FasecoldaInfo::ProcessData",
							string.Format("[{0}] Buscando siguiente página de información", schedule._ID));

						prev_url = url;
						url = string.Empty;
						// nextPageLink is a path relative to domain_url. A missing or empty link
						// leaves url empty, which ends the page loop for this chunk.
						if (response["nextPageLink"] != null)
						{
							var next_part = (string)response["nextPageLink"];
							if(!string.IsNullOrEmpty(next_part))
								url = domain_url + next_part;
						}
					}
				}
			}
			catch (Exception e)
			{
				MainController.WriteLog("FasecoldaInfo::ProcessData",
					string.Format("[{0}] Error desconocido durante la ejecución de consultas", schedule._ID), true,
					new Dictionary<string, string>() { { "Error", e.Message } });
			}
			finally
			{
				// The clear flag is true only when _ClearData is exactly true, so a null value
				// counts as false.
				ProcessOnOsiris(max_insertions, batch_key, schedule._ClearData == true);
			}
		}
	}
}
