/*
 * Sends the schedule list from TFasecoldaSchedule.GetList as JSON in the HTTP response. Each
 * schedule becomes one JSON entry. The entry pairs its id with a hash built from the current
 * user's id and the schedule id. Dates are given as tick counts, and the parameter and description
 * text are Base64-encoded.
 */
#region Imports

using System.Web;
using System.Data.OleDb;
using System.Web.Services;
using System.Web.SessionState;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Configuration;

using Tools;
using Tools.Mail.Util;

using Galterex.Process.Data;

using EqDao.Process.Data;

using AppEngine.Db;
using AppEngine.Web;
using AppEngine.Lib;
using AppEngine.Config;
using AppEngine.Ajax.UserSession;


#endregion

public class gtSchedList : JSonRequest
	{
		public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
		{
			List<json> items = new List<json> ();

			foreach(TFasecoldaSchedule item in TFasecoldaSchedule.GetList())
            {
				// Start and end dates go out as raw ticks, but the created time passes through
				// Text.GetLocalDate first. The client must read all three as tick counts.
				items.Add (new json (false)
				        .Add ("id", item._ID)
				        .Add ("hsh", Text.GetDefaultHash (user._ID, item._ID))
				        .Add ("scheduleDays", item._ScheduleDays)
				        .Add ("startTime", item._StartTime)
				        .Add ("startDate", item._StartDate.Ticks)
				        .Add ("endDate", item._EndDate.Ticks)
				        .Add ("indefinitely", item._Indefinitely)
				        .Add ("parameterInfo", Crypto.Base64Encode(item._ParameterInfo))
				        .Add ("desc", Crypto.Base64Encode (item._Description))
				        .Add ("created", Text.GetLocalDate (item._DCreated).Ticks)
				        .Add ("user", item._ID_AppUser)
 				        .Add ("isEnabled", item._IsEnabled)
                        );
            }

			// The entries go in as an array under "list" in the same json object passed in, so the
			// response also carries whatever js already held.
			Response.Write (js.Add ("list", items.ToArray ()).AddResult ());
		}
	}
