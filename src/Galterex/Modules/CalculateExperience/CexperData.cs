/*
 * Fetches a person's policy and claim history for a plate from the SOAP service and turns each
 * record into a PolicyInfo or SinisterInfo. It feeds the dates into a TimeLinePolicy to get an
 * experience code. All the work happens in the constructor. Every policy is added to the timeline
 * before any claim, so each claim cuts the coverage periods already recorded. The constructor also
 * tracks the earliest policy start and latest policy end for TotalRange. The same timeline stays
 * reachable afterwards through TimeLine and CalculateMonths.
 */
using AppEngine.Data;
using AppEngine.Lib;
using Galterex.Process.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using fasecolda.cexper;

namespace Galterex.Modules.CalculateExperience
{
	public class CexperData
	{
		private const string DATE_FORMAT = "yyyy.MM.dd";
		private const string MODULE = "CalculateExperience";
		/// <summary>
		/// For this document type the policies are queried once. Any other type also gets a second
		/// query under OTROS_DOCTYPE.
		/// </summary>
		private const string NIT_DOCTYPE = "2";
		private const string OTROS_DOCTYPE = "5";

		private TimeLinePolicy timeline;

		public DateTime MinDate { get; private set; }
		public DateTime MaxDate { get; private set; }
		public double TotalRange { get; private set; }
		public DateTime StartExperience { get; private set; }
		public DateTime EndExperience { get; private set; }
		public string ExperienceCode { get; private set; }
		public SinisterInfo[] SinisterList { get; private set; }
		public PolicyInfo[] PolicyList { get; private set; }

		public CexperData(string docType, string document, string plate)
		{
			// Credentials come from the module's secure configuration and are sent with every
			// service call the constructor makes.
			UsuarioHeader credentials = new UsuarioHeader();
			credentials.Usuario = TAppConfiguration.GetSecureConfiguration(MODULE, "cexper_user");
			credentials.Clave = TAppConfiguration.GetSecureConfiguration(MODULE, "cexper_pwd");

			timeline = new TimeLinePolicy();
			CexperSoapClient cexper = new CexperSoapClient();
			List<HistoricoPolizaCexper> policies = new List<HistoricoPolizaCexper>();
			
			policies.AddRange(cexper.HistoricoPolizas(credentials, plate, docType, document));

			// Both answers are merged into one list. Records that appear in both are not merged,
			// so each is added to the timeline and to PolicyList.
			if (docType != NIT_DOCTYPE) {
				policies.AddRange(cexper.HistoricoPolizas(credentials, plate, OTROS_DOCTYPE, document));
			}

			HistoricoSiniestroCexper[] sinisters = cexper.HistoricoSiniestros(credentials, plate, docType, document);
			// Bounds start at opposite extremes so the first policy sets both. With no policies
			// MinDate stays MaxValue and MaxDate stays MinValue, and TotalRange comes out 0
			// because CalculateMonths returns 0 when end is not after start.
			MinDate = StartExperience = DateTime.MaxValue;
			MaxDate = EndExperience = DateTime.MinValue;
			List<PolicyInfo> pol_list = new List<PolicyInfo>();

			foreach (HistoricoPolizaCexper p in policies)
			{
				timeline.AddPolicy(p.FechaVigencia, p.FechaFinVigencia);

				// Vigente equal to "SI" after upper-casing and trimming means active. Any other
				// value is split on " / ", and when it has two or more pieces the second is parsed
				// as the cancellation date.
				string state = p.Vigente.ToUpper().Trim();
				// cancelled defaults to the policy end date and isCancelled to false. Both change
				// only when a cancellation date is found below.
				PolicyInfo info = new PolicyInfo()
				{
					start = p.FechaVigencia,
					end = p.FechaFinVigencia,
					isActive = state == "SI",
					company = p.NombreCompania,
					id = p.NumeroPoliza,
					owner = p.Asegurado,
					plate = p.Placa,
					vehicleClass = p.Clase,
					vehicleModel = p.Modelo,
					vehicleType = p.Tipo,
					isCancelled = false,
					cancelled = p.FechaFinVigencia,
				};

				if (!info.isActive)
				{
					string[] dates = state.Split(new string[] { " / " }, StringSplitOptions.RemoveEmptyEntries);

					if (dates.Length > 1)
					{
						// A piece with fewer than three '/'-separated parts, or one forming an
						// impossible date, makes ConvertDate throw, which ends the whole
						// constructor.
						info.cancelled = ConvertDate(dates[1]);
						info.isCancelled = true;
					}
				}

				pol_list.Add(info);
				
				if (MinDate > p.FechaVigencia)
				{
					MinDate = p.FechaVigencia;
				}

				if (MaxDate < p.FechaFinVigencia)
				{
					MaxDate = p.FechaFinVigencia;
				}
			}

			// OrderBy is stable, so policies sharing a start date keep the order the service
			// returned them in.
			PolicyList = pol_list
						.OrderBy(pol => pol.start)
						.ToArray();

			List<SinisterInfo> sin_list = new List<SinisterInfo>();
			List<string> claim_list = new List<string>();

			foreach (HistoricoSiniestroCexper s in sinisters)
			{
				timeline.AddSinister(s.FechaSiniestro);
				// claim_list is reused for every claim, so it is cleared first. Coverages "A" and
				// "B" give claim "A, B".
				claim_list.Clear();

				foreach (AmparoCexper am in s.Amparos)
				{
					claim_list.Add(am.NombreAmparado);
				}

				sin_list.Add(new SinisterInfo()
				{
					company = s.NombreCompania,
					date = s.FechaSiniestro,
					id = s.NumeroSiniestro,
					claim = string.Join(", ", claim_list),
					plate = s.Placa,
					owner = s.Asegurado,
				});
			}

			// Must run after every AddPolicy and AddSinister call, since it reads the periods as
			// they stand. It also sets the timeline's StartExperience and EndExperience, which are
			// copied only after it returns.
			ExperienceCode = timeline.CalculateExperience();
			StartExperience = timeline.StartExperience;
			EndExperience = timeline.EndExperience;

			SinisterList = sin_list.ToArray();

			// Measured over the raw policy dates, not the periods left after claims cut the
			// timeline.
			TotalRange = timeline.CalculateMonths(MinDate, MaxDate);
		}

		public double CalculateMonths(DateTime start, DateTime end)
		{
			return timeline.CalculateMonths(start, end);
		}

		public TimeLinePolicy TimeLine
		{
			get
			{
				return timeline;
			}
		}
		
		/// <summary>
		/// The input is read as month/day/two-digit year with 2000 added to the year, so "03/15/21"
		/// parses as month 3, day 15, year 2021.
		/// </summary>
		private DateTime ConvertDate(string date)
		{
			string[] components = date.Trim().Split('/');

			int month = TypeTools.Parse(components[0], 1);
			int day = TypeTools.Parse(components[1], 1);
			int year = TypeTools.Parse(components[2], 0) + 2000;

			DateTime current = new DateTime(year, month, day);

			return current;
		}


		/// <summary>
		/// Setters are internal, so only this assembly fills these values.
		/// </summary>
		public class PolicyInfo
		{
			public DateTime start { get; internal set; }
			public DateTime end { get; internal set; }
			public DateTime cancelled { get; internal set; }
			public string company { get; internal set; }
			public string id { get; internal set; }
			public string plate { get; internal set; }
			public bool isActive { get; internal set; }
			public bool isCancelled { get; internal set; }
			public string owner { get; internal set; }
			public string vehicleClass { get; internal set; }
			public string vehicleType { get; internal set; }
			public int vehicleModel { get; internal set; }
		}

		/// <summary>
		/// claim holds all coverage names of one claim joined with ", ".
		/// </summary>
		public class SinisterInfo
		{
			public DateTime date { get; internal set; }
			public string company { get; internal set; }
			public string id { get; internal set; }
			public string plate { get; internal set; }
			public string claim { get; internal set; }
			public string owner { get; internal set; }
		}
	}
}
