/*
 * Thin wrapper over Dao.TableAppLog with no members of its own; its constructors hand an empty
 * call, an _ID or an existing entity to the base class.
 */
namespace Galterex.Process.Data
{
    public class TAppLog : Dao.TableAppLog
    {
        //***********************************************************************************/
        // Constructores
        //***********************************************************************************/

        public TAppLog()
            : base()
        {
        }

        public TAppLog(int _ID)
            : base(_ID)
        {
        }
        public TAppLog(Dao.TableAppLog e)
            : base(e)
        {
        }
    }
}
