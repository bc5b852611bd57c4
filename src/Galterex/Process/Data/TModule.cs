/*
 * Lists modules in three ways: all of them, the enabled ones, or those a user is linked to through
 * UserModule rows.
 */
namespace Galterex.Process.Data
{
    using static AppEngine.Data.QueryBuilder;

    /// <summary>
    /// Representa un Modulo del Sistema
    /// </summary>
    public class TModule : Dao.TableModule
    {
        public TModule()
            : base()
        {
        }

        public TModule(int _ID)
            : base(_ID)
        {
        }

        public TModule(Dao.TableModule e)
            : base(e)
        {
        }

        public static TModule[] ListModules(TAppUser user)
        {
            // A disabled user gets an empty list without any query.
            if (false == user._IsEnabled) //Si no está habilitado no tiene nada que hacer aquí
                return new TModule[0];
            // Selects modules whose ID appears among the ID_Module values of this user's
            // UserModule rows; the module's own IsEnabled flag is not checked here, unlike in the
            // parameterless overload.
            return _GetArray<TModule>(Dao.TableModule.TableInformation.Query()
                           .IN(Dao.TableModule.Fields.ID, Dao.TableUserModule.TableInformation.Query()
                                                               .Result(Dao.TableUserModule.Fields.ID_Module, false)
                                                               .AND(Dao.TableUserModule.Fields.ID_AppUser, Operators.Equal, user._ID)));
        }

        public static TModule[] ListModules()
        {
            return _GetArray<TModule>(Dao.TableModule.TableInformation.Query().AND(Dao.TableModule.Fields.IsEnabled, Operators.Equal, true));
        }

        public static TModule[] ListAll()
        {
            // No filter, so disabled modules are included.
            return _GetArray<TModule>(Dao.TableModule.TableInformation.Query());
        }
    }
}
