/*
 * Maps one row of the TokenizerUser table to an object whose private fields hold the seven column
 * values, with underscore-named properties to read and write them. Each setter records its column
 * index in EditableFields. Objects are filled either by GetByID, which runs a SELECT by ID, or by
 * _GetArray and _GetFirst, which copy rows out of a DataTable and mark the results as partial when
 * the table carries a "partial" extended property. Save sends changes back: an object with no
 * positive ID is inserted through SaveNew, which draws the ID from the TokenizerUser_ID sequence
 * and, on one primary-key clash, moves the sequence with FindNextIDAvailable and retries;
 * otherwise Save runs the UPDATE built by Update_Query. Every query string is built in a
 * per-instance StringBuilder that is created on first use.
 */
namespace Galterex.Process.Data.Dao
{
    /*!
    * \brief This class is automatically generated
    */
    public abstract class TableTokenizerUser : AppEngine.Data.Dao.dbengine.TableBase
    {
        /// <summary>
        /// The integer values 0 to 6 of this enum serve three purposes. They index FullFieldNames,
        /// they are the numbers stored in EditableFields, and they are the column positions read
        /// from data rows. Reordering members therefore changes all three at once.
        /// </summary>
        public enum Fields { ID, UserName, KeyName, KeyValue, DCreated, IsEnabled, Description }
        private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
        /// <summary>
        /// Indexed by (int)Fields, so FieldName(Fields.KeyName) returns "TokenizerUser.KeyName".
        /// </summary>
        private static readonly string[] FullFieldNames = { 
            "TokenizerUser.ID", 
            "TokenizerUser.UserName", 
            "TokenizerUser.KeyName", 
            "TokenizerUser.KeyValue", 
            "TokenizerUser.DCreated", 
            "TokenizerUser.IsEnabled", 
            "TokenizerUser.Description" };

        public const string TABLE_NAME = "TokenizerUser";

        /// <summary> This method is automatically generated </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static string FieldName(Fields Field)
        {
            // A Fields value cast from an int outside 0 to 6 makes this index throw
            // IndexOutOfRangeException.
            return FullFieldNames[(int)Field];
        }

        /// <summary>
        /// Concrete private subclass, so GetInstance can hand out objects of the abstract type
        /// without exposing a public derived class.
        /// </summary>
        private class iTableTokenizerUser : TableTokenizerUser
        {
            public iTableTokenizerUser()
                : base()
            { }

            public iTableTokenizerUser(int _ID)
                : base(_ID)
            { }
        }

        /*******************************************/
        private int ID;
        private string UserName;
        private string KeyName;
        private string KeyValue;
        private System.DateTime DCreated;
        private bool IsEnabled;
        private string Description;
        /// <summary>
        /// True only for objects filled from a DataTable flagged "partial". In that state, getters
        /// refuse columns that are not in EditableFields, and SaveNew refuses to insert.
        /// </summary>
        private bool PartialContent = false;
        /// <summary>
        /// Has two roles. On a full object it lists the columns changed through setters, SetValue
        /// or ForceUpdateField, and Update_Query uses it to limit the SET clause. On a partial
        /// object it is preloaded with the loaded columns, which the getters check. Setters add
        /// without checking, so an index may appear more than once; Contains still answers
        /// correctly.
        /// </summary>
        private System.Collections.Generic.List<int> EditableFields = new System.Collections.Generic.List<int>(7);
        /// <summary>
        /// Each query builder locks it while building and copies the text out before releasing the
        /// lock.
        /// </summary>
        private System.Text.StringBuilder SQL = null;

        public virtual int _ID
        {
            get
            {
                // ID has no setter. It changes only through GetByID, SaveNew, SetValue, the copy
                // constructor or row loading.
                if (PartialContent && !EditableFields.Contains(0))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ID;
            }
        }

        public virtual string _UserName
        {
            get
            {
                if (PartialContent && !EditableFields.Contains(1))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return UserName;
            }
            set
            {
                UserName = value;
                // Setting the same property twice adds index 1 twice; only membership matters to
                // readers of the list.
                EditableFields.Add(1);
            }
        }

        public virtual string _KeyName
        {
            get
            {
                if (PartialContent && !EditableFields.Contains(2))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return KeyName;
            }
            set
            {
                KeyName = value;
                EditableFields.Add(2);
            }
        }

        public virtual string _KeyValue
        {
            get
            {
                if (PartialContent && !EditableFields.Contains(3))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return KeyValue;
            }
            set
            {
                KeyValue = value;
                EditableFields.Add(3);
            }
        }

        public virtual System.DateTime _DCreated
        {
            get
            {
                if (PartialContent && !EditableFields.Contains(4))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return DCreated;
            }
            set
            {

                DCreated = value;
                EditableFields.Add(4);
            }
        }

        public virtual bool _IsEnabled
        {
            get
            {
                if (PartialContent && !EditableFields.Contains(5))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return IsEnabled;
            }
            set
            {
                IsEnabled = value;
                EditableFields.Add(5);
            }
        }

        public virtual string _Description
        {
            get
            {
                if (PartialContent && !EditableFields.Contains(6))
                    throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return Description;
            }
            set
            {
                Description = value;
                EditableFields.Add(6);
            }
        }


        /*******************************************/
        public TableTokenizerUser()
            : base(TABLE_NAME)
        {
            // An ID of 0 marks an object not yet stored: Save then inserts, and DeleteThis does
            // nothing.
            ID = 0;
        }

        public TableTokenizerUser(int _ID)
            : this()
        {
            // A non-positive ID runs no query. The object keeps that ID, which Save treats as new.
            GetByID(_ID);
        }

        public TableTokenizerUser(TableTokenizerUser e)
            : this()
        {
            // Only the seven column values are copied. PartialContent stays false and
            // EditableFields starts empty, so saving the copy with a positive ID writes every
            // column.
            ID = e.ID;
            UserName = e.UserName;
            KeyName = e.KeyName;
            KeyValue = e.KeyValue;
            DCreated = e.DCreated;
            IsEnabled = e.IsEnabled;
            Description = e.Description;
        }

        /// <summary>
        /// Return information about this table
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static AppEngine.Data.TableInfo TableInformation
        {
            get
            {
                // A new TableInfo is built on every read.
                return new AppEngine.Data.TableInfo(TABLE_NAME);
            }
        }

        /// <summary>
        /// Return an empty object of an inherited instance of this table
        /// </summary>
        public static TableTokenizerUser GetInstance()
        {
            return new iTableTokenizerUser();
        }
        /// <summary>
        /// Return an inherited instance of this table loaded by ID
        /// </summary>
        public static TableTokenizerUser GetInstance(int ID)
        {
            // Runs a query through GetByID, so it throws DBNotFoundException when no row has this
            // ID.
            return new iTableTokenizerUser(ID);
        }

        /// <summary> This method is automatically generated </summary>
        protected static TableInherited[] _GetArray<TableInherited>(AppEngine.Data.QueryBuilder query)
            where TableInherited : TableTokenizerUser
        {
            // The query's resulting table is converted by the DataTable overload below, which also
            // disposes it.
            return _GetArray<TableInherited>(query.GetDataTable());
        }

        /// <summary> This method is automatically generated </summary>
        protected static TableInherited[] _GetArray<TableInherited>(System.Data.DataTable T)
            where TableInherited : TableTokenizerUser
        {
            int tcount = T.Rows.Count;
            if (!(tcount > 0)) return new TableInherited[0];
            TableTokenizerUser temp;
            int i = 0;

            TableInherited[] ret = new TableInherited[tcount];
            // One prototype is created through the parameterless constructor, and each row gets a
            // MemberwiseClone of it. The clone is shallow, so reference fields stay shared with
            // the prototype unless reassigned. That is why partial rows receive their own
            // EditableFields list below.
            TableTokenizerUser ByClone = (TableTokenizerUser)System.Activator.CreateInstance(typeof(TableInherited));
            bool isPartialTable = T.ExtendedProperties.Contains("partial");
            int[] fields;
            if (!isPartialTable)
                fields = new int[0];
            else
            {
                // When "partial" is present, "fields" must hold a System.Enum[] or this cast
                // throws. GetHashCode on an int-based enum yields its numeric value, so
                // Fields.KeyValue becomes 3.
                System.Enum[] partialFields = (System.Enum[])T.ExtendedProperties["fields"];
                int t = partialFields.Length;
                fields = new int[t];
                for (i = 0; i < t; i++)
                    fields[i] = partialFields[i].GetHashCode();
                // The variable i is reset because it is reused as the output position in the row
                // loop.
                i = 0;
            }
            foreach (System.Data.DataRow dr in T.Rows)
            {
                temp = (TableTokenizerUser)(ByClone.MemberwiseClone());
                // All seven columns are read by position even for partial tables. The DataTable
                // must therefore have them in Fields order, and a DBNull in any of them throws
                // InvalidCastException at its cast.
                temp.ID = (int)dr[0];
                temp.UserName = (string)dr[1];
                temp.KeyName = (string)dr[2];
                temp.KeyValue = (string)dr[3];
                temp.DCreated = (System.DateTime)dr[4];
                temp.IsEnabled = (bool)dr[5];
                temp.Description = (string)dr[6];
                temp.PartialContent = isPartialTable;
                if (isPartialTable)
                {
                    temp.EditableFields = new System.Collections.Generic.List<int>();
                    temp.EditableFields.AddRange(fields);
                }
                ret[i++] = (TableInherited)(object)temp;
            }
            // The table is disposed after copying, so the caller must not use it afterwards.
            T.Dispose();
            return ret;
        }

        /// <summary> This method is automatically generated </summary>
        protected static TableInherited _GetFirst<TableInherited>(System.Data.DataTable T)
            where TableInherited : TableTokenizerUser
        {
            // An empty table gives a new object with ID 0, not null. Callers can detect "no row"
            // by _ID being 0.
            TableTokenizerUser result = (TableTokenizerUser)System.Activator.CreateInstance(typeof(TableInherited));
            if (T.Rows.Count <= 0) return (TableInherited)(object)result;

            System.Data.DataRow dr = T.Rows[0];
            result.ID = (int)dr[0];
            result.UserName = (string)dr[1];
            result.KeyName = (string)dr[2];
            result.KeyValue = (string)dr[3];
            result.DCreated = (System.DateTime)dr[4];
            result.IsEnabled = (bool)dr[5];
            result.Description = (string)dr[6];
            // Partial handling here mirrors _GetArray, but on a freshly created object rather than
            // a clone.
            result.PartialContent = T.ExtendedProperties.Contains("partial");
            if (result.PartialContent)
            {
                System.Enum[] partialFields = (System.Enum[])T.ExtendedProperties["fields"];
                result.EditableFields = new System.Collections.Generic.List<int>();
                foreach (System.Enum e in partialFields)
                    result.EditableFields.Add(e.GetHashCode());
            }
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
            // Only the string columns have limits. For example, KeyName gives 64, while ID,
            // DCreated and IsEnabled fall to the default and give -1.
            switch (Field)
            {
                case Fields.UserName:
                    return 128;
                case Fields.KeyName:
                    return 64;
                case Fields.KeyValue:
                    return 64;
                case Fields.Description:
                    return 512;
                default:
                    return -1;
            }
        }


        /// <summary>
        /// Creates a new select query by ID 
        /// This method is automatically generated
        /// </summary>
        public override void GetByID(int _ID)
        {
            // ID is assigned before the check, so a non-positive argument is kept as the object's
            // ID and no query runs.
            ID = _ID;
            if (!(ID > 0)) return;
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string __query__;

            lock (SQL)
            {
                SQL.Clear().Append("SELECT * FROM TokenizerUser WHERE ID = ")
                    .Append(_ID);
                __query__ = SQL.ToString();
            }
            using (System.Data.DataTable T =
                AppEngine.Data.Dao.dbengine.SQLOperations.GetData(__query__))
            {
                // Columns 1 to 6 are read by position from SELECT *, which relies on the table's
                // column order matching Fields. ID is not reread because it already matches the
                // WHERE clause.
                if (T.Rows.Count > 0)
                {
                    System.Data.DataRow DR = T.Rows[0];
                    UserName = (string)DR[1];
                    KeyName = (string)DR[2];
                    KeyValue = (string)DR[3];
                    DCreated = (System.DateTime)DR[4];
                    IsEnabled = (bool)DR[5];
                    Description = (string)DR[6];
                }
                else
                {
                    // When the row is missing, only ID is reset to 0; the other fields keep their
                    // earlier values before the exception is thrown.
                    ID = 0;
                    throw new AppEngine.AppException.DBNotFoundException("No existe un elemento TableTokenizerUser con ID: " + _ID, TABLE_NAME);
                }
            }
        }


        /// <summary>
        /// Update this instance to the database
        /// This method is automatically generated
        /// </summary>
        protected override string Update_Query()
        {
            if (SQL == null) SQL = new System.Text.StringBuilder();

            string __query__;
            lock (SQL)
            {
                SQL.Clear();
                SQL.Append("UPDATE ").Append(TABLE_NAME).Append(" SET ");
                // A partial object, or one with tracked changes, writes only the listed columns.
                // The expression count++ > 0 puts a comma before every term but the first. For
                // example, after setting _KeyName and _IsEnabled on a loaded object with ID 7,
                // EditableFields is {2, 5} and the text is "UPDATE TokenizerUser SET
                // TokenizerUser.KeyName = '...', TokenizerUser.IsEnabled = 1 WHERE ID = 7;". Index
                // 0 (ID) never adds a term.
                if (PartialContent || EditableFields.Count > 0)
                {
                    int count = 0;
                    if (EditableFields.Contains(1))
                        SQL.Append(count++ > 0 ? ", " : "").Append("TokenizerUser.UserName = '").Append(UserName.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(2))
                        SQL.Append(count++ > 0 ? ", " : "").Append("TokenizerUser.KeyName = '").Append(KeyName.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(3))
                        SQL.Append(count++ > 0 ? ", " : "").Append("TokenizerUser.KeyValue = '").Append(KeyValue.Replace("'", "''")).Append("'");
                    // Dates are written as text using the base class's setDateTimeFormat.
                    if (EditableFields.Contains(4))
                        SQL.Append(count++ > 0 ? ", " : "").Append("TokenizerUser.DCreated = '").Append((DCreated).ToString(setDateTimeFormat)).Append("'");
                    if (EditableFields.Contains(5))
                        SQL.Append(count++ > 0 ? ", " : "").Append("TokenizerUser.IsEnabled = ").Append((IsEnabled) ? 1 : 0);
                    if (EditableFields.Contains(6))
                        SQL.Append(count++ > 0 ? ", " : "").Append("TokenizerUser.Description = '").Append(Description.Replace("'", "''")).Append("'");
                }
                else
                {
                    // With nothing tracked, all six non-ID columns are written. The last term ends
                    // with a space instead of a comma.
                    SQL.Append("TokenizerUser.UserName = '").Append(UserName.Replace("'", "''")).Append("',");
                    SQL.Append("TokenizerUser.KeyName = '").Append(KeyName.Replace("'", "''")).Append("',");
                    SQL.Append("TokenizerUser.KeyValue = '").Append(KeyValue.Replace("'", "''")).Append("',");
                    SQL.Append("TokenizerUser.DCreated = '").Append((DCreated).ToString(setDateTimeFormat)).Append("',");
                    SQL.Append("TokenizerUser.IsEnabled = ").Append((IsEnabled) ? 1 : 0).Append(",");
                    SQL.Append("TokenizerUser.Description = '").Append(Description.Replace("'", "''")).Append("' ");
                }
                // ID is used only in the WHERE clause and is never updated.
                SQL.Append(" WHERE ID = ").Append(ID).Append(";");
                __query__ = SQL.ToString();
            }
            return __query__;
        }



        /// <summary>
        /// Save this changes to the database
        /// This method is automatically generated
        /// </summary>
        public override void Save()
        {
            // Zero or negative IDs go to SaveNew. An insert replaces the ID, and the method
            // returns without running an UPDATE.
            if (!(ID > 0))
            {
                SaveNew();
                return;
            }
            string __query__ = Update_Query();
            try
            {
                AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand(__query__);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // Both catch blocks wrap the failure in DBSQLException together with the query
                // text. SqlException is caught first but handled the same way.
                throw new AppEngine.AppException.DBSQLException(TABLE_NAME, __query__, e);
            }
            catch (System.Exception n)
            {
                throw new AppEngine.AppException.DBSQLException(TABLE_NAME, __query__, n);
            }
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
                // The new ID comes from the TokenizerUser_ID sequence into @ID. Passing true
                // leaves out the DECLARE, so the text can follow a statement that has already
                // declared @ID. Value() leaves null unchanged, and StringBuilder appends nothing
                // for null, so a null string column is inserted as ''.
                SQL.Append(((OmitDeclareStatements) ? "" : "DECLARE @ID INT;")).Append("SELECT @ID = NEXT VALUE FOR TokenizerUser_ID; ")
                    .Append("INSERT INTO TokenizerUser ")
                    .Append("(")
                    .Append("TokenizerUser.ID,")
                    .Append("TokenizerUser.UserName,")
                    .Append("TokenizerUser.KeyName,")
                    .Append("TokenizerUser.KeyValue,")
                    .Append("TokenizerUser.DCreated,")
                    .Append("TokenizerUser.IsEnabled,")
                    .Append("TokenizerUser.Description")
                    .Append(") VALUES(")
                    .Append("@ID")
                    .Append(",")
                    .Append("'").Append(Value(UserName)).Append("'")
                    .Append(",")
                    .Append("'").Append(Value(KeyName)).Append("'")
                    .Append(",")
                    .Append("'").Append(Value(KeyValue)).Append("'")
                    .Append(",")
                    .Append("'").Append(DCreated.ToString(setDateTimeFormat)).Append("'")
                    .Append(",")
                    .Append((IsEnabled) ? 1 : 0)
                    .Append(",")
                    .Append("'").Append(Value(Description)).Append("'")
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
            // A partial object lacks some column values, so it cannot produce a complete INSERT.
            if (PartialContent) throw new AppEngine.AppException.QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");
            string __query__ = SaveNew_Query(false);
            // The trailing SELECT makes GetUniqueValue return the ID that was just drawn from the
            // sequence.
            __query__ += "SELECT @ID;";
            // This flag allows only one retry. A second failure, or any failure without a
            // primary-key message, is rethrown.
            bool sequenceRestarted = false;
        L_sequence_restarted:
            try
            {
                // On success the object takes the new ID, so a later Save issues an UPDATE.
                ID = (int)AppEngine.Data.Dao.dbengine.SQLOperations.GetUniqueValue(__query__);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                if (!sequenceRestarted)
                {
                    sequenceRestarted = true;
                    for (System.Exception exc = e;
                        exc != null;
                        exc = exc.InnerException)
                    { // Find on tree if this field is the dupplicated
                        // The exception and its InnerException chain are searched for "PRIMARY
                        // KEY". A match means the sequence produced an ID that already exists, so
                        // the sequence is moved past used IDs and the same query text is run
                        // again.
                        if (exc.Message.Contains("PRIMARY KEY"))
                        { // if it exists, then try again with another sequence
                            FindNextIDAvailable();
                            goto L_sequence_restarted;
                        }//end_id_index_found
                    }//end_for
                }//end_if attemp retry
                throw new AppEngine.AppException.DBSQLException(TABLE_NAME, __query__, e);
            }
            catch (System.Exception n)
            {
                // Non-SQL exceptions go through the same one-time retry check as SqlException.
                if (!sequenceRestarted)
                {
                    sequenceRestarted = true;
                    for (System.Exception exc = n;
                        exc != null;
                        exc = exc.InnerException)
                    { // Find on tree if this field is the dupplicated
                        if (exc.Message.Contains("PRIMARY KEY"))
                        { // if it exists, then try again with another sequence
                            FindNextIDAvailable();
                            goto L_sequence_restarted;
                        }//end_id_index_found
                    }//end_for
                }//end_if attemp retry
                throw new AppEngine.AppException.DBSQLException(TABLE_NAME, __query__, n);
            }
        }

        /// <summary>
        /// Delete of database this object
        /// This method is automatically generated
        /// </summary>
        public override void DeleteThis()
        {
            // Objects never stored, or with non-positive IDs, are skipped. After a delete the ID
            // is left unchanged.
            if (!(ID > 0)) return;
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string __query__;
            lock (SQL)
            {
                SQL.Clear().Append("DELETE FROM TokenizerUser WHERE ID = ")
                    .Append(ID);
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
        }

        /// <summary> This method is automatically generated </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override object[] GetThisAsArray()
        {
            // Values are in Fields order, so element 3 is KeyValue.
            return new object[] { ID, UserName, KeyName, KeyValue, DCreated, IsEnabled, Description };
        }

        /// <summary> This method is automatically generated </summary>
        public override void SetValue(int Field, object Value)
        {
            // An int outside the Fields values matches no case in the overload below, so nothing
            // is set.
            SetValue((Fields)Field, Value);
        }

        /// <summary> This method is automatically generated </summary>
        public void SetValue(Fields Field, object Value)
        {
            // Each case first tries a direct cast, then falls back. Example: SetValue(Fields.ID,
            // "42") fails the int cast and parses 42. String columns fall back to ToString, so 5
            // becomes "5". A null passes the string cast unchanged, but for ID it fails both paths
            // and int.Parse(null) throws ArgumentNullException. Exceptions from the fallback
            // propagate to the caller.
            switch (Field)
            {
                case Fields.ID:
                    try
                    {
                        ID = (int)Value;
                        // Marking index 0 affects only the partial-content getter check, because
                        // Update_Query never writes ID.
                        EditableFields.Add(0);
                    }
                    catch
                    {
                        ID = int.Parse((string)Value);
                        EditableFields.Add(0);
                    }
                    break;
                case Fields.UserName:
                    try
                    {
                        UserName = (string)Value;
                        EditableFields.Add(1);
                    }
                    catch
                    {
                        UserName = Value.ToString();
                        EditableFields.Add(1);
                    }
                    break;
                case Fields.KeyName:
                    try
                    {
                        KeyName = (string)Value;
                        EditableFields.Add(2);
                    }
                    catch
                    {
                        KeyName = Value.ToString();
                        EditableFields.Add(2);
                    }
                    break;
                case Fields.KeyValue:
                    try
                    {
                        KeyValue = (string)Value;
                        EditableFields.Add(3);
                    }
                    catch
                    {
                        KeyValue = Value.ToString();
                        EditableFields.Add(3);
                    }
                    break;
                case Fields.DCreated:
                    try
                    {
                        DCreated = (System.DateTime)Value;
                        EditableFields.Add(4);
                    }
                    catch
                    {
                        DCreated = System.DateTime.Parse((string)Value);
                        EditableFields.Add(4);
                    }
                    break;
                case Fields.IsEnabled:
                    try
                    {
                        IsEnabled = (bool)Value;
                        EditableFields.Add(5);
                    }
                    catch
                    {
                        IsEnabled = bool.Parse((string)Value);
                        EditableFields.Add(5);
                    }
                    break;
                case Fields.Description:
                    try
                    {
                        Description = (string)Value;
                        EditableFields.Add(6);
                    }
                    catch
                    {
                        Description = Value.ToString();
                        EditableFields.Add(6);
                    }
                    break;
            }
        }


        /// <summary>
        /// This method is automatically generated
        /// </summary>
        protected void ForceUpdateField(Fields field)
        {
            // Marks a column as changed without assigning it, so Update_Query includes its current
            // value. An index already present returns early, even on a partial object. Otherwise
            // partial objects are refused, since adding an index would also let the getter read a
            // column that was not loaded.
            int idx = (int)field;
            if (EditableFields.Contains(idx)) return;
            if(PartialContent) throw new AppEngine.AppException.QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
            EditableFields.Add(idx);
        }


        /// <summary>
        /// Starts at the sequence's current value and scans existing IDs upward in pages of 1000.
        /// It then restarts the sequence at the first unused value.
        /// </summary>
        private static void FindNextIDAvailable()
        {
            int id = (int)AppEngine.Data.Dao.dbengine.SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'TokenizerUser_ID'");
            int[] ids;
            int attempts = 0;
            while (true)
            {
                ids = AppEngine.Data.Dao.dbengine.SQLOperations.GetIntArray(string.Format("SELECT TOP 1000 TokenizerUser.ID FROM TokenizerUser WHERE TokenizerUser.ID >= {0} ORDER BY TokenizerUser.ID", id));
                // When a page has fewer than 1000 rows, the condition t < 1000 keeps the loop
                // running past the end so that i == t is reached. Example: current value 10 and
                // rows 10, 11, 13 stop at id 12; rows 10, 11, 12 stop at i == 3 with id 13. A full
                // page of 1000 consecutive IDs ends the loop with id advanced by 1000, and the
                // next page starts from there.
                for (int i = 0, t = ids.Length; i < t || t < 1000; i++, id++)
                {
                    if (i == t || ids[i] != id) // push sequence: a gap, or the end of the last rows
                    {
                        AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand(string.Format("ALTER SEQUENCE TokenizerUser_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", id, int.MaxValue));
                        return;
                    }//end_if
                }//end for
                // The counter reaches 11 after the twelfth full page, which makes the test true.
                // At most 12 pages are scanned before returning without altering the sequence.
                if (attempts++ > 10) return;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private string Value(string val)
        {
            // Null or empty input is returned as is; otherwise single quotes are doubled for use
            // inside a SQL literal.
            return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''");
        }
    }
}
