/*
 * Reads the four thresholds that TimeLinePolicy works with from the CalculateExperience module
 * configuration, passing 24, 10, 4 and 5 as defaults. TimeLinePolicy creates a new instance in its
 * own constructor, so the values are read again for each timeline.
 */
using AppEngine.Data;
using AppEngine.Lib;
using Galterex.Process.Data;

namespace Galterex.Modules.CalculateExperience
{
	public class EnviromentSettings
	{
		private const string MODULE = "CalculateExperience";

		public int MAX_MONTHS_WITHOUT_RENEW { get; private set; }
		public int MIN_MONTHS_LIKE_YEAR { get; private set; }
		public int MAX_EXPERIENCE_YEARS { get; private set; }
		public int NO_EXPERIENCE_CODE { get; private set; }

		public EnviromentSettings() 
		{
			MAX_MONTHS_WITHOUT_RENEW = TAppConfiguration.GetConfiguration(MODULE, "max_months_without_renew", 24);
			MIN_MONTHS_LIKE_YEAR = TAppConfiguration.GetConfiguration(MODULE, "min_months_like_year", 10);
			MAX_EXPERIENCE_YEARS = TAppConfiguration.GetConfiguration(MODULE, "max_experience_years", 4);
			NO_EXPERIENCE_CODE = TAppConfiguration.GetConfiguration(MODULE, "no_experience_code", 5);
		}
	}
}
