/*
 * SOAP service that issues access tokens for a key name and API key pair and checks tokens
 * presented later. GetToken returns either the new token or a text that starts with TOKEN ERROR,
 * so callers tell them apart by content. IsTokenValid passes the configured inactivity timeout and
 * maximum life to the token store.
 */
using System;
using Galterex.Process.Data;
using Tools;
using System.ServiceModel;

/// <summary>
/// Descripción breve de Tokenizer
/// </summary>
[ServiceContract(Name = "Tokenizer", Namespace = "https://ws.provider.example/srv/TKN")]
[ServiceBehavior(Namespace = "https://ws.provider.example/srv/TKN")]
public class Tokenizer
{

    [OperationContract]
    public string GetToken(string keyname, string apikey)
    {
        TTokenizerUser tUser = TTokenizerUser.ReadKey(keyname, apikey);
        TokenizerParameters parametros = new TokenizerParameters();

        // A user ID above zero is the only sign here that the key pair matched.
        if (tUser._ID > 0)
        {
            TTokenizerToken newToken = TTokenizerToken.CreateToken(tUser, parametros.TOKEN_LENGHT);

            // Written before the save, so the last-use value is updated even when storing the
            // token fails. The ID is padded to six digits, so ID 42 gives LastUse000042.
            TAppConfiguration.SetConfiguration("Tokenizer", "LastUse" + tUser._ID.ToString("000000"), DateTime.UtcNow.Ticks);

            try
            {
                newToken.Save();
            }
            catch (Exception ex)
            {
                Tools.ErrorLog.GetLog("Service: Tokenizer::GetToken()", "Error al guardar token en base de datos")
                    .AddInfo("TokenLen", parametros.TOKEN_LENGHT)
                    .AddInfo("TokenUsr:ID", tUser._ID)
                    .AddInfo("TokenUsr:KeyName", tUser._KeyName)
                    .AddException(ex).WriteLog(save_db: false);

                return "TOKEN ERROR 1001: WRITE FAILED";
            }

            return newToken._Token;
        }
        else
        {
            return "TOKEN ERROR 1002: INVALID APIKEY";
        }
    }

    [OperationContract]
    public bool IsTokenValid(string token)
    {
        TokenizerParameters parametros = new TokenizerParameters();
       
        return TTokenizerToken.IsTokenValid(token,parametros.INACTIVITY_TIMEOUT,parametros.MAX_LIFE);
    }
}
