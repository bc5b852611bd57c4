/*
 * Adds query helpers to the FasecoldaCambiosGuiaModelo table: the rows of one group sorted on the
 * Model column, the highest Model value, and a purge by creation day that works like the one on
 * the guide-change table.
 */
using System;
using System.Linq;
using AppEngine;

namespace Galterex.Process.Data {
    public class TFasecoldaCambiosGuiaModelo : Galterex.Process.Data.Dao.TableFasecoldaCambiosGuiaModelo {

        public TFasecoldaCambiosGuiaModelo() { }

        public TFasecoldaCambiosGuiaModelo(int _ID) : base(_ID) { }

        public TFasecoldaCambiosGuiaModelo(Galterex.Process.Data.Dao.TableFasecoldaCambiosGuiaModelo e) : base(e) { }

        #region customMethods

        public static TFasecoldaCambiosGuiaModelo[] GetList(string group) {
            return _GetArray<TFasecoldaCambiosGuiaModelo>(TableInformation.Query().AND(Fields.RowGroup, AppEngine.Data.QueryBuilder.Operators.Equal, group).OrderBy(Fields.Model, false));
        }

        /// <summary>
        /// Builds the SQL text MAX(column) by looking up the Model column name at the enum's
        /// integer position, so _Fields must stay in the same order as Fields.
        /// </summary>
        public static int FindMaxModel() {
            return TableInformation.Query().Result("MAX(" + TableInformation._Fields[(int)Fields.Model] + ")", false).GetInt();
        }

        /// <summary>
        /// The cutoff is the start of the given day, inclusive.
        /// </summary>
        public static void DeleteBefore(DateTime before) {
            TableInformation.DeleteRows(TableInformation.Query().AND(Fields.DCreated, AppEngine.Data.QueryBuilder.Operators.LessOrEqualThan, before.Date));
        }

        #endregion
    }
}
