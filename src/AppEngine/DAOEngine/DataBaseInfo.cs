/*
 * Exposes the dbengine DataBaseInfo under the DAOEngine namespace, adding only a parameterless
 * constructor.
 */
using AppEngine.Data.Dao.dbengine;

namespace AppEngine.DAOEngine {
    public class DataBaseInfo : Data.Dao.dbengine.DataBaseInfo {
        public DataBaseInfo():base() { }
    }
}
