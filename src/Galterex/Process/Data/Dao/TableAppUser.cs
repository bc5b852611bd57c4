/*
 * Maps one AppUser table row to an object and builds the SQL text that reads, updates, inserts and
 * deletes that row through SQLOperations. Rows arrive either through GetByID, which queries by
 * primary key, or through _GetArray and _GetFirst, which copy columns 0 to 8 of a DataTable by
 * position into instances of a concrete subclass. The PartialContent flag and the EditableFields
 * list are shared by every accessor and query builder. On a partial object only listed fields may
 * be read, and setters record each touched field so Update_Query writes just those columns. Save
 * sends objects with a non-positive ID to SaveNew, which retries once after moving the ID sequence
 * past a primary key conflict.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data;
using System.Runtime.ExceptionServices;
using System.Diagnostics;
using AppEngine.AppException;
using System.ComponentModel;

namespace Galterex.Process.Data.Dao
{
    /// <summary>
    /// Abstract, so instances come from GetInstance through the nested iTableAppUser or from the
    /// subclass type given to _GetArray and _GetFirst; every constructor chain passes TABLE_NAME to
    /// the base.
    /// </summary>
    public abstract class TableAppUser : TableBase
    {
        #region Constants
        /// <summary>
        /// Message thrown by every property getter when a partial object is asked for a field it
        /// was not loaded with.
        /// </summary>
        private const String FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
        #endregion

        #region Fields
        /// <summary>
        /// Backing fields hold the raw row values; the methods in this class read and write them
        /// directly, which skips both the partial-content check and EditableFields tracking done by
        /// the underscore properties. An ID of zero or less means the row is not stored yet, for
        /// Save, GetByID and DeleteThis.
        /// </summary>
        private int ID;
        private DateTime DCreated;
        private String UserName;
        private String Mail;
        private String Pwd;
        private String Tip;
        private bool IsEnabled;
        private DateTime LastLogin;
        private String Description;
        #endregion

        #region TableName
        public const string TABLE_NAME = "AppUser";
        #endregion

        #region Properties
        /// <summary>
        /// Read-only: ID changes only through constructors, GetByID, SetValue, the row loaders or
        /// SaveNew taking the sequence value.
        /// </summary>
        public virtual int _ID
        {
            get
            {
                // A non-partial object always returns the value; a partial one needs the field in
                // EditableFields, which the loaders fill with the queried column list and setters
                // extend.
                if (PartialContent && !EditableFields.Contains((int)Fields.ID))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.ID;
            }
        }
        public virtual DateTime _DCreated
        {
            get
            {
                if (PartialContent && !EditableFields.Contains((int)Fields.DCreated))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.DCreated;
            }
            set
            {
                // Each setter stores the value and records its field index. The list may then hold
                // an index twice, which is harmless because only Contains is ever asked. On a full
                // object the first set also moves Update_Query from writing every column to
                // writing only the edited ones.
                this.DCreated = value;
                this.EditableFields.Add((int)Fields.DCreated);
            }
        }
        public virtual String _UserName
        {
            get
            {
                if (PartialContent && !EditableFields.Contains((int)Fields.UserName))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.UserName;
            }
            set
            {
                UserName = value;
                this.EditableFields.Add((int)Fields.UserName);
            }
        }
        public virtual String _Mail
        {
            get
            {
                if (PartialContent && !EditableFields.Contains((int)Fields.Mail))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.Mail;
            }
            set
            {
                Mail = value;
                this.EditableFields.Add((int)Fields.Mail);
            }
        }
        public virtual String _Pwd
        {
            get
            {
                if (PartialContent && !EditableFields.Contains((int)Fields.Pwd))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.Pwd;
            }
            set
            {
                Pwd = value;
                this.EditableFields.Add((int)Fields.Pwd);
            }
        }
        public virtual String _Tip
        {
            get
            {
                if (PartialContent && !EditableFields.Contains((int)Fields.Tip))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.Tip;
            }
            set
            {
                Tip = value;
                this.EditableFields.Add((int)Fields.Tip);
            }
        }
        public virtual Boolean _IsEnabled
        {
            get
            {
                if (PartialContent && !EditableFields.Contains((int)Fields.IsEnabled))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.IsEnabled;
            }
            set
            {
                // Kept as a bool here; the update and insert queries write it as 1 or 0.
                this.IsEnabled = value;
                this.EditableFields.Add((int)Fields.IsEnabled);
            }
        }
        public virtual DateTime _LastLogin
        {
            get
            {
                if (PartialContent && !EditableFields.Contains((int)Fields.LastLogin))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.LastLogin;
            }
            set
            {
                this.LastLogin = value;
                this.EditableFields.Add((int)Fields.LastLogin);
            }
        }
        public virtual String _Description
        {
            get
            {
                if (PartialContent && !EditableFields.Contains((int)Fields.Description))
                    throw new global::AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return this.Description;
            }
            set
            {
                Description = value;
                this.EditableFields.Add((int)Fields.Description);
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// Each value equals the column's position in a SELECT * row and its index in
        /// FullFieldNames. The loaders read dr[0] to dr[8] in this order, so reordering these
        /// values or the table's columns breaks loading, FieldName and SetValue(int).
        /// </summary>
        public enum Fields
        {
ID = 0,
DCreated = 1,
UserName = 2,
Mail = 3,
Pwd = 4,
Tip = 5,
IsEnabled = 6,
LastLogin = 7,
Description = 8,
        }
        #endregion

        #region PartialContent
        /// <summary>
        /// PartialContent is set only by the loaders, from the DataTable's "partial" extended
        /// property. EditableFields starts with capacity for the nine fields.
        /// </summary>
        private Boolean PartialContent = false;
        private List<int> EditableFields = new List<int>(9);
        #endregion

        #region NOT_CONSTRUCTORS

        /// <summary>
        /// Created on first use and reused by every query builder under lock, so concurrent calls
        /// on one object do not mix their text; each builder copies the finished string out before
        /// releasing the lock.
        /// </summary>
        private StringBuilder SQL = null;
        #endregion

        #region Constructors
        public TableAppUser()
            : base (TableAppUser.TABLE_NAME)
        {
            // ID 0 makes a new object count as unsaved, so Save inserts it.
            ID = 0;
        }

        public TableAppUser(int _ID)
            : this ()
        {
            // Loads the row straight away: DBNotFoundException when no row matches, and no query
            // at all when _ID is zero or less.
            GetByID(_ID);
        }

        public TableAppUser(TableAppUser e)
            : this ()
        {
            // Copies only the values, not PartialContent or EditableFields, so the copy starts as
            // a full object with no edits and its update writes every column.
            ID = e.ID;
            DCreated = e.DCreated;
            UserName = e.UserName;
            Mail = e.Mail;
            Pwd = e.Pwd;
            Tip = e.Tip;
            IsEnabled = e.IsEnabled;
            LastLogin = e.LastLogin;
            Description = e.Description;
        }
        #endregion

        #region Static
        /// <summary>
        /// Qualified column names, indexed by the Fields value.
        /// </summary>
        static readonly string[] FullFieldNames = { "AppUser.ID", "AppUser.DCreated", "AppUser.UserName", "AppUser.Mail", "AppUser.Pwd", "AppUser.Tip", "AppUser.IsEnabled", "AppUser.LastLogin", "AppUser.Description" };

        [DebuggerNonUserCode()]
        public static String FieldName(TableAppUser.Fields Field)
        {
            // The enum is used as an array index, so a value outside 0 to 8 throws
            // IndexOutOfRangeException.
            return FullFieldNames[(Int32)Field];
        }

        [DebuggerNonUserCode()]
        public static TableInfo TableInformation
        {
            get
            {
                return new TableInfo(TABLE_NAME);
            }
        }

        public static TableAppUser GetInstance()
        {
            // TableAppUser is abstract, so the nested private subclass supplies the concrete type.
            return new iTableAppUser();
        }

        public static TableAppUser GetInstance(int ID)
        {
            // Goes through the constructor chain into GetByID, so it throws for an ID with no row.
            return new iTableAppUser(ID);
        }
        #endregion

        #region SetArray
        protected static TableInherited[] _GetArray<TableInherited>(QueryBuilder query) where TableInherited : TableAppUser
        {
            // Runs the query and hands the resulting DataTable to the overload below, which
            // disposes it.
            return TableAppUser._GetArray<TableInherited>(query.GetDataTable());
        }

        protected static TableInherited[] _GetArray<TableInherited>(DataTable T) where TableInherited : TableAppUser
        {
            int TCount = T.Rows.Count;
            if (TCount <= 0)
            {
                return new TableInherited[0];
            }

            TableAppUser _iTable;

            int i = 0;
            TableInherited[] TArray = new TableInherited[TCount];
            // A single prototype is built by reflection, which needs a parameterless constructor,
            // and each row gets a MemberwiseClone of it instead of a constructor call. The clone
            // is shallow, which is why partial rows get their own EditableFields list further
            // down.
            TableAppUser iTableInstance = (TableAppUser)Activator.CreateInstance(typeof(TableInherited));

            // Only the presence of the "partial" key matters; its value is never read.
            bool _partial = T.ExtendedProperties.Contains ("partial");

            int[] fieldsArray;

            if (!_partial)
            {
                fieldsArray = new int[0];
            }
            else
            {
                // "fields" must hold an array of Fields values. GetHashCode on an int-based enum
                // returns its underlying value, so Fields.Mail becomes 3.
                Enum[] keys = (Enum[]) T.ExtendedProperties["fields"];
                int keys_length = keys.Length;
                fieldsArray = new int[keys_length];
                for (i = 0; i < keys_length; i++)
                    fieldsArray[i] = keys[i].GetHashCode();
                // i is reused below as the row index, so it must start again at 0.
                i = 0;
            }

            foreach (DataRow dr in T.Rows)
            {
                _iTable = (TableAppUser)iTableInstance.MemberwiseClone();
                // Casts by column position. A DBNull in any column throws InvalidCastException,
                // and even a partial query must return all nine columns in this order.
                _iTable.ID = (int)dr[0];
                _iTable.DCreated = (DateTime)dr[1];
                _iTable.UserName = (String)dr[2];
                _iTable.Mail = (String)dr[3];
                _iTable.Pwd = (String)dr[4];
                _iTable.Tip = (String)dr[5];
                _iTable.IsEnabled = (Boolean)dr[6];
                _iTable.LastLogin = (DateTime)dr[7];
                _iTable.Description = (String)dr[8];

         _iTable.PartialContent = _partial;
                if (_partial)
                {
                    // Each partial row gets its own list, so a setter on one row does not widen
                    // what another row may read.
                    _iTable.EditableFields = new List<int>();
                    _iTable.EditableFields.AddRange(fieldsArray);
                }

                TArray[i++] = (TableInherited)_iTable;
            }

            // The caller's DataTable is disposed here and must not be used afterwards.
            T.Dispose();
            return TArray;
        }

        protected static TableInherited _GetFirst<TableInherited>(DataTable T) where TableInherited : TableAppUser
        {
            // Built before the row check so an empty table yields a blank object with ID 0 rather
            // than null; callers test _ID to tell the cases apart.
            TableAppUser iTableInstance = (TableAppUser)Activator.CreateInstance(typeof(TableInherited));

            if (T.Rows.Count <= 0)
            {
                return (TableInherited)iTableInstance;
            }

            DataRow dr = T.Rows[0];
            iTableInstance.ID = (int)dr[0];
            iTableInstance.DCreated = (DateTime)dr[1];
            iTableInstance.UserName = (String)dr[2];
            iTableInstance.Mail = (String)dr[3];
            iTableInstance.Pwd = (String)dr[4];
            iTableInstance.Tip = (String)dr[5];
            iTableInstance.IsEnabled = (Boolean)dr[6];
            iTableInstance.LastLogin = (DateTime)dr[7];
            iTableInstance.Description = (String)dr[8];

            // The same partial handling as _GetArray, with the field list converted to ints the
            // same way.
            iTableInstance.PartialContent = T.ExtendedProperties.Contains ("partial");
            if (iTableInstance.PartialContent)
            {
                Enum[] keys = (Enum[]) T.ExtendedProperties["fields"];
                iTableInstance.EditableFields = new List<int>();

                foreach (Enum pos in keys)
                    iTableInstance.EditableFields.Add(pos.GetHashCode());
            }

            // Disposes the caller's DataTable, as _GetArray does.
            T.Dispose();
            return (TableInherited)iTableInstance;
        }
        #endregion

        #region MaxLength
        /// <summary>
        /// Maximum character length of the string columns, for validating input before saving. For
        /// example, GetMaxLength(Fields.Pwd) returns 96; ID, DCreated, IsEnabled and LastLogin fall
        /// to the default -1.
        /// </summary>
        public static int GetMaxLength(TableAppUser.Fields Field)
        {
            switch (Field)
            {
case Fields.UserName:
                    return 128;
case Fields.Mail:
                    return 256;
case Fields.Pwd:
                    return 96;
case Fields.Tip:
                    return 48;
case Fields.Description:
                    return 512;
                default:
                    return -1;
            }
        }
        #endregion

        #region GetByPK
        public override void GetByID(int _ID)
        {
            // ID is stored before the check, so a non-positive value leaves an unsaved object with
            // no query run, and a later Save inserts it.
            this.ID = _ID;

            if (ID <= 0)
            {
                return;
            }

            if (SQL == null) SQL = new StringBuilder();
            string SQLSTRING = string.Empty;
            lock(SQL)
            {
                SQL.Clear();
// _ID is an int, so only digits enter the statement.
SQL.Append ("SELECT * FROM AppUser WHERE ID = ").Append (_ID);
                SQLSTRING = SQL.ToString();
            }
            using (DataTable T = SQLOperations.GetData(SQLSTRING))
            {
                if (T.Rows.Count > 0)
                {
                    DataRow dr = T.Rows[0];
                    // Column 0 is skipped because ID was already set. PartialContent and
                    // EditableFields are left unchanged.
                    DCreated = (DateTime)dr[1];
                    UserName = (String)dr[2];
                    Mail = (String)dr[3];
                    Pwd = (String)dr[4];
                    Tip = (String)dr[5];
                    IsEnabled = (Boolean)dr[6];
                    LastLogin = (DateTime)dr[7];
                    Description = (String)dr[8];
                }
                else
                {
                    // Reset before throwing so the object reads as unsaved again.
                    ID = 0;
                    throw new DBNotFoundException("No existe un elemento TableAppUser con ID: " + _ID, TABLE_NAME);
                }
            }

        }
        #endregion

        #region Update
        protected override string Update_Query()
        {
            if (SQL == null) SQL = new StringBuilder();
            string SQLSTRING = string.Empty;
            lock (SQL)
            {
                SQL.Clear();
SQL.Append ("UPDATE AppUser SET ");

                // Without partial content or edits, every column is written; otherwise only listed
                // fields are. For example, a fully loaded row with ID 7 whose _Mail and _Tip were
                // set has EditableFields {3, 5} and produces "UPDATE AppUser SET AppUser.Mail =
                // '...', AppUser.Tip = '...' WHERE ID = 7;". Fields.ID has no clause, so the key
                // is never rewritten.
                if (PartialContent || EditableFields.Count > 0)
                {
                    // Counts the assignments already written, so a comma goes before every one
                    // except the first.
                    Int32 acum = 0;
if (EditableFields.Contains((int)Fields.DCreated))
                        SQL.Append (acum++ > 0 ? ", " : string.Empty).Append ("AppUser.DCreated = '").Append (DCreated.ToString (setDateTimeFormat)).Append ("'");
 if (EditableFields.Contains((int)Fields.UserName))
                        SQL.Append (acum++ > 0 ? ", " : string.Empty).Append ("AppUser.UserName = '").Append (UserName.Replace ("'", "''")).Append ("'");
 if (EditableFields.Contains((int)Fields.Mail))
                        SQL.Append (acum++ > 0 ? ", " : string.Empty).Append ("AppUser.Mail = '").Append (Mail.Replace ("'", "''")).Append ("'");
 if (EditableFields.Contains((int)Fields.Pwd))
                        SQL.Append (acum++ > 0 ? ", " : string.Empty).Append ("AppUser.Pwd = '").Append (Pwd.Replace ("'", "''")).Append ("'");
 if (EditableFields.Contains((int)Fields.Tip))
                        SQL.Append (acum++ > 0 ? ", " : string.Empty).Append ("AppUser.Tip = '").Append (Tip.Replace ("'", "''")).Append ("'");
 if (EditableFields.Contains((int)Fields.IsEnabled))
                        SQL.Append (acum++ > 0 ? ", " : string.Empty).Append ("AppUser.IsEnabled = ").Append (IsEnabled ? 1 : 0); /* bit*/
 if (EditableFields.Contains((int)Fields.LastLogin))
                        SQL.Append (acum++ > 0 ? ", " : string.Empty).Append ("AppUser.LastLogin = '").Append (LastLogin.ToString (setDateTimeFormat)).Append ("'");
 if (EditableFields.Contains((int)Fields.Description))
                        SQL.Append (acum++ > 0 ? ", " : string.Empty).Append ("AppUser.Description = '").Append (Description.Replace ("'", "''")).Append ("'");
                }
                else
                {
// Every string field must be non-null here, because Replace is called on each one; the dates use
// the base class's setDateTimeFormat.
SQL.Append ("AppUser.DCreated = '").Append (DCreated.ToString (setDateTimeFormat)).Append ("',");
SQL.Append ("AppUser.UserName = '").Append (UserName.Replace ("'", "''")).Append ("',");
SQL.Append ("AppUser.Mail = '").Append (Mail.Replace ("'", "''")).Append ("',");
SQL.Append ("AppUser.Pwd = '").Append (Pwd.Replace ("'", "''")).Append ("',");
SQL.Append ("AppUser.Tip = '").Append (Tip.Replace ("'", "''")).Append ("',");
SQL.Append ("AppUser.IsEnabled = ").Append (IsEnabled ? 1 : 0).Append (","); /* bit*/
SQL.Append ("AppUser.LastLogin = '").Append (LastLogin.ToString (setDateTimeFormat)).Append ("',");
SQL.Append ("AppUser.Description = '").Append (Description.Replace ("'", "''")).Append ("'").Append (" ");

                }

                // The row is chosen by the in-memory ID, so a changed ID updates a different row.
                SQL.Append(" WHERE ID = ").Append(ID).Append(";");

                SQLSTRING = SQL.ToString();
            }

            return SQLSTRING;
        }

        public override void Save()
        {
            // A non-positive ID means the row is not stored yet, so Save inserts it instead.
            if (ID <= 0)
            {
                SaveNew();
                return;
            }

            String sql = Update_Query();

            try
            {
                // Both handlers wrap the error in DBSQLException together with the SQL text that
                // failed.
                SQLOperations.ExeCommand(sql);
            }
            catch (System.Data.SqlClient.SqlException error)
            {
                throw new DBSQLException(TABLE_NAME, sql, error);
            }
            catch (Exception error)
            {
                throw new DBSQLException(TABLE_NAME, sql, error);
            }
        }
        #endregion

        #region InsertNew
        protected override string SaveNew_Query(bool OmitDeclareStatements)
        {
            if (SQL == null) SQL = new StringBuilder();
            string SQLSTRING = string.Empty;
            lock (SQL)
            {
                SQL.Clear();
// The key comes from the AppUser_ID sequence into @ID within the same batch. OmitDeclareStatements
// drops the DECLARE when the surrounding batch already declares @ID. Value passes null through,
// and appending a null string adds nothing, so a null field is stored as ''.
SQL.Append (OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;").Append ("SELECT @ID = NEXT VALUE FOR AppUser_ID; INSERT INTO AppUser ").Append ("(AppUser.ID, AppUser.DCreated, AppUser.UserName, AppUser.Mail, AppUser.Pwd, AppUser.Tip, AppUser.IsEnabled, AppUser.LastLogin, AppUser.Description) VALUES(").Append ("@ID").Append (",").Append ("'").Append (DCreated.ToString (setDateTimeFormat)).Append ("'").Append (",").Append ("'").Append (Value(UserName)).Append ("'").Append (",").Append ("'").Append (Value(Mail)).Append ("'").Append (",").Append ("'").Append (Value(Pwd)).Append ("'").Append (",").Append ("'").Append (Value(Tip)).Append ("'").Append (",").Append (IsEnabled ? 1 : 0).Append (",").Append ("'").Append (LastLogin.ToString (setDateTimeFormat)).Append ("'").Append (",").Append ("'").Append (Value(Description)).Append ("'").Append (");");
                SQLSTRING = SQL.ToString();
            }
            return SQLSTRING;
        }

        public override void SaveNew()
        {
            // Refused because the insert writes every column, and a partial object may hold
            // unloaded values for some of them.
            if (PartialContent)
                throw new QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");

            String sql = SaveNew_Query(false);
            // The trailing SELECT returns the new key, which GetUniqueValue reads and the next
            // line stores into ID.
            sql += "SELECT @ID;";

            // Allows one recovery. A first failure caused by a primary key conflict moves the
            // sequence and runs the batch again; any other first failure, or any second failure,
            // is wrapped and thrown.
            bool retry = false;
            do
            {
                try
                {
                    ID = (int)SQLOperations.GetUniqueValue(sql);
                    break;
                }
                catch (System.Data.SqlClient.SqlException error)
                {
                    if (! retry)
                    {
                        retry = true;
                        bool keyConflict = false;
                        // Walks the InnerException chain, matching the message text "PRIMARY KEY".
                        for (Exception lError = error; lError != null; lError = lError.InnerException)
                        {
                            if (lError.Message.Contains("PRIMARY KEY"))
                            {
                                keyConflict = true;
                                break;
                            }
                        }
                        if (keyConflict)
                        {
                            FindNextIDAvailable();
                            // Runs the same SQL again; NEXT VALUE FOR is evaluated when the batch
                            // executes, so the restarted sequence hands out the free ID.
                            continue;
                        }
                    }
                    throw new DBSQLException(TABLE_NAME, sql, error);
                }
                catch (Exception error)
                {
                    // Same recovery as above, for failures that do not surface as SqlException.
                    if (! retry)
                    {
                        retry = true;
                        bool keyConflict = false;
                        for (Exception lError = error; lError != null; lError = lError.InnerException)
                        {
                            if (lError.Message.Contains("PRIMARY KEY"))
                            {
                                keyConflict = true;
                                break;
                            }
                        }
                        if (keyConflict)
                        {
                            FindNextIDAvailable();
                            continue;
                        }
                    }
                    throw new DBSQLException(TABLE_NAME, sql, error);
                }
            } while (true);
        }
        #endregion

        #region DeleteThis
        public override void DeleteThis()
        {
            // An unsaved object has no row to delete, so it returns without error.
            if (this.ID <= 0)
            {
                return;
            }

            if (SQL == null) SQL = new StringBuilder();
            string SQLSTRING = string.Empty;
            lock (SQL)
            {
                SQL.Clear();
                // Only the row is removed; the object keeps its ID and values.
                SQL.Append("DELETE FROM AppUser WHERE ID = ").Append(this.ID);
                SQLSTRING = SQL.ToString();
            }
            try
            {
                SQLOperations.ExeCommand(SQLSTRING);
            }
            catch (System.Data.SqlClient.SqlException error)
            {
                throw new DBSQLException(TABLE_NAME, SQLSTRING, error);
            }
            catch (Exception error)
            {
                throw new DBSQLException(TABLE_NAME, SQLSTRING, error);
            }
        }
        #endregion

        #region Others
        [DebuggerNonUserCode()]
        public override object[] GetThisAsArray()
        {
            // Values in Fields order, read directly and so not checked against partial content.
            return new Object[] {ID, DCreated, UserName, Mail, Pwd, Tip, IsEnabled, LastLogin, Description};
        }

        public override void SetValue(int Field, object Value)
        {
            // Values outside 0 to 8 match no case in the switch below, and nothing changes.
            SetValue((Fields) Field, Value);
        }

        public void SetValue(Fields Field, object Value)
        {
			switch (Field)
			{
case Fields.ID:
                try
                {
                    // Each case tries a direct cast first and parses a string on failure; a value
                    // that is neither the target type nor a string makes the fallback cast throw
                    // out of SetValue. For example, SetValue(Fields.ID, "42") fails the cast, and
                    // Int32.Parse gives 42. ID is recorded in EditableFields, but Update_Query has
                    // no clause for it.
                    ID = (System.Int32)Value;
                    EditableFields.Add((int)Fields.ID);
                }
                catch
                {
                    ID = Int32.Parse ((String)Value);
                    EditableFields.Add((int)Fields.ID);
                }
			    break;
case Fields.DCreated:
                try
                {
                    DCreated = (System.DateTime)Value;
                    EditableFields.Add((int)Fields.DCreated);
                }
                catch
                {
                    DCreated = DateTime.Parse ((String)Value);
                    EditableFields.Add((int)Fields.DCreated);
                }
			    break;
case Fields.UserName:
                try
                {
                    // A null casts to String without error and is stored as null; a non-string
                    // falls back to ToString, so SetValue(Fields.Tip, 5) stores "5".
                    UserName = (String)Value;
                    EditableFields.Add((int)Fields.UserName);
                }
                catch
                {
                    UserName = Value.ToString();
                    EditableFields.Add((int)Fields.UserName);
                }
			    break;
case Fields.Mail:
                try
                {
                    Mail = (String)Value;
                    EditableFields.Add((int)Fields.Mail);
                }
                catch
                {
                    Mail = Value.ToString();
                    EditableFields.Add((int)Fields.Mail);
                }
			    break;
case Fields.Pwd:
                try
                {
                    Pwd = (String)Value;
                    EditableFields.Add((int)Fields.Pwd);
                }
                catch
                {
                    Pwd = Value.ToString();
                    EditableFields.Add((int)Fields.Pwd);
                }
			    break;
case Fields.Tip:
                try
                {
                    Tip = (String)Value;
                    EditableFields.Add((int)Fields.Tip);
                }
                catch
                {
                    Tip = Value.ToString();
                    EditableFields.Add((int)Fields.Tip);
                }
			    break;
case Fields.IsEnabled:
                try
                {
                    IsEnabled = (Boolean)Value;
                    EditableFields.Add((int)Fields.IsEnabled);
                }
                catch
                {
                    // Boolean.Parse accepts "true" or "False" in any case but throws
                    // FormatException for text such as "1".
                    IsEnabled = Boolean.Parse ((String)Value);
                    EditableFields.Add((int)Fields.IsEnabled);
                }
			    break;
case Fields.LastLogin:
                try
                {
                    LastLogin = (System.DateTime)Value;
                    EditableFields.Add((int)Fields.LastLogin);
                }
                catch
                {
                    // DateTime.Parse uses the current culture, so the same text can give different
                    // dates on machines with different culture settings.
                    LastLogin = DateTime.Parse ((String)Value);
                    EditableFields.Add((int)Fields.LastLogin);
                }
			    break;
case Fields.Description:
                try
                {
                    Description = (String)Value;
                    EditableFields.Add((int)Fields.Description);
                }
                catch
                {
                    Description = Value.ToString();
                    EditableFields.Add((int)Fields.Description);
                }
			    break;
            }
        }

        /// <summary>
        /// Marks a field for update without changing its value. On a full object with no edits,
        /// this moves Update_Query from writing every column to writing only the forced one. A
        /// field already listed returns at once; partial objects refuse.
        /// </summary>
        protected void ForceUpdateField(TableAppUser.Fields field)
        {
            int posField = (int)field;
            if (EditableFields.Contains(posField)) return;
            if (PartialContent)
                throw new global::AppEngine.AppException.QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
            else
                this.EditableFields.Add(posField);
        }
        #endregion

        #region NOT_INSERTCLASS
        private static void FindNextIDAvailable()
        {
            // The scan starts at the sequence's current value.
            Int32 nextID = (Int32)SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'AppUser_ID'");
            Int32[] IdsOnDB;
            // Looks through at most 12 batches of 1000 IDs. If all 12,000 are taken, it returns
            // without changing the sequence, and the retry in SaveNew then fails and throws.
            for (int cnt = 0; cnt < 12; cnt++)
            {
                IdsOnDB = SQLOperations.GetIntArray(string.Format("SELECT TOP 1000 AppUser.ID FROM AppUser WHERE AppUser.ID >= {0} ORDER BY AppUser.ID", nextID));
                // A batch of fewer than 1000 IDs holds the last rows: past its end nextID is free.
                for (int i = 0, l = IdsOnDB.Length; i < l || l < 1000; i++, nextID++)
                {
                    // The batch is sorted and begins at nextID, so a match means nextID is taken
                    // and both advance together. For example, with current value 10 and rows 10,
                    // 11 and 13: 10 and 11 match, 13 differs from 12, and the sequence restarts at
                    // 12.
                    if (i < l && IdsOnDB[i] == nextID)
                        continue;
                    // RESTART WITH makes the next NEXT VALUE FOR return the free ID; NO CACHE
                    // means values are not reserved in advance.
                    SQLOperations.ExeCommand(string.Format("ALTER SEQUENCE {0}_ID RESTART WITH {1} INCREMENT BY 1 "
                          + "MINVALUE -2147483648 MAXVALUE {2} NO CYCLE NO CACHE", "AppUser", nextID, Int32.MaxValue));
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Minimal concrete subclass so GetInstance can construct the abstract type; it adds no
        /// members.
        /// </summary>
        private class iTableAppUser : TableAppUser
        {
            public iTableAppUser() : base() { }
            public iTableAppUser(int _ID) : base(_ID) { }
        }

        [DebuggerNonUserCode()]
        private String Value(String val)
        {
            // Doubles single quotes for SQL string literals; null and empty strings come back
            // unchanged.
            return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''");
        }
    }
}
