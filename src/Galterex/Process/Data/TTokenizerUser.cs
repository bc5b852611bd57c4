namespace Galterex.Process.Data
{
    using System;
    using static AppEngine.Data.QueryBuilder;

    /// <summary>
    /// Cliente del API Tokenizer: nombre de clave y clave de acceso
    /// </summary>
    public class TTokenizerUser : Dao.TableTokenizerUser
    {
        public TTokenizerUser()
            : base()
        {
        }

        public TTokenizerUser(int _ID)
            : base(_ID)
        {
        }

        /// <summary>
        /// Cliente habilitado con ese nombre de clave y clave; ID 0 si no hay ninguno.
        /// </summary>
        public static TTokenizerUser ReadKey(string keyName, string apiKey)
        {
            return _GetFirst<TTokenizerUser>(Dao.TableTokenizerUser.TableInformation.Query()
                .AND(Dao.TableTokenizerUser.Fields.KeyName, Operators.Equal, keyName)
                .AND(Dao.TableTokenizerUser.Fields.KeyValue, Operators.Equal, apiKey)
                .AND(Dao.TableTokenizerUser.Fields.IsEnabled, Operators.Equal, true)
                .GetDataTable());
        }

        /// <summary>
        /// Todos los clientes, habilitados o no.
        /// </summary>
        public static TTokenizerUser[] GetAll()
        {
            return _GetArray<TTokenizerUser>(Dao.TableTokenizerUser.TableInformation.Query().OrderBy(Dao.TableTokenizerUser.Fields.ID, false));
        }

        /// <summary>
        /// Nueva clave de acceso (32 caracteres hexadecimales) para el nombre de clave.
        /// </summary>
        public static string GenerateKey(string keyName)
        {
            return Tools.Text.GetGenericHash(keyName, Guid.NewGuid(), DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// Cliente nuevo y habilitado, sin guardar: el llamador completa nombre y descripción y guarda.
        /// </summary>
        public static TTokenizerUser Create(string keyName, string key)
        {
            TTokenizerUser usr = new TTokenizerUser();
            usr._KeyName = keyName;
            usr._KeyValue = key;
            usr._DCreated = DateTime.UtcNow;
            usr._IsEnabled = true;
            return usr;
        }
    }
}
