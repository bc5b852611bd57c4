/*
 * Switches the enabled flag on a batch of schedule records from a form post. The Base64-decoded ID
 * and hash lists are checked pair by pair against a hash built from the session user's ID and each
 * record ID. One mismatch rejects the whole batch before anything is written. The new state then
 * goes onto fresh schedule objects sent in one bulk update, and a failure is logged and returned
 * as error 1002.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using AppEngine.Web;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Tools;
using AppEngine.Lib;
using AppEngine.Data;
using AppEngine.Data.Dao;

public class stSchedEnb : AppEngine.Ajax.UserSession.JSonRequest
{
    public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, AppEngine.Web.json js)
    {
        #region Parameters
        string c_ids = Request.Form["sids"]; // concatenated IDs (Base64Decode(ids) -> 0x1F[ID]+)
        string c_hash = Request.Form["hash"]; // concatenated hashes (Base64Decode(hash) -> 0x1F[HASH]+)
        string c_state = Request.Form["stte"]; // new state (true|false)

        // hashes[i] is checked against ids[i] by position, so both decoded lists must keep the
        // same order.
        int[] ids = AppEngine.Lib.Text.ToIntArray(AppEngine.Lib.Crypto.Base64Decode(c_ids), AppEngine.Lib.Text.SP_UNIT);
        string[] hashes = AppEngine.Lib.Crypto.Base64Decode(c_hash).Split(new char[] { AppEngine.Lib.Text.SP_UNIT });
        #endregion

        #region SEGURIDAD: Integridad de datos

        for (int i = 0; i < ids.Length; i++)
        {
            int cid = ids[i];
            string hash = hashes[i];

            // The expected hash depends on both the user's ID and the record ID.
            if (Tools.Text.GetDefaultHash(user._ID, cid) != hash)
            {
                Response.Write(js.AddError("Integrity Error", 1001));
                return;
            }
        }

        #endregion

        bool state = AppEngine.Lib.TypeTools.Parse(c_state, false);

        //Desempaquetar propiedades nuevas

        #region Update

        List<TFasecoldaSchedule> schedules = new List<TFasecoldaSchedule>();

        foreach (int id in ids)
        {
            // Only the ID and the enabled flag are set on each object before the bulk update.
            TFasecoldaSchedule schedule = new TFasecoldaSchedule(id);
            schedule._IsEnabled = state;
            schedules.Add(schedule);
        }
        try
        {
            TableFasecoldaSchedule.Update_Massive(schedules.ToArray());            
        }
        catch (Exception e)
        {
            ErrorLog.GetLog("SetState (Fasecolda)", "Error al actualizar registros")
            .AddInfo("IDs", String.Join(", ", ids))
            .AddInfo("ToState", state)
            .AddException(e)
            .WriteLog(false);

            // The exception message goes back to the client in the description field.
            Response.Write(js.AddError("Error on update data", 1002).Add("description", e.Message));
            return;
        }

        #endregion

        // Reached only when every hash matched and the bulk update threw nothing.
        Response.Write(js.AddResult());
    }

}
