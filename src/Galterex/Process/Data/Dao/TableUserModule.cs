/*
 * Maps rows of UserModule, a two-column table whose row is identified by ID_AppUser and ID_Module
 * together. Objects are loaded with the two-key GetByID or copied from DataTables by _GetArray and
 * _GetFirst, with the same "partial" handling used for single-key tables. The single-ID GetByID
 * and Update_Query are marked obsolete as errors and throw, so rows can only be inserted or
 * deleted. __ToCreate_ tracks whether the pair still has to be inserted: it is true on new
 * objects, false after loading or a successful SaveNew, and true again after DeleteThis. Save
 * inserts only while it is true.
 */
namespace Galterex.Process.Data.Dao
{
    /*!
    * \brief This class is automatically generated
    */
    public abstract class TableUserModule : AppEngine.Data.Dao.dbengine.TableBase
    {
        /// <summary>
        /// The values 0 and 1 index FullFieldNames, act as the EditableFields numbers, and give the
        /// column positions read from rows.
        /// </summary>
        public enum Fields { ID_AppUser, ID_Module }
        private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
        private static readonly string[] FullFieldNames = { 
            "UserModule.ID_AppUser", 
            "UserModule.ID_Module" };

        public const string TABLE_NAME = "UserModule";

        /// <summary> This method is automatically generated </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static string FieldName(Fields Field)
        {
            return FullFieldNames[(int)Field];
        }

        /// <summary>
        /// Concrete private subclass, so GetInstance can return objects of the abstract type.
        /// </summary>
        private class iTableUserModule : TableUserModule
        {
            public iTableUserModule()
                : base()
            { }

            public iTableUserModule(int _ID_AppUser, int _ID_Module)
                : base(_ID_AppUser, _ID_Module)
            { }
        }

        /*******************************************/
        private int ID_AppUser;
        private int ID_Module;
        private bool PartialContent = false;
        /// <summary>
        /// With no UPDATE available, this list matters only to the partial-content getter checks.
        /// </summary>
        private System.Collections.Generic.List<int> EditableFields = new System.Collections.Generic.List<int>(2);

        /// <summary>This is TRUE/FALSE flag to ID_* fields</summary>
        private bool __ToCreate_ = true;
        private System.Text.StringBuilder SQL = null;

        public virtual int _ID_AppUser
        {
            get
            {
                if (PartialContent && !EditableFields.Contains(0))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ID_AppUser;
            }
            set
            {
                ID_AppUser = value;
                // Setting a key does not touch __ToCreate_. Changing the keys of a loaded object
                // and calling Save therefore throws rather than inserting the new pair.
                EditableFields.Add(0);
            }
        }

        public virtual int _ID_Module
        {
            get
            {
                if (PartialContent && !EditableFields.Contains(1))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ID_Module;
            }
            set
            {
                ID_Module = value;
                EditableFields.Add(1);
            }
        }


        /*******************************************/
        public TableUserModule()
            : base(TABLE_NAME)
        {
        }

        public TableUserModule(int _ID_AppUser, int _ID_Module)
            : this()
        {
            // Runs a query only when both keys are positive, and throws DBNotFoundException if the
            // pair is missing.
            GetByID(_ID_AppUser, _ID_Module);
        }

        public TableUserModule(TableUserModule e)
            : this()
        {
            // The copy keeps the source's stored-or-not state, so a copy of a loaded row will not
            // be inserted by Save. Partial state and EditableFields are not copied.
            __ToCreate_ = e.__ToCreate_;
            ID_AppUser = e.ID_AppUser;
            ID_Module = e.ID_Module;
        }

        /// <summary>
        /// Return information about this table
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static AppEngine.Data.TableInfo TableInformation
        {
            get
            {
                return new AppEngine.Data.TableInfo(TABLE_NAME);
            }
        }

        /// <summary>
        /// Return an empty object of an inherited instance of this table
        /// </summary>
        public static TableUserModule GetInstance()
        {
            return new iTableUserModule();
        }

        /// <summary>
        /// Return an inherited instance of this table loaded by its keys
        /// </summary>
        public static TableUserModule GetInstance(int ID_AppUser, int ID_Module)
        {
            return new iTableUserModule(ID_AppUser, ID_Module);
        }

        /// <summary> This method is automatically generated </summary>
        protected static TableInherited[] _GetArray<TableInherited>(AppEngine.Data.QueryBuilder query)
            where TableInherited : TableUserModule
        {
            return _GetArray<TableInherited>(query.GetDataTable());
        }

        /// <summary> This method is automatically generated </summary>
        protected static TableInherited[] _GetArray<TableInherited>(System.Data.DataTable T)
            where TableInherited : TableUserModule
        {
            int tcount = T.Rows.Count;
            if (!(tcount > 0)) return new TableInherited[0];
            TableUserModule temp;
            int i = 0;

            TableInherited[] ret = new TableInherited[tcount];
            TableUserModule ByClone = (TableUserModule)System.Activator.CreateInstance(typeof(TableInherited));
            bool isPartialTable = T.ExtendedProperties.Contains("partial");
            int[] fields;
            if (!isPartialTable)
                fields = new int[0];
            else
            {
                System.Enum[] partialFields = (System.Enum[])T.ExtendedProperties["fields"];
                int t = partialFields.Length;
                fields = new int[t];
                for (i = 0; i < t; i++)
                    fields[i] = partialFields[i].GetHashCode();
                i = 0;
            }
            foreach (System.Data.DataRow dr in T.Rows)
            {
                temp = (TableUserModule)(ByClone.MemberwiseClone());
                // Loaded rows already exist, so Save on them throws instead of inserting a
                // duplicate.
                temp.__ToCreate_ = false;
                temp.ID_AppUser = (int)dr[0];
                temp.ID_Module = (int)dr[1];
                temp.PartialContent = isPartialTable;
                if (isPartialTable)
                {
                    temp.EditableFields = new System.Collections.Generic.List<int>();
                    temp.EditableFields.AddRange(fields);
                }
                ret[i++] = (TableInherited)(object)temp;
            }
            T.Dispose();
            return ret;
        }

        /// <summary> This method is automatically generated </summary>
        protected static TableInherited _GetFirst<TableInherited>(System.Data.DataTable T)
            where TableInherited : TableUserModule
        {
            TableUserModule result = (TableUserModule)System.Activator.CreateInstance(typeof(TableInherited));
            if (T.Rows.Count <= 0) return (TableInherited)(object)result;

            System.Data.DataRow dr = T.Rows[0];
            result.__ToCreate_ = false;
            // Both keys are read by position, so the table must have ID_AppUser first and
            // ID_Module second, with no DBNull values.
            result.ID_AppUser = (int)dr[0];
            result.ID_Module = (int)dr[1];
            result.PartialContent = T.ExtendedProperties.Contains("partial");
            if (result.PartialContent)
            {
                System.Enum[] partialFields = (System.Enum[])T.ExtendedProperties["fields"];
                result.EditableFields = new System.Collections.Generic.List<int>();
                foreach (System.Enum e in partialFields)
                    result.EditableFields.Add(e.GetHashCode());
            }
            // Disposed only when a row was found; an empty table returns a new object with both
            // keys 0 and __ToCreate_ still true.
            T.Dispose();
            return (TableInherited)(object)result;
        }

        /// <summary>
        /// Returns the maximun number of chars of certain property
        /// if exists, otherwise returns -1
        /// This method is automatically generated
        /// </summary>
        public static int GetMaxLength(Fields Field)
        {
            switch (Field)
            {
                // The table has no string columns, so every field gives -1.
                default:
                    return -1;
            }
        }


        /// <summary>
        /// This method is invalid on this object
        /// This method is automatically generated
        /// </summary>
        [System.Obsolete("This method is invalid on this object", true)]
        public override void GetByID(int ID)
        {
            // The error-level Obsolete attribute stops compilation of calls made through
            // TableUserModule. A call through a TableBase reference still compiles, reaches this
            // override and throws.
            throw new AppEngine.AppException.DBException("2 PrimaryKeys required", TABLE_NAME);
        }

        /// <summary>
        /// Creates a new select query by ID 
        /// This method is automatically generated
        /// </summary>
        public void GetByID(int _ID_AppUser, int _ID_Module)
        {
            // ID_AppUser is assigned and checked before ID_Module is assigned. GetByID(0, 5) sets
            // ID_AppUser to 0 and returns, leaving ID_Module unchanged.
            ID_AppUser = _ID_AppUser;
            if (!(ID_AppUser > 0)) return;
            ID_Module = _ID_Module;
            if (!(ID_Module > 0)) return;
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string __query__;

            lock (SQL)
            {
                SQL.Clear().Append("SELECT * FROM UserModule WHERE ID_AppUser = ")
                    .Append(_ID_AppUser).Append(" AND ID_Module = ")
                    .Append(_ID_Module);
                __query__ = SQL.ToString();
            }
            using (System.Data.DataTable T =
                AppEngine.Data.Dao.dbengine.SQLOperations.GetData(__query__))
            {
                if (T.Rows.Count > 0)
                {
                    System.Data.DataRow DR = T.Rows[0];
                    __ToCreate_ = false;
                    ID_AppUser = (int)DR[0];
                    ID_Module = (int)DR[1];
                }
                else
                {
                    // On a missing pair both keys are cleared and the object is marked for
                    // creation before the exception is thrown.
                    ID_AppUser = 0;
                    ID_Module = 0;
                    __ToCreate_ = true;
                    throw new AppEngine.AppException.DBNotFoundException("No existe un elemento TableUserModule con ID_AppUser: " + _ID_AppUser + ", ID_Module: " + _ID_Module, TABLE_NAME);
                }
            }

        }


        /// <summary>
        /// UPDATE to table is invalid in this object
        /// This method is automatically generated
        /// </summary>
        [System.Obsolete("This method is invalid on this object", true)]
        protected override string Update_Query()
        {
            // There is no non-key column to update, so any UPDATE request is rejected.
            throw new AppEngine.AppException.DBException("This method is invalid on this object", TABLE_NAME);
        }



        /// <summary>
        /// UPDATE to table is invalid in this object
        /// This method is automatically generated
        /// </summary>
        [System.Obsolete("This method is invalid on this object", true)]
        public override void Save()
        {
            // A pair not yet stored is inserted. For a stored pair the call throws, because
            // changing a key would be an update.
            if (__ToCreate_)
            {
                SaveNew();
            }
            else throw new AppEngine.AppException.DBException("This method is invalid on this object", TABLE_NAME);
            // Update not available
        }


        /// <summary>
        /// Create a new row to this table using this object
        /// </summary>
        protected override string SaveNew_Query(bool OmitDeclareStatements)
        {
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string __query__;

            lock (SQL)
            {
                SQL.Clear();
                // Keys are written as plain integers. OmitDeclareStatements has no effect because
                // no variable is used. Example: keys 3 and 8 give "INSERT INTO UserModule
                // (UserModule.ID_AppUser,UserModule.ID_Module) VALUES(3,8);".
                SQL.Append("INSERT INTO UserModule ")
                    .Append("(")
                    .Append("UserModule.ID_AppUser,")
                    .Append("UserModule.ID_Module")
                    .Append(") VALUES(")
                    .Append(ID_AppUser)
                    .Append(",")
                    .Append(ID_Module)
                    .Append(");");
                __query__ = SQL.ToString();
            }
            return __query__;
        }


        /// <summary>
        /// Create a new row to this table using this object
        /// </summary>
        public override void SaveNew()
        {
            // Partial objects are refused in the same way as in single-key tables.
            if (PartialContent) throw new AppEngine.AppException.QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");
            string __query__ = SaveNew_Query(false);
            try
            {
                AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand(__query__);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new AppEngine.AppException.DBSQLException(TABLE_NAME, __query__, e);
            }
            catch (System.Exception n)
            {
                throw new AppEngine.AppException.DBSQLException(TABLE_NAME, __query__, n);
            }
            // Reached only when the command succeeds; after a failure __ToCreate_ stays true so
            // that Save can try again.
            __ToCreate_ = false;
        }

        /// <summary>
        /// Delete of database this object
        /// This method is automatically generated
        /// </summary>
        public override void DeleteThis()
        {
            // Runs only when both keys are positive; otherwise neither the database nor
            // __ToCreate_ changes.
            if (!(ID_AppUser > 0) || !(ID_Module > 0)) return;
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string __query__;
            lock (SQL)
            {
                SQL.Clear().Append("DELETE FROM UserModule WHERE ID_AppUser = ")
                    .Append(ID_AppUser).Append(" AND ID_Module = ")
                    .Append(ID_Module);
                __query__ = SQL.ToString();
            }
            try
            {
                AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand(__query__);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new AppEngine.AppException.DBSQLException(TABLE_NAME, __query__, e);
            }
            catch (System.Exception n)
            {
                throw new AppEngine.AppException.DBSQLException(TABLE_NAME, __query__, n);
            }
            // After deletion the same pair can be written back by calling Save.
            __ToCreate_ = true;
        }

        /// <summary> This method is automatically generated </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override object[] GetThisAsArray()
        {
            return new object[] { ID_AppUser, ID_Module };
        }

        /// <summary> This method is automatically generated </summary>
        public override void SetValue(int Field, object Value)
        {
            // Ints other than 0 and 1 match no case below and leave the object unchanged.
            SetValue((Fields)Field, Value);
        }

        /// <summary> This method is automatically generated </summary>
        public void SetValue(Fields Field, object Value)
        {
            // Each key first tries an int cast, then parses a string. SetValue(Fields.ID_Module,
            // "8") sets 8, and a non-string, non-int value throws InvalidCastException from the
            // fallback.
            switch (Field)
            {
                case Fields.ID_AppUser:
                    try
                    {
                        ID_AppUser = (int)Value;
                        EditableFields.Add(0);
                    }
                    catch
                    {
                        ID_AppUser = int.Parse((string)Value);
                        EditableFields.Add(0);
                    }
                    break;
                case Fields.ID_Module:
                    try
                    {
                        ID_Module = (int)Value;
                        EditableFields.Add(1);
                    }
                    catch
                    {
                        ID_Module = int.Parse((string)Value);
                        EditableFields.Add(1);
                    }
                    break;
            }
        }


        /// <summary>
        /// This method is automatically generated
        /// </summary>
        protected void ForceUpdateField(Fields field)
        {
            // Same rule as in other tables: it returns early when the index is present and
            // otherwise refuses partial objects. With no UPDATE, the only effect here is on the
            // partial-content getter checks.
            int idx = (int)field;
            if (EditableFields.Contains(idx)) return;
            if(PartialContent) throw new AppEngine.AppException.QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
            EditableFields.Add(idx);
        }


        [System.Diagnostics.DebuggerNonUserCode]
        private string Value(string val)
        {
            // Null or empty input is returned unchanged; otherwise single quotes are doubled.
            return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''");
        }
    }
}
