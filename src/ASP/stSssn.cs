/*
 * Three AJAX handlers for account access each answer with JSON. stSssn signs a user in, sndRstrLnk
 * mails a password-restore link, and stNwPwd sets a new password when that link is used. Each
 * handler reads its fields from Request.Form and sets the JSON content type. It then writes either
 * an error with a numeric code or a result, and returns at the first failed check. The client must
 * send the email Base64-encoded and the password in the qCipherEnc format. The decoded password is
 * always passed through TAppUser.EncryptPwd before it is looked up or saved.
 */
#pragma warning disable 1591

namespace ASP
{
    using System;
    using AppEngine;
    using AppEngine.Data;
    using AppEngine.Data.Dao;
    using AppEngine.Lib;
    using AppEngine.Web;
    using Galterex.Process.Data;
    using Galterex.Process.Data.Dao;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    public class stSssn : AppEngine.Ajax.GenericRequest {
        
        public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context) {
            string eml;
            string pwd;
            string rmb;
            string gal;
            eml = Request.Form["eml"];
            pwd = Request.Form["pwd"];
            rmb = Request.Form["rmb"];
            gal = Request.Form["gal"];
#line 4 "D:\Developer\AppEngineV5\Help\xServices\SecurityServices.aspx"
 // The email is Base64-decoded. The password is decoded with qCipherDec and then run through
 // EncryptPwd, so it takes the stored form that GetUser compares against. rmb is parsed as a
 // boolean that defaults to false when it is missing or unparseable, and it is passed to
 // StartSession as the remember flag.
 Response.ContentType = AppEngine.Web.json.GetContentType();AppEngine.Web.json json = new AppEngine.Web.json(); eml = AppEngine.Lib.Crypto.Base64Decode(eml);  pwd = Galterex.Process.Data.TAppUser.EncryptPwd(AppEngine.Lib.Crypto.qCipherDec(pwd)); bool rem = AppEngine.Lib.TypeTools.Parse(rmb, false, null); 
#line default
#line hidden
#line 6 "D:\Developer\AppEngineV5\Help\xServices\SecurityServices.aspx"
 // A failed GetUser (_ID <= 0) is split by a second lookup on the email alone. No account gives
 // 1001, a disabled account gives 1002, and a wrong password gives 1003 together with the
 // account's Base64 tip. A session is started only on a full match, and it must be started before
 // the uid and Base64 user name are written.
 Galterex.Process.Data.TAppUser appUser=Galterex.Process.Data.TAppUser.GetUser(eml, pwd); if(appUser._ID<=0) { Galterex.Process.Data.TAppUser appUser1=Galterex.Process.Data.TAppUser.GetByMail(eml); if(appUser1._ID<=0) { Response.Write(json.AddError("El usuario no existe", 1001)); return; } else { if(!appUser1._IsEnabled) { Response.Write(json.AddError("El usuario ha sido desactivado. Ponte en contacto con soporte", 1002)); return; } else { Response.Write(json.Add("tip", AppEngine.Lib.Crypto.Base64Encode(appUser1._Tip)).AddError("Contraseña incorrecta", 1003)); return; } } } else { Tools.Session.StartSession(Context, appUser, rem); Response.Write(json.Add("uid", appUser._ID).Add("nme", AppEngine.Lib.Crypto.Base64Encode(appUser._UserName)).AddResult()); } 
#line default
#line hidden
        }
    }
    
    public class stNwPwd : AppEngine.Ajax.GenericRequest {
        
        public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context) {
            string uid;
            string uhs;
            string pwd;
            string gui;
            uid = Request.Form["uid"];
            uhs = Request.Form["uhs"];
            pwd = Request.Form["pwd"];
            gui = Request.Form["gui"];
#line 5 "D:\Developer\AppEngineV5\Help\xServices\SecurityServices.aspx"
 // uhs must be "ticks~hash" with exactly two parts. The hash must equal GetDefaultHash(uid, gui,
 // ticks), and ticks plus one day must not be earlier than UtcNow. Non-numeric ticks parse to 0,
 // which is year 1, so such a link always counts as expired. A gui already stored in the user's
 // configuration gives 1002. The gui is marked as used only after Save succeeds, so a failed save
 // leaves the link usable.
 AppEngine.Web.json json=new AppEngine.Web.json(); Response.ContentType = AppEngine.Web.json.GetContentType(); string[] lnk=(uhs ?? "").Split('~'); if (lnk.Length!=2 || Tools.Text.GetDefaultHash(AppEngine.Lib.TypeTools.Parse(uid, 0), gui, lnk[0])!=lnk[1] || new DateTime(AppEngine.Lib.TypeTools.Parse(lnk[0], 0L)).AddDays(1) < DateTime.UtcNow){ Response.Write(json.AddError("Integrity check failure",1001));  return; }Galterex.Process.Data.TAppUser appUser=Tools.User.Get(AppEngine.Lib.TypeTools.Parse(uid, 0)); if(Galterex.Process.Data.TAppUserConfiguration.getConfiguration(appUser._ID, gui, false)) { Response.Write(json.AddError("Link already used", 1002)); return; }pwd=AppEngine.Lib.Crypto.qCipherDec(pwd); appUser._Pwd=Galterex.Process.Data.TAppUser.EncryptPwd(pwd); try{appUser.Save();}catch(Exception ex){ Tools.ErrorLog.GetLog(Context, "Error al actualizar password de usuario").AddInfo("UserID", uid).AddException(ex).WriteLog(false);Response.Write(json.AddError("Error on save data", 1003)); return; }Galterex.Process.Data.TAppUserConfiguration.setConfiguration(appUser._ID, gui, true); Tools.User.Clear(appUser._ID); Response.Write(json.AddResult()); 
#line default
#line hidden
        }
    }
    
    public class sndRstrLnk : AppEngine.Ajax.GenericRequest {
        
        public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context) {
            string eml;
            eml = Request.Form["eml"];
#line 5 "D:\Developer\AppEngineV5\Help\xServices\SecurityServices.aspx"
 // The account is looked up by the decoded email: none gives 1002 and disabled gives 1003.
 // Tools.User.GetRestorePasswordLink builds the link, which is embedded in an HTML anchor of the
 // notification body. The mail goes to the decoded address. A false from SendMail gives 1004, and
 // a result is written only after the mail is sent.
 eml=AppEngine.Lib.Crypto.Base64Decode(eml); Response.ContentType = AppEngine.Web.json.GetContentType();AppEngine.Web.json json = new AppEngine.Web.json(); Galterex.Process.Data.TAppUser tAppUser = Galterex.Process.Data.TAppUser.GetByMail(eml); if(tAppUser._ID<=0) { Response.Write(json.AddError("No se encontró ninguna cuenta válida asociada a ese correo", 1002)); return; } if (!tAppUser._IsEnabled) { Response.Write(json.AddError("La cuenta se encuentra inactiva. Contacta a soporte", 1003)); return; } string link = Tools.User.GetRestorePasswordLink(tAppUser, Context); Tools.Mail.Templates.DefaultNotifyBuilder template = new Tools.Mail.Templates.DefaultNotifyBuilder(Context); template.AddParagraph("Hemos redibido tu solicitud de cambio de contraseña<br>Por favor accede al siguiente vínculo para continuar con el proceso"); template.AddParagraph("<a href='" + link + "'>Cambiar contraseña</a>"); template.AddParagraph("Ten en cuenta que este vínculo solo estará disponible 12 horas"); if(!Tools.Mail.SendMail(eml,"Cambio de contraseña - "+Platform.Name(),template.ToString())) { Response.Write(json.AddError("No fue posible enviar el correo electrónico", 1004)); return; } Response.Write(json.AddResult()); 
#line default
#line hidden
        }
    }
}

#pragma warning restore 1591
