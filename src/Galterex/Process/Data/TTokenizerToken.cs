namespace Galterex.Process.Data
{
    using System;
    using System.Security.Cryptography;
    using static AppEngine.Data.QueryBuilder;
    using AppEngine.Lib;

    /// <summary>
    /// Token entregado por el servicio Tokenizer a un cliente (TTokenizerUser).
    /// Los tiempos de inactividad y de vida máxima van en minutos.
    /// </summary>
    public class TTokenizerToken : Dao.TableTokenizerToken
    {
        private const string CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public TTokenizerToken()
            : base()
        {
        }

        public TTokenizerToken(int _ID)
            : base(_ID)
        {
        }

        public static TTokenizerToken[] GetAll()
        {
            return _GetArray<TTokenizerToken>(Dao.TableTokenizerToken.TableInformation.Query().OrderBy(Dao.TableTokenizerToken.Fields.ID, false));
        }

        private static TTokenizerToken Find(string token)
        {
            return _GetFirst<TTokenizerToken>(Dao.TableTokenizerToken.TableInformation.Query()
                .AND(Dao.TableTokenizerToken.Fields.Token, Operators.Equal, token)
                .GetDataTable());
        }

        /// <summary>
        /// Token nuevo de <paramref name="length"/> caracteres para el cliente, sin guardar.
        /// </summary>
        public static TTokenizerToken CreateToken(TTokenizerUser user, int length)
        {
            byte[] rnd = new byte[length];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                rng.GetBytes(rnd);
            char[] token = new char[length];
            for (int i = 0; i < length; i++)
                token[i] = CHARS[rnd[i] % CHARS.Length];

            TTokenizerToken tkn = new TTokenizerToken();
            tkn._ID_TokenizerUser = user._ID;
            tkn._Token = new string(token);
            tkn._DCreated = DateTime.UtcNow;
            tkn._LastUse = tkn._DCreated;
            tkn._IsExpired = false;
            tkn._UseCount = 0;
            tkn._Hash = Crypto.GetSHA1(user._ID + "~" + tkn._Token);
            return tkn;
        }

        /// <summary>
        /// Valida el token y registra su uso (última vez y conteo).
        /// </summary>
        public static bool IsTokenValid(string token, int inactivityTimeout, int maxLife)
        {
            TTokenizerToken tkn = Find(token);
            if (!IsTokenValid(tkn, inactivityTimeout, maxLife))
                return false;
            tkn._LastUse = DateTime.UtcNow;
            tkn._UseCount = tkn._UseCount + 1;
            tkn.Save();
            return true;
        }

        /// <summary>
        /// Valida el token: guardado, no vencido, usado hace menos de <paramref name="inactivityTimeout"/> minutos
        /// y creado hace menos de <paramref name="maxLife"/> minutos. El que pasó alguno de los plazos queda vencido.
        /// </summary>
        public static bool IsTokenValid(TTokenizerToken token, int inactivityTimeout, int maxLife)
        {
            if (token._ID <= 0 || token._IsExpired)
                return false;
            DateTime now = DateTime.UtcNow;
            if (now > token._LastUse.AddMinutes(inactivityTimeout) || now > token._DCreated.AddMinutes(maxLife))
            {
                token._IsExpired = true;
                token.Save();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cliente dueño del token; ID 0 si el token no existe.
        /// </summary>
        public static TTokenizerUser GetByToken(string token)
        {
            TTokenizerToken tkn = Find(token);
            return tkn._ID > 0 ? new TTokenizerUser(tkn._ID_TokenizerUser) : new TTokenizerUser();
        }
    }
}
