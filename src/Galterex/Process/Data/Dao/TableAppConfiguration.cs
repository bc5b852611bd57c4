/*
 * Maps rows of the AppConfiguration table to objects and builds the SQL text that reads, inserts,
 * updates and deletes them. Objects are filled either by ID through GetByID or in bulk from a
 * DataTable by _GetArray and _GetFirst. Those two copy columns 0 to 3 by position and mark the
 * object partial when the table has a "partial" extended property. The list of field indexes in
 * EditableFields is shared state: setters and SetValue add to it, getters on partial objects check
 * it, and Update_Query reads it to choose which columns to write. Save goes to SaveNew when ID is
 * not positive; SaveNew takes its ID from the AppConfiguration_ID sequence and, after a first
 * primary key violation, moves the sequence to a free ID and retries once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using AppEngine.AppException;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;

namespace Galterex.Process.Data.Dao {
    /// <summary>
    /// Abstract, so instances come from GetInstance through the private subclass or from derived
    /// types through _GetArray and _GetFirst. Those helpers use Activator.CreateInstance, so a
    /// derived type needs a parameterless constructor.
    /// </summary>
    public abstract class TableAppConfiguration : TableBase {
        private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";

        /// <summary>
        /// Values 0 to 3 match the column positions read from rows, the indexes stored in
        /// EditableFields and the order of FullFieldNames.
        /// </summary>
        public enum Fields {
            ID,
            ModuleName,
            CName,
            CValue,
        }

        private static readonly string[] FullFieldNames = new[] {
            "AppConfiguration.ID",
            "AppConfiguration.ModuleName",
            "AppConfiguration.CName",
            "AppConfiguration.CValue",
        };

        /// <summary>
        /// Nombre de la tabla en la base de datos
        /// </summary>
        public const string TABLE_NAME = "AppConfiguration";

        /// <summary>
        /// Set from the DataTable's "partial" property; when true, getters throw for fields not
        /// listed in EditableFields and SaveNew refuses to insert.
        /// </summary>
        private bool PartialContent = false;

        /// <summary>
        /// Holds field indexes, 0 for ID through 3 for CValue. Setters append without checking for
        /// repeats; only Contains and Count read the list, so repeated indexes give the same
        /// results.
        /// </summary>
        private List<int> EditableFields = new List<int>(4);

        /// <summary>
        /// Built lazily and reused by each query method, which clears it and copies it to a string
        /// inside the lock.
        /// </summary>
        private System.Text.StringBuilder SQL = null;

        [DebuggerNonUserCode]
        public static string FieldName(Fields Field) { return FullFieldNames[(int)Field]; }

        [DebuggerNonUserCode]
        public static TableInfo TableInformation { get { return new TableInfo(TABLE_NAME); } }

        #region Attribute
        private int ID;
        private string ModuleName;
        private string CName;
        private string CValue;
        /// <summary>
        /// ID has no setter; it is written by constructors, GetByID, the load helpers, SetValue and
        /// SaveNew. On a partial object, reading a field that is not listed throws QueryException.
        /// </summary>
        public virtual int _ID { get { if (PartialContent && !EditableFields.Contains(0)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); } return ID; } }
        /// <summary>
        /// The setter records index 1, so the next Update_Query writes ModuleName and a partial
        /// object can read it back.
        /// </summary>
        public virtual string _ModuleName { get { if (PartialContent && !EditableFields.Contains(1)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); } return ModuleName; } set { ModuleName = value; EditableFields.Add(1); } }
        public virtual string _CName { get { if (PartialContent && !EditableFields.Contains(2)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); } return CName; } set { CName = value; EditableFields.Add(2); } }
        public virtual string _CValue { get { if (PartialContent && !EditableFields.Contains(3)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); } return CValue; } set { CValue = value; EditableFields.Add(3); } }
        #endregion

        #region public methods

        /// <summary>
        /// ID 0 marks an object with no database row yet; Save then inserts it.
        /// </summary>
        public TableAppConfiguration() : base(TABLE_NAME) 
        { 
            ID = 0;
        }

        /// <summary>
        /// Loads through GetByID: a positive ID with no matching row throws DBNotFoundException out
        /// of the constructor, and an ID of 0 or less leaves an empty object.
        /// </summary>
        public TableAppConfiguration(int _ID) : this() { GetByID(_ID); }

        /// <summary>
        /// Copies only the four values; PartialContent stays false and EditableFields starts empty,
        /// so the copy is treated as full and Save writes all three columns.
        /// </summary>
        public TableAppConfiguration(TableAppConfiguration e) : this() {
            ID = e.ID;
            ModuleName = e.ModuleName;
            CName = e.CName;
            CValue = e.CValue;
        }

        /// <summary>
        /// Concrete private subclass that lets the static GetInstance methods create the abstract
        /// type.
        /// </summary>
        private class iTableAppConfiguration : TableAppConfiguration {
            public iTableAppConfiguration() { }
            public iTableAppConfiguration(int _ID) : base(_ID) { }
        }

        public static TableAppConfiguration GetInstance() {
            return new iTableAppConfiguration();
        }

        public static TableAppConfiguration GetInstance(int ID) {
            return new iTableAppConfiguration(ID);
        }

        protected static TableInherited[] _GetArray<TableInherited>(QueryBuilder query) where TableInherited : TableAppConfiguration {
            return _GetArray<TableInherited>(query.GetDataTable());
        }

        /// <summary>
        /// Fills one object per row. For example, a table of 3 rows whose "fields" property holds
        /// Fields.ID and Fields.CValue gives 3 partial objects with EditableFields [0, 3], and
        /// reading _CName on any of them throws. An empty table returns an empty array without
        /// being disposed.
        /// </summary>
        protected static TableInherited[] _GetArray<TableInherited>(DataTable T) where TableInherited : TableAppConfiguration {
            int T_Rows = T.Rows.Count;
            if (T_Rows <= 0) return new TableInherited[0];

            TableAppConfiguration temp;
            int a = 0;
            TableInherited[] E = new TableInherited[T_Rows];
            TableAppConfiguration prototype = (TableAppConfiguration)Activator.CreateInstance(typeof(TableInherited));
            bool isPartial = T.ExtendedProperties.Contains("partial");
            int[] FIELDS;
            if (isPartial) {
                Enum[] _f = (Enum[])T.ExtendedProperties["fields"];
                int fl = _f.Length;
                FIELDS = new int[fl];
                // An int-based enum's hash code is its numeric value, so this turns each Fields
                // value into its index.
                for (a = 0; a < fl; a++) FIELDS[a] = _f[a].GetHashCode();
                // Reset because the same counter is the write position into E below.
                a = 0;
            } else
                FIELDS = new int[0];

                foreach (DataRow row in T.Rows) {
                    // MemberwiseClone copies field references, so clones that are not partial
                    // share the prototype's EditableFields list; partial ones get their own list
                    // below.
                    temp = (TableAppConfiguration)prototype.MemberwiseClone();
                    // Columns are read by position, so the query must return ID, ModuleName, CName
                    // and CValue in that order; a DBNull in a string column fails the cast.
                    temp.ID = (int)row[0];
                    temp.ModuleName = (string)row[1];
                    temp.CName = (string)row[2];
                    temp.CValue = (string)row[3];
                    temp.PartialContent = isPartial;
                    if (isPartial)
                    {
                        temp.EditableFields = new List<int>();
                        temp.EditableFields.AddRange(FIELDS);
                    }

                    E[a++] = (TableInherited)(object)temp;
                }
            T.Dispose();
            return E;
        }

        /// <summary>
        /// With no rows, returns a new empty object with ID 0; otherwise only the first row is
        /// used.
        /// </summary>
        protected static TableInherited _GetFirst<TableInherited>(DataTable T) where TableInherited : TableAppConfiguration {
            TableAppConfiguration result = (TableAppConfiguration)Activator.CreateInstance(typeof(TableInherited));
            if (T.Rows.Count <= 0) return (TableInherited)(object)result;

            DataRow row = T.Rows[0];
            result.ID = (int)row[0];
            result.ModuleName = (string)row[1];
            result.CName = (string)row[2];
            result.CValue = (string)row[3];
            result.PartialContent = T.ExtendedProperties.Contains("partial");
            if (result.PartialContent)
            {
                Enum[] _f = (Enum[])T.ExtendedProperties["fields"];
                result.EditableFields = new List<int>();
                foreach (Enum F in _f) result.EditableFields.Add(F.GetHashCode());
            }

            T.Dispose();
            return (TableInherited)(object)result;
        }

        /// <summary>
        /// Returns 256 for ModuleName and CName; CValue and, through default, ID give -1.
        /// </summary>
        public static int GetMaxLength(Fields Field)
        {
            switch(Field) {
                case Fields.ModuleName: return 256;
        case Fields.CName: return 256;
        case Fields.CValue: return -1;
        default: return -1;
            }
        }

        /// <summary>
        /// Sets ID first; an ID of 0 or less returns with the other fields unchanged. When no row
        /// is found, ID is reset to 0 before throwing. PartialContent and EditableFields are left
        /// as they were.
        /// </summary>
        public override void GetByID(int _ID) {
            this.ID = _ID;
            if (ID <= 0) return;
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string strSql = string.Empty;
            lock (SQL) {
                SQL.Clear().Append("SELECT * FROM AppConfiguration WHERE ID = ").Append(_ID);
                strSql = SQL.ToString();
            }
            using (DataTable T = SQLOperations.GetData(strSql)) {
                if (T.Rows.Count > 0) {
                    DataRow row = T.Rows[0];
                    ModuleName = (string)row[1];
                    CName = (string)row[2];
                    CValue = (string)row[3];
                } else {
                    ID = 0;
                    throw new DBNotFoundException("No existe un elemento TableAppConfiguration con ID: " + _ID, TABLE_NAME);
                }
            }
        }

        /// <summary>
        /// Genera la sentencia SQL para actualizar los datos incorporados al objeto TableAppConfiguration 
        /// </summary>
        protected override string Update_Query() {
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string strSql = string.Empty;
            lock (SQL) {
                SQL.Clear();
                SQL.Append("UPDATE AppConfiguration SET ");
                // When any field was set or the object is partial, only the listed columns are
                // written, and ID (index 0) is never written. For example, after setting only
                // _CValue on the object with ID 5, the text is "UPDATE AppConfiguration SET
                // AppConfiguration.CValue = '...' WHERE ID = 5;". Otherwise all three columns are
                // written.
                if (PartialContent || EditableFields.Count > 0) {
                    int campos_anadidos_contador = 0;
                    // The counter is incremented after the test, so a comma goes before every
                    // column but the first.
                    if (EditableFields.Contains(1)) SQL.Append(campos_anadidos_contador++ > 0 ? ", " : string.Empty).Append("AppConfiguration.ModuleName = '").Append(Value(ModuleName)).Append("'");
                    if (EditableFields.Contains(2)) SQL.Append(campos_anadidos_contador++ > 0 ? ", " : string.Empty).Append("AppConfiguration.CName = '").Append(Value(CName)).Append("'");
                    if (EditableFields.Contains(3)) SQL.Append(campos_anadidos_contador++ > 0 ? ", " : string.Empty).Append("AppConfiguration.CValue = '").Append(Value(CValue)).Append("'");
                } else {
                    SQL.Append("AppConfiguration.ModuleName = '").Append(Value(ModuleName)).Append("',");
                    SQL.Append("AppConfiguration.CName = '").Append(Value(CName)).Append("',");
                    SQL.Append("AppConfiguration.CValue = '").Append(Value(CValue)).Append("'").Append(" ");
                }
                SQL.Append(" WHERE ID = ").Append(ID).Append(";");
                strSql = SQL.ToString();
            }
            return strSql;
        }

        /// <summary>
        /// Runs the update built from current values; any failure is rethrown as DBSQLException
        /// carrying the SQL text. EditableFields is not cleared afterwards.
        /// </summary>
        public override void Save() {
            if (ID <= 0) {
                SaveNew();
                return;
            }
            string strSql = Update_Query();
            try {
                SQLOperations.ExeCommand(strSql);
            } catch (System.Data.SqlClient.SqlException se) {
                throw new DBSQLException(TABLE_NAME, strSql, se);
            } catch (Exception e) {
                throw new DBSQLException(TABLE_NAME, strSql, e);
            }
        }

        protected override string SaveNew_Query(bool OmitDeclareStatements) {
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string strSql = string.Empty;
            lock (SQL) {
                SQL.Clear();
                SQL.Append(OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;")
                    .Append("SELECT @ID = NEXT VALUE FOR AppConfiguration_ID; INSERT INTO AppConfiguration ")
                .Append("(AppConfiguration.ID, AppConfiguration.ModuleName, AppConfiguration.CName, AppConfiguration.CValue) VALUES(")
                .Append("@ID").Append(",")
                .Append("'").Append(Value(ModuleName)).Append("'").Append(",")
                .Append("'").Append(Value(CName)).Append("'").Append(",")
                .Append("'").Append(Value(CValue)).Append("'").Append(");");
                strSql = SQL.ToString();
            }
            return strSql;
        }

        public override void SaveNew() {
            if(PartialContent) throw new QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");

            string strSql = SaveNew_Query(false);
            // Ending the batch with SELECT @ID makes it return the new ID, which GetUniqueValue
            // hands back and the loop stores in ID.
            strSql += "SELECT @ID;";
            // Allows a single retry: the first primary key violation moves the sequence and loops;
            // a second failure or any other error is wrapped and thrown.
            bool iterate = false;
            while (true) {
                try {
                    ID = (int)SQLOperations.GetUniqueValue(strSql);
                    return;
                } catch (System.Data.SqlClient.SqlException sex) {
                    if (iterate == false) {
                        iterate = true;
                        if (IsPrimaryKeyViolation(sex)) {
                            FindNextIDAvailable();
                            continue;
                        }
                    }
                    throw new DBSQLException(TABLE_NAME, strSql, sex);
                } catch (Exception e) {
                    if (iterate == false) {
                        iterate = true;
                        if (IsPrimaryKeyViolation(e)) {
                            FindNextIDAvailable();
                            continue;
                        }
                    }
                    throw new DBSQLException(TABLE_NAME, strSql, e);
                }
            }
        }

        public override void DeleteThis() {
            if (ID <= 0) return;
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string strSql = string.Empty;
            lock (SQL) {
                SQL.Clear().Append("DELETE FROM AppConfiguration WHERE ID = ").Append(ID);
                strSql = SQL.ToString();
            }
            try {
                SQLOperations.ExeCommand(strSql);
            } catch (System.Data.SqlClient.SqlException se) {
                throw new DBSQLException(TABLE_NAME, strSql, se);
            } catch (Exception e) {
                throw new DBSQLException(TABLE_NAME, strSql, e);
            }
        }

        [DebuggerNonUserCode]
        public override object[] GetThisAsArray() {
            return new object[] { ID, ModuleName, CName, CValue};
        }

        /// <summary>
        /// The int is cast to Fields; values outside 0 to 3 match no case and change nothing.
        /// </summary>
        public override void SetValue(int Field, object Value) {
            SetValue((Fields)Field, Value);
        }

        public void SetValue(Fields Field, object Value) {
            switch (Field) {
                case Fields.ID:
// A value that is not an int is parsed as a string in the catch; a value that is neither an int
// nor a numeric string then throws from the catch. Both paths record index 0.
try { ID = (int)Value; EditableFields.Add(0); } catch { ID = int.Parse((string)Value); EditableFields.Add(0); }
break;
case Fields.ModuleName:
// Values that are not strings fall back to ToString.
try { ModuleName = (string)Value; EditableFields.Add(1); } catch { ModuleName = Value.ToString(); EditableFields.Add(1); }
break;
case Fields.CName:
try { CName = (string)Value; EditableFields.Add(2); } catch { CName = Value.ToString(); EditableFields.Add(2); }
break;
                case Fields.CValue:
try { CValue = (string)Value; EditableFields.Add(3); } catch { CValue = Value.ToString(); EditableFields.Add(3); }
break;
            }
            
        }

        /// <summary>
        /// Marks a field for the next update without changing its value; does nothing if already
        /// listed, and throws on a partial object otherwise.
        /// </summary>
        protected void ForceUpdateField(Fields field) {
            int a = (int)field;
            if (EditableFields.Contains(a)) return;
            if (PartialContent) throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
            EditableFields.Add(a);
        }

        #endregion

        #region private methods
        /// <summary>
        /// Walks the exception and its inner exceptions, matching the text "PRIMARY KEY" in any
        /// message.
        /// </summary>
        private static bool IsPrimaryKeyViolation(Exception e) {
            for (Exception inex = e; inex != null; inex = inex.InnerException) {
                if (inex.Message.Contains("PRIMARY KEY")) return true;
            }
            return false;
        }

        /// <summary>
        /// Starts from the sequence's current value and scans existing IDs upward in batches of up
        /// to 1000.
        /// </summary>
        private static void FindNextIDAvailable() {
            int indexInit = (int)SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'AppConfiguration_ID'");
            int[] ids;
            int it;
            int attempts = 0;
            while (true) {
                // indexInit keeps growing across batches, so each new batch starts after the last
                // ID already checked.
                ids = SQLOperations.GetIntArray(string.Format("SELECT TOP 1000 AppConfiguration.ID FROM AppConfiguration WHERE AppConfiguration.ID >= {0} ORDER BY AppConfiguration.ID", indexInit));
                for (it = 0; it < ids.Length || ids.Length < 1000; it++, indexInit++) {
                    // The first mismatch is a free ID. For example, with the sequence at 10 and
                    // rows 10, 11 and 13, the gap is found at 12 and the sequence restarts with
                    // 12. A batch of fewer than 1000 IDs holds the last rows, so past its end the
                    // candidate is free.
                    if (it == ids.Length || ids[it] != indexInit) {
                        // Restarts the sequence at the free ID, so the next NEXT VALUE FOR in the
                        // retried insert returns it.
                        SQLOperations.ExeCommand(string.Format("ALTER SEQUENCE AppConfiguration_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", indexInit, int.MaxValue));
                        return;
                    }
                }
                // Caps the scan at twelve full batches. If no gap turns up, it returns without
                // changing the sequence, and the retried insert may fail again.
                if (attempts++ > 10) return;
            }
        }


        [DebuggerNonUserCode]
        private string Value(string val) { return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''"); }
        #endregion

    }

}
