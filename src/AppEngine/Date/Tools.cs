/*
 * Builds localized month and day name arrays, applies a configured hour offset to the local clock,
 * computes ages in whole years and renders a minute count as "hh:mm". The offset is read once,
 * when the class is first used.
 */
using System;
using System.Globalization;
using AppEngine.Lib;

namespace AppEngine.Date
{
	public static class Tools
	{
		static int diferenceHours;

		static Tools()
		{
			// A missing or unparsable setting yields 0, so GetNow then equals DateTime.Now.
			diferenceHours = AppEngine.Settings.ConfigurationManager.GetInt("DiferenceHours");
		}

		public static string[] 	MonthNames(bool shortNames, CultureInfo culture)
		{
			/* Los arrays inician desde el posición 1 para que concinida con el mes*/

			string[] monthNames = new string[12 + 1];
			// Only the month advances, so index i gets the name of month i and index 0 stays null.
			DateTime dummyDate = new DateTime(2015, 1, 1);
			string dateFormat = shortNames ? "MMM" : "MMMM";

			for(int i = 1; i <= 12; i++)
			{
				monthNames[i] = Text.StrictProperCase(dummyDate.ToString(dateFormat, culture));
				dummyDate = dummyDate.AddMonths(1);
			}
			return monthNames;
		}

		public static string[] 	MonthNames(bool shortNames)
		{
			return MonthNames(shortNames, new CultureInfo("ES-co"));
		}

		public static string[] DayNames(bool shortNames, CultureInfo culture)
		{
			string[]  days = new string[7];
			// This date is a Sunday, so days[0] is Sunday and the order matches DayOfWeek.
			DateTime  dummyDate = new DateTime(2014, 7,6);  /*domingo = 0, lunes = 1 ...*/
			string    dateFormat = shortNames ? "ddd" : "dddd";
			
			for(int i = 0; i < 7; i++)
			{
				days[i] = Text.StrictProperCase(dummyDate.ToString(dateFormat, culture));
				dummyDate = dummyDate.AddDays(1);
			}
			return days;
		}

		public static string[] DayNames(bool shortNames)
		{
			return DayNames(shortNames, new CultureInfo("ES-co"));
		}

		public static DateTime          GetNow
		{
			get
			{
				return DateTime.Now.AddHours(diferenceHours);
			}
		}

		public static int GetAge(DateTime birthday)
		{
			// Uses UTC, not the GetNow offset. If the birthday is still ahead this year, one year
			// is taken off, so a year difference of 24 with the birthday month not yet reached
			// gives 23.
			DateTime now = DateTime.UtcNow;
			int age = now.Year - birthday.Year;

			if(now.Month < birthday.Month)
				age--;

			if(now.Month == birthday.Month && now.Day < birthday.Day)
				age--;

			return age;
		}

		public static string GetHourFormmatted(int totalMinutes, bool Use12H = false)
		{
			int hour = totalMinutes / 60;
			int minute = totalMinutes - (hour * 60);
			string result;

			if (Use12H)
			{
				string sufix = "am";

				// 810 minutes gives hour 13 and minute 30, shown as "13:30" or "01:30pm"; 0
				// minutes gives "12:00am".
				if (hour < 1)
					hour = 12;

				if (hour >= 12)
				{
					sufix = "pm";
					if (hour > 12)
						hour -= 12;
				}

				result = hour.ToString("00") + ":" + minute.ToString("00") + sufix;
			}
			else
			{
				result = hour.ToString("00") + ":" + minute.ToString("00");
			}

			return result;
		}

	}
}
