/*
 * Handles a JSON request that soft-deletes schedule records. It decodes Base64 lists of ids and
 * hashes from the form and checks each hash against one built from the user's id and that record's
 * id. It then marks every record disabled and deleted in one bulk update. A mismatch stops before
 * any write with error 1001; an update failure is logged and returned as error 1002.
 */
using System;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using AppEngine.Lib;
using AppEngine.Ajax.UserSession;
using AppEngine.Data.Dao;
using AppEngine.Data.Dao.dbengine;
using System.Data.SqlClient;
using Tools;
using System.Web;
public class dlSched : JSonRequest {
public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, AppEngine.Web.json js)
    {
        // Capturar datos
        String SidsBase64 = Request.Form["sids"];
        String HashesBase64 = Request.Form["hash"];
        int[]    Ids =
            AppEngine.Lib.Text.ToIntArray(Crypto.Base64Decode(SidsBase64), AppEngine.Lib.Text.SP_UNIT);
        String[] Hashes =
            Crypto.Base64Decode(HashesBase64).Split(AppEngine.Lib.Text.SP_UNIT);
        // Check Integrity:
        for (Int32 i = 0; i < Ids.Length; ++i)
        {
            Int32 Id = Ids[i];
            // Hashes pair with Ids by position, so the hash list needs at least as many entries as
            // the id list.
            String ClientHash = Hashes[i];
            // One mismatching pair rejects the whole request, so no record is updated.
            if (ClientHash != Tools.Text.GetDefaultHash(user._ID, Id))
            {
                Response.Write( js.AddError("Integrity Error", 1001) );
                return;
            }
        }
        // Update object:
        TFasecoldaSchedule[] LObj = null;
        LObj = new TFasecoldaSchedule[Ids.Length];

        for (int i = 0; i < Ids.Length; ++i)
        {
            TFasecoldaSchedule Obj = LObj[i] = new TFasecoldaSchedule(Ids[i]);
            Obj._IsEnabled = false;
            Obj._IsDeleted = true;
        }            
        try { 
            // The whole array goes in one call, so a failure is reported once for the entire
            // batch.
            TableBase.Update_Massive(LObj);
        } catch(Exception Ex) {
            ErrorLog.GetLog("SetState (Fasecolda)", "Error al actualizar registros")
                    .AddInfo("IDs", String.Join(", ", Ids))
                    .AddException(Ex)
                    .WriteLog(false);
            Response.Write(js.AddError("Error on update data",  1002)
                              .Add("description", Ex.Message));
            return;
        }
        Response.Write( js.AddResult() );
    }
}
