/*
 * Turns query results into typed arrays, taking the first column of each row from the DataTable
 * that the inherited GetData returns; the table is disposed once copied.
 */
using System.Text;
using System.Data;
using System.Data.Common;
using AppEngine.Data.Dao.dbengine;

namespace AppEngine.DAOEngine {
    public class DBConnection
        :SQLOperations {


        public static T[] GetArray<T>( StringBuilder SQL ) {

            return GetArray<T>(SQL.ToString());
        }

        public static T[] GetArray<T>( string SQL ) {
            T[] outData ;
            using( DataTable DT = GetData(SQL) ){
                int iLen = DT.Rows.Count;
                if( iLen <= 0 ) {
                    // With no rows, an empty array comes back rather than null.
                    return (new T[0]);
                }
                outData = new T[iLen];
                for( int i=0; i < iLen; i+=1) {
                    // For value types, unboxing needs the exact stored type, so a mismatched or
                    // DBNull cell throws InvalidCastException.
                    outData[i] = (T)(DT.Rows[i][0]);
                }
            }
            return outData ;
        }

    }

}
