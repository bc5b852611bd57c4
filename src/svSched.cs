/*
 * Handles a form post that creates or updates a schedule record for the current user and answers
 * in JSON. Posted fields are parsed with fallback defaults. For an existing record, a hash of user
 * and record id is checked before the record is loaded. Every schedule field is then overwritten
 * and saved, and the reply carries the id plus a fresh hash for the next edit.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AppEngine.Ajax.UserSession;
using AppEngine.Lib;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Web;
using Tools;

public partial class svSched : JSonRequest
{
    public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, AppEngine.Web.json js)
    {
        String scid = Request.Form["scid"];
        String hash = Request.Form["hash"];

        String daystr = Request.Form["days"];
        String starttimestr = Request.Form["sttm"];
        String startdatestr = Request.Form["stdt"];
        String enddatestr = Request.Form["endt"];
        String indefinitelystr = Request.Form["indf"];
        String parmb64str = Request.Form["parm"];
        String descb64str = Request.Form["desc"];
        String deletedatastr = Request.Form["clrd"];

        Int32 i_scid = TypeTools.Parse(scid, 0, null);

        // A positive scid means an edit, and the posted hash must equal the one built from this
        // user's id and the record id. A hash issued for another user or record therefore fails
        // with code 1001 before anything is loaded.
        if (i_scid > 0 && Tools.Text.GetDefaultHash(user._ID, i_scid) != hash)
        {
            Response.Write(js.AddError("Integrity Error", 1001));
            return;
        }

        // A zero or unparsable scid gives a new record, owned by the user and created disabled.
        TFasecoldaSchedule schedule = i_scid > 0 ? new TFasecoldaSchedule(i_scid) : new TFasecoldaSchedule()
        {
            _DCreated = DateTime.UtcNow,
            _ID_AppUser = user._ID,
            _IsEnabled = false,
            _IsDeleted = false,
        };

        schedule._ScheduleDays = TypeTools.Parse(daystr, 0, null);
        schedule._StartTime = TypeTools.Parse(starttimestr, 0, null);
        // Dates arrive as tick counts, so a missing value parses to 0 and becomes
        // DateTime.MinValue.
        schedule._StartDate = new DateTime(TypeTools.Parse(startdatestr, 0L, null));
        schedule._EndDate = new DateTime(TypeTools.Parse(enddatestr, 0L, null));
        schedule._Indefinitely = TypeTools.Parse(indefinitelystr, false, null);
        schedule._ParameterInfo = Crypto.Base64Decode(parmb64str);
        schedule._Description = Crypto.Base64Decode(descb64str);
        schedule._ClearData = TypeTools.Parse(deletedatastr, false, null);
        
        
        try
        {
            // On failure the field values are logged, and the exception message is returned with
            // code 1002.
            schedule.Save();
        }
        catch (Exception ex)
        {
            ErrorLog.GetLog("SaveSchedule (Fasecolda)", "Error al guardar registro")
                .AddInfo("ID", schedule._ID)
                .AddInfo("Days", schedule._ScheduleDays)
                .AddInfo("StartTime", schedule._StartTime)
                .AddInfo("StartDate", schedule._StartDate.ToString("yyyy-MMM-dd"))
                .AddInfo("EndDate", schedule._EndDate.ToString("yyyy-MMM-dd"))
                .AddInfo("Indefinido", schedule._Indefinitely)
                .AddInfo("Parameters", schedule._ParameterInfo)
                .AddInfo("Description", schedule._Description)
                .AddException(ex)
                .WriteLog(false)
                ;
            Response.Write(js.AddError("Error on save data", 1002).Add("description", ex.Message));
            return;
        }

        // The id and hash are read after Save, so the client can send them back to update this
        // record.
        Response.Write(js
            .Add("id", schedule._ID)
            .Add("hash", Tools.Text.GetDefaultHash(user._ID, schedule._ID))
            .Add("user", user._ID)
            .AddResult()
            );


    }
}
