/*
 * Wraps the FasecoldaCambiosGuia table with two static helpers: one reads the rows of one group,
 * the other purges rows by their creation day.
 */
using System;
using AppEngine;

namespace Galterex.Process.Data {
    public class TFasecoldaCambiosGuia : Galterex.Process.Data.Dao.TableFasecoldaCambiosGuia {

        public TFasecoldaCambiosGuia() { }

        public TFasecoldaCambiosGuia(int _ID) : base(_ID) { }

        public TFasecoldaCambiosGuia(Galterex.Process.Data.Dao.TableFasecoldaCambiosGuia e) : base(e) { }

        #region customMethods

        public static TFasecoldaCambiosGuia[] GetList(string group) {
            return _GetArray<TFasecoldaCambiosGuia>(TableInformation.Query().AND(Fields.RowGroup, AppEngine.Data.QueryBuilder.Operators.Equal, group));
        }

        /// <summary>
        /// before.Date drops the time, and the test is less-or-equal, so a call made at 15:00
        /// deletes rows stamped at or before that day's midnight and keeps the rest of that day.
        /// </summary>
        public static void DeleteBefore(DateTime before) {
            TableInformation.DeleteRows(TableInformation.Query().AND(Fields.DCreated, AppEngine.Data.QueryBuilder.Operators.LessOrEqualThan, before.Date));
        }

        #endregion
    }
}
