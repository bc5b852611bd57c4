/*
 * Looks up application users by mail, password and enabled flag, lists them, and builds a combined
 * hash form of a password. Every query goes through the base table's query builder and returns
 * either the first matching row, an array of rows or a count.
 */
namespace Galterex.Process.Data {
    using System;
    using static AppEngine.Data.QueryBuilder;
    using AppEngine.Lib;

    public class TAppUser : Dao.TableAppUser {

        //***********************************************************************************/
        // Constructores
        //***********************************************************************************/

        public TAppUser()
            : base()
        {
        }

        public TAppUser(int _ID)
            : base(_ID)
        {
        }

        public TAppUser(Dao.TableAppUser e)
            : base(e)
        {
        }

        /// <summary>
        /// Método que ejecuta la consulta de usuario por la llave Email
        /// </summary>
        /// <param name="mail">Correo Electrónico</param>
        /// <returns>TAppUser</returns>
        public static TAppUser GetByMail(string mail)
        {
            // No IsEnabled filter here, so disabled users are returned too, unlike in GetUser and
            // ExistMail.
            return _GetFirst<TAppUser>(Dao.TableAppUser.TableInformation.Query()
                 .AND(Dao.TableAppUser.Fields.Mail, Operators.Equal, mail)
                 .GetDataTable());
        }

        /// <summary>
        /// Método que ejecuta la consulta de usuario por la llave Email y el Password
        /// </summary>
        /// <param name="mail">Correo Electrónico</param>
        /// <param name="password">Password</param>
        /// <returns>TAppUser</returns>
        public static TAppUser GetUser(string mail, string password)
        {
            // The password is compared as given against the Pwd column, and only enabled users
            // match.
            return _GetFirst<TAppUser>(Dao.TableAppUser.TableInformation.Query()
                                        .AND(Dao.TableAppUser.Fields.Mail, Operators.Equal, mail)
                                        .AND(Dao.TableAppUser.Fields.Pwd, Operators.Equal, password)
                                        .AND(Dao.TableAppUser.Fields.IsEnabled, Operators.Equal, true)
                .GetDataTable());
        }

        /// <summary>
        /// Devuelve todos los usuarios habilitados del componente.
        /// </summary>
        /// <returns>TAppUser[]</returns>
        public static TAppUser[] GetAll() {
            // A call with no arguments binds to this overload rather than to GetAll(bool), because
            // C# prefers the candidate that needs no default arguments.
            return _GetArray<TAppUser>(Dao.TableAppUser.TableInformation.Query().AND(Dao.TableAppUser.Fields.IsEnabled, Operators.Equal, true));
        }

        /// <summary>
        /// Devuelve todos los usuarios del componente, opcionalmente incluyendo los deshabilitados.
        /// </summary>
        /// <returns>TAppUser[]</returns>
        public static TAppUser[] GetAll(bool includeDisabled = false)
        {
            // GetAll() here resolves to the parameterless overload, so GetAll(false) and GetAll()
            // return the same enabled-only list.
            if (!includeDisabled)
                return GetAll();
            else
                return _GetArray<TAppUser>(Dao.TableAppUser.TableInformation.Query());
        }

        /// <summary>
        /// Ejecuta la consulta de existencia de correo electrónico de usuario.
        /// </summary>
        /// <param name="mail">E-mail</param>
        /// <returns>TAppUser</returns>
        public static bool ExistMail(string mail)
        {
            // Counts matching rows instead of loading them; a disabled user with the same mail is
            // not counted.
            return Dao.TableAppUser.TableInformation.Query().Result(AggregateFunction.COUNT, null, false).AND(Dao.TableAppUser.Fields.Mail, Operators.Equal, mail)
                .AND(Dao.TableAppUser.Fields.IsEnabled, Operators.Equal, true).GetInt() > 0;
        }



        /// <summary>
        /// Realiza la encriptación de un pass en Base a una cadena
        /// </summary>
        /// <param name="Pwd">Contraseña que se desea encriptar</param>
        /// <returns>A <see cref="System.String"/> containing the encrypted pass.</returns>
        public static string EncryptPwd(string Pwd)
        {
            // Null or empty input yields null rather than a hash.
            if (String.IsNullOrEmpty(Pwd))
                return null;
            char[] md5 = Crypto.GetMD5(Pwd).ToCharArray();
            char[] sha1 = Crypto.GetSHA1(Pwd).ToCharArray();
            char[] result = new char[md5.Length + sha1.Length];
            int md5Index = 0, sha1Index = 0;
            // If the two hashes were 32 and 40 characters, positions 0 to 63 alternate MD5 and
            // SHA1 characters and positions 64 to 71 take the last eight SHA1 characters.
            for (int i = 0; i < result.Length; i++)
            {
                // Interleave both hashes, continuing with the other one when one runs out.
                if (i % 2 == 0)
                    result[i] = md5Index < md5.Length ? md5[md5Index++] : sha1[sha1Index++];
                else
                    result[i] = sha1Index < sha1.Length ? sha1[sha1Index++] : md5[md5Index++];
            }
            return new string(result);
        }
    }
}
