/*
 * Lists the stored schedules that are not flagged deleted. Each schedule becomes one entry with
 * its id, a hash from GetDefaultHash of the caller's ID and the schedule's ID, and its settings.
 * The free-text fields parameterInfo and desc are Base64-encoded, and dates go out as
 * DateTime.Ticks.
 */
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AppEngine.Web;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using AppEngine.Data;
using System.Collections.Generic;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SQLExceptions;
using AppEngine.Lib;
using Tools;


public class gtSchedList : AppEngine.Ajax.UserSession.JSonRequest {

    /// <summary>
    /// Writes every schedule not marked deleted as a JSON list under "list".
    /// </summary>
    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js) {
        
        List<json> items = new List<json>();
        foreach (TFasecoldaSchedule sche in TFasecoldaSchedule.GetList()) {

            // Deleted schedules are filtered here, after GetList returns them, so the list can be
            // shorter than what is stored.
            if (!sche._IsDeleted) {
                items.Add(new json(false)
                    .Add("id", sche._ID)
                    .Add("hsh", Tools.Text.GetDefaultHash(user._ID, sche._ID))

                    .Add("scheduleDays", sche._ScheduleDays)
                    .Add("startTime", sche._StartTime)
                    .Add("startDate", sche._StartDate.Ticks)
                    .Add("endDate", sche._EndDate.Ticks)
                    .Add("indefinitely", sche._Indefinitely)
                    .Add("parameterInfo", AppEngine.Lib.Crypto.Base64Encode(sche._ParameterInfo))
                    .Add("desc", AppEngine.Lib.Crypto.Base64Encode(sche._Description))

                    .Add("created", Tools.Text.GetLocalDate(sche._DCreated).Ticks)
                    .Add("user", sche._ID_AppUser)
                    .Add("isEnabled", sche._IsEnabled)
                    .Add("clear", sche._ClearData)

                    );
            }
        }

        Response.Write(js
            .Add("list", items.ToArray())
            .AddResult());
    }
}
