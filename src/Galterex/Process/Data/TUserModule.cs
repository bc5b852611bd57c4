/*
 * Static helpers over the user-module link table. GetUserIDs returns the ID_AppUser values of rows
 * whose ID_Module equals the given module, and RemoveUser deletes one user's link.
 */
namespace Galterex.Process.Data
{
    using static AppEngine.Data.QueryBuilder;

    /// <summary>
    /// Relación de usuarios con los módulos que pueden abrir
    /// </summary>
    public class TUserModule : Dao.TableUserModule
    {
        public static int[] GetUserIDs(int module)
        {
            return Dao.TableUserModule.TableInformation.Query().Result(Dao.TableUserModule.Fields.ID_AppUser)
                           .AND(Dao.TableUserModule.Fields.ID_Module, Operators.Equal, module).GetIntArray();
        }

        public static void RemoveUser(int module, int user)
        {
            // GetInstance takes the user first and the module second, the reverse of this method's
            // parameter order.
            GetInstance(user, module).DeleteThis();
        }
    }
}
