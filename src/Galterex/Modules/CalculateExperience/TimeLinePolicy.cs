/*
 * Builds a timeline of coverage periods from policy dates, cuts it at each claim date, and turns
 * the remaining coverage into a two-digit experience code. Callers add policies with AddPolicy,
 * then claims with AddSinister, then call CalculateExperience. That method sorts the periods and
 * trims overlaps. It restarts the count after a gap longer than MAX_MONTHS_WITHOUT_RENEW months
 * and records shorter gaps. CalculateMonths measures a span as whole calendar months plus a
 * fraction of the last month.
 */
using AppEngine.Lib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galterex.Modules.CalculateExperience
{
	public class TimeLinePolicy
	{
		public class Period
		{
			public DateTime start;
			public DateTime end;
		}

		private int MAX_MONTHS_WITHOUT_RENEW;
		private int MIN_MONTHS_LIKE_YEAR;
		private int MAX_EXPERIENCE_YEARS;
		private int NO_EXPERIENCE_CODE;

		private List<Period> period_list;
		/// <summary>
		/// Latest claim date seen so far. MinValue means no claim yet, so AddPolicy clips nothing.
		/// </summary>
		private DateTime max_sinister_date;

		public double Months { get; private set; }
		public Period[] Periods { get; private set; }
		public Period[] Gaps { get; private set; }
		public int Years { get; private set; }
		public DateTime StartExperience { get; private set; }
		public DateTime EndExperience { get; private set; }

		public TimeLinePolicy()
		{
			period_list = new List<Period>();
			max_sinister_date = DateTime.MinValue;

			EnviromentSettings config = new EnviromentSettings();
			MAX_MONTHS_WITHOUT_RENEW = config.MAX_MONTHS_WITHOUT_RENEW;
			MIN_MONTHS_LIKE_YEAR = config.MIN_MONTHS_LIKE_YEAR;
			MAX_EXPERIENCE_YEARS = config.MAX_EXPERIENCE_YEARS;
			NO_EXPERIENCE_CODE = config.NO_EXPERIENCE_CODE;
		}

		public void AddPolicy(DateTime start, DateTime end)
		{
			// Coverage is counted only up to the current moment.
			if (end > DateTime.UtcNow)
			{
				end = DateTime.UtcNow;
			}

			// Once a claim is recorded, only coverage after it counts. A policy ending on or
			// before it is dropped, and one starting before it starts the day after.
			if (end <= max_sinister_date)
			{
				return;
			}

			if (start < max_sinister_date)
			{
				start = max_sinister_date.AddDays(1);
			}

			// Spans of one day or less are ignored.
			if ((end - start).TotalDays <= 1)
				return;

			period_list.Add(new Period()
			{
				start = start,
				end = end
			});
		}

		public void AddSinister(DateTime sinisterDate)
		{
			if (max_sinister_date < sinisterDate)
			{
				max_sinister_date = sinisterDate;
			}

			// Rebuilds the list against this claim. Periods starting after it stay, periods
			// spanning it restart the day after, and periods ending on or before it are dropped.
			// For example, 2020-01-01..2021-01-01 with a claim on 2020-06-10 becomes
			// 2020-06-11..2021-01-01.
			List<Period> tmp_list = new List<Period>();

			foreach (Period p in period_list)
			{
				if (p.start > sinisterDate)
				{
					tmp_list.Add(p);
				}
				else if (p.end > sinisterDate)
				{
					tmp_list.Add(new Period()
					{
						start = sinisterDate.AddDays(1),
						end = p.end
					});
				}
			}

			period_list = tmp_list;
		}

		public string CalculateExperience()
		{
			// With no periods left, Months, Years and Gaps keep their previous values. The
			// configured code is padded to two digits, so 5 becomes "05".
			if (period_list.Count <= 0)
			{
				Periods = new Period[0];
				return NO_EXPERIENCE_CODE.ToString("00");
			}

			Period[] periods = period_list.OrderBy(p => p.start).ToArray();

			double months_without_renew = 0.0;
			DateTime last_end, today;

			StartExperience = EndExperience = last_end = DateTime.MinValue;
			today = DateTime.UtcNow.Date;

			List<Period> gaps = new List<Period>();

			for (int index = 0, size = periods.Length; index < size; index++)
			{
				Period p = periods[index];

				DateTime start = p.start;
				DateTime end = p.end;

				if(index == 0)
				{
					months_without_renew += CalculateMonths(start, end);
					StartExperience = start;
					EndExperience = last_end = end;
				}
				else
				{
					// Overlap with the coverage already counted is cut off. A period lying wholly
					// inside it ends up with start >= end and is skipped.
					if(start < last_end)
					{
						start = last_end;
					}

					if (end < last_end || start >= end)
						continue;

					// A break longer than the limit restarts the count. With 24, a period ending
					// 2018-03-01 followed by one starting 2020-04-01 drops all months before the
					// break and moves StartExperience.
					if (last_end.AddMonths(MAX_MONTHS_WITHOUT_RENEW) < start)
					{
						months_without_renew = 0;
						StartExperience = start;
					}

					if (last_end < start)
					{
						// Any break of more than one day is listed in Gaps, whether or not it
						// restarted the count.
						if ((start - last_end).TotalDays > 1.0)
						{
							gaps.Add(new Period()
							{
								start = last_end,
								end = start,
							});
						}
					}

					months_without_renew += CalculateMonths(start, end);
					EndExperience = last_end = end;
				}
			}

			// A remainder of at least MIN_MONTHS_LIKE_YEAR counts as a full year. With 10, 33
			// months gives 2 years (remainder 9) and 34 months gives 3.
			int tmp_years = (int)Math.Floor(months_without_renew / 12);

			if (months_without_renew - tmp_years * 12 >= MIN_MONTHS_LIKE_YEAR)
			{
				tmp_years++;
			}

			// If coverage ended more than MAX_MONTHS_WITHOUT_RENEW months before today, the months
			// are zeroed. Years was computed above and keeps its value.
			if (last_end < today && CalculateMonths(last_end, today) > MAX_MONTHS_WITHOUT_RENEW)
			{
				months_without_renew = 0;
			}

			Months = months_without_renew;
			Periods = periods;
			Years = tmp_years;
			Gaps = gaps.ToArray();

			// With defaults 10 and 4: under 10 months gives "00" and 10 to 12 gives "01". Above 12
			// the code is the year count capped at 4, so 30 months gives "02" and 60 gives "04".
			if (months_without_renew < MIN_MONTHS_LIKE_YEAR)
			{
				return "00";
			}
			else if (months_without_renew <= 12)
			{
				return "01";
			}
			else if (tmp_years < MAX_EXPERIENCE_YEARS)
			{
				return tmp_years.ToString("00");
			}

			return MAX_EXPERIENCE_YEARS.ToString("00");
		}

		/// <summary>
		/// Steps forward one calendar month at a time from start while the step does not pass end,
		/// then adds the rest as a fraction of the month it stops in. For 2021-01-15..2021-03-20:
		/// steps to 02-15 and 03-15, giving 2 + 5/31 ≈ 2.16. Only dates are compared in the guard,
		/// so the same day gives 0.
		/// </summary>
		public double CalculateMonths(DateTime start, DateTime end)
		{
			if (end.Date <= start.Date)
			{
				return 0.0;
			}

			double months = 0;

			DateTime current = start;
			int start_day = current.Day;

			while(true)
			{
				DateTime add_month = current.AddMonths(1);

				// AddMonths clamps to a shorter month. This puts the original day back when the
				// month has it, so Jan 31 steps to Feb 28 and then Mar 31, not Mar 28.
				if (add_month.Day != start_day && DaysOfMonth(add_month) >= start_day)
				{
					add_month = new DateTime(add_month.Year, add_month.Month, start_day);
				}

				if (add_month > end)
					break;

				months += 1;
				current = add_month;
			}

			months += (end - current).TotalDays / DaysOfMonth(current);

			return months;
		}

		/// <summary>
		/// Finds the last day of the month by going to the first of the next month and stepping
		/// back one day, e.g. 28 or 29 for February.
		/// </summary>
		private int DaysOfMonth(DateTime month)
		{
			DateTime date = new DateTime(month.Year, month.Month, 1);
			date = date.AddMonths(1);
			date = date.AddDays(-1);

			return date.Day;
		}
	}
}
