/*
 * Thin wrapper over Dao.TableARLQuery with no members of its own; its three constructors hand an
 * empty call, an _ID or an existing entity to the base class.
 */
namespace Galterex.Process.Data
{
    public class TARLQuery : Dao.TableARLQuery
    {
        //***********************************************************************************/
        // Constructores
        //***********************************************************************************/

        public TARLQuery()
            : base()
        {
        }

        public TARLQuery(int _ID)
            : base(_ID)
        {
        }

        public TARLQuery(Dao.TableARLQuery e)
            : base(e) { 
        }
    }
}
