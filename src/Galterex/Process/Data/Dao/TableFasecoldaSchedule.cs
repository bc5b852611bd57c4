/*
 * Maps rows of the FasecoldaSchedule table to objects and writes them back with SQL text that it
 * builds itself. Rows come in through GetByID or the static _GetArray/_GetFirst helpers, which
 * read the columns by position in the order of the Fields enum. Setters and SetValue record each
 * touched field index in EditableFields. Update_Query uses that list to decide which columns to
 * write, and the getters use it to refuse fields that a partial load did not bring. Save runs an
 * UPDATE for a positive ID and otherwise inserts through SaveNew. SaveNew takes its key from a
 * database sequence and retries once after FindNextIDAvailable moves that sequence past IDs that
 * are already taken.
 */
namespace Galterex.Process.Data.Dao
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Data.SqlClient;
    using AppEngine.AppException;
    using AppEngine.Data;
    using AppEngine.Data.Dao.dbengine;

    /// <summary>
    /// Abstract, so callers get instances either through GetInstance, which returns the private
    /// nested subclass, or through their own subclasses passed as TableInherited to the protected
    /// array and first-row helpers.
    /// </summary>
    public abstract class TableFasecoldaSchedule: AppEngine.Data.Dao.dbengine.TableBase
    {
        /// <summary>
        /// Message for the QueryException that any getter throws when it reads a field a partial
        /// load left out.
        /// </summary>
        private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";

        public const string   TABLE_NAME = "FasecoldaSchedule";
        /// <summary>
        /// The integer value of each member is the column position read from a DataRow, the index
        /// into FullFieldNames, and the number stored in EditableFields, so adding or reordering
        /// members shifts all three.
        /// </summary>
        public enum Fields
        {
            ID
            , ScheduleDays
            , StartTime
            , StartDate
            , EndDate
            , Indefinitely
            , ParameterInfo
            , Description
            , DCreated
            , ID_AppUser
            , IsEnabled
            , IsDeleted
            , ClearData
        }
        /// <summary>
        /// Indexes the array with the enum's integer, so Fields.EndDate (4) gives
        /// "FasecoldaSchedule.EndDate"; a value cast from outside 0 to 12 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string FieldName( Fields Field) { return FullFieldNames[(int)Field]; }
        private static readonly string[] FullFieldNames = new string[]{
            "FasecoldaSchedule.ID"
            ,"FasecoldaSchedule.ScheduleDays"
            ,"FasecoldaSchedule.StartTime"
            ,"FasecoldaSchedule.StartDate"
            ,"FasecoldaSchedule.EndDate"
            ,"FasecoldaSchedule.Indefinitely"
            ,"FasecoldaSchedule.ParameterInfo"
            ,"FasecoldaSchedule.Description"
            ,"FasecoldaSchedule.DCreated"
            ,"FasecoldaSchedule.ID_AppUser"
            ,"FasecoldaSchedule.IsEnabled"
            ,"FasecoldaSchedule.IsDeleted"
            ,"FasecoldaSchedule.ClearData"
        };
        /// <summary>
        /// Builds a new TableInfo on each read instead of caching one.
        /// </summary>
        public static TableInfo TableInformation { get { return new TableInfo(TABLE_NAME); } }

        /// <summary>
        /// Has no public setter; it changes only through the constructors, GetByID, SaveNew,
        /// SetValue and the row helpers.
        /// </summary>
        private int ID;
        public virtual int _ID { 
            get 
            {
                // The check fires only for objects loaded with the "partial" marker. On a full
                // load, PartialContent is false and every field can be read, whether or not it was
                // edited.
                if (PartialContent && !(EditableFields.Contains(0))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ID;
            } 
        }
        
        private int ScheduleDays;
        public virtual int _ScheduleDays { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(1))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ScheduleDays;
            } 
            // Recording index 1 has two effects: on a partial object it makes the field readable,
            // and it makes Update_Query include ScheduleDays. Setting the value twice adds 1
            // twice, which does no harm because the list is only queried with Contains.
            set { ScheduleDays = value; EditableFields.Add(1); }
        }
        
        private int StartTime;
        public virtual int _StartTime { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(2))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return StartTime;
            } 
            set { StartTime = value; EditableFields.Add(2); }
        }
        
        /// <summary>
        /// 开启日期
        /// </summary>
        private DateTime StartDate;
        public virtual DateTime _StartDate { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(3))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return StartDate;
            } 
            set { StartDate = value; EditableFields.Add(3); }
        }
        
        /// <summary>
        /// 结束日期
        /// </summary>
        private DateTime EndDate;
        public virtual DateTime _EndDate { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(4))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return EndDate;
            } 
            set { EndDate = value; EditableFields.Add(4); }
        }
        
        /// <summary>
        /// 是否永久查询
        /// </summary>
        private bool Indefinitely;
        public virtual bool _Indefinitely { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(5))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return Indefinitely;
            } 
            set { Indefinitely = value; EditableFields.Add(5); }
        }
        
        private string ParameterInfo;
        public virtual string _ParameterInfo { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(6))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ParameterInfo;
            } 
            set { ParameterInfo = value; EditableFields.Add(6); }
        }
        
        private string Description;
        public virtual string _Description { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(7))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return Description;
            } 
            set { Description = value; EditableFields.Add(7); }
        }
        
        private DateTime DCreated;
        public virtual DateTime _DCreated { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(8))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return DCreated;
            } 
            set { DCreated = value; EditableFields.Add(8); }
        }
        
        private int ID_AppUser;
        public virtual int _ID_AppUser { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(9))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ID_AppUser;
            } 
            set { ID_AppUser = value; EditableFields.Add(9); }
        }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        private bool IsEnabled;
        public virtual bool _IsEnabled { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(10))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return IsEnabled;
            } 
            set { IsEnabled = value; EditableFields.Add(10); }
        }
        
        private bool IsDeleted;
        public virtual bool _IsDeleted { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(11))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return IsDeleted;
            } 
            set { IsDeleted = value; EditableFields.Add(11); }
        }
        
        private bool ClearData;
        public virtual bool _ClearData { 
            get 
            {
                if (PartialContent && !(EditableFields.Contains(12))) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ClearData;
            } 
            set { ClearData = value; EditableFields.Add(12); }
        }

        /// <summary>
        /// Set only by _GetArray and _GetFirst when the DataTable carries the "partial" extended
        /// property. SaveNew and ForceUpdateField refuse to run while it is true.
        /// </summary>
        bool PartialContent = false;
        /// <summary>
        /// Holds Fields indexes, 0 to 12. On a partial load it starts as the list of loaded fields;
        /// otherwise it starts empty and grows as setters and SetValue run.
        /// </summary>
        List<int> EditableFields = new List<int>(13);
        /// <summary>
        /// Created on first use by each query builder and locked while the text is assembled, so
        /// two threads sharing one instance do not interleave Clear and Append.
        /// </summary>
        System.Text.StringBuilder SQL = null; 

        /// <summary>
        /// ID 0 marks the object as not yet stored, so Save will route it to SaveNew.
        /// </summary>
        public TableFasecoldaSchedule() : base(TABLE_NAME)
        {
            ID = 0;
        }

        /// <summary>
        /// Throws DBNotFoundException when no row has that ID. With an ID of zero or below, no
        /// query is run and every other field keeps its default.
        /// </summary>
        public TableFasecoldaSchedule(int _ID) : this() 
        {
            this.GetByID(_ID);
        }

        /// <summary>
        /// Copies only the backing values. PartialContent and EditableFields keep their defaults
        /// from this(), so the copy counts as a full object with no edits, and saving it with a
        /// positive ID writes every column.
        /// </summary>
        public TableFasecoldaSchedule(TableFasecoldaSchedule e) : this() 
        {
            ID = e.ID;
			ScheduleDays = e.ScheduleDays;
			StartTime = e.StartTime;
			StartDate = e.StartDate;
			EndDate = e.EndDate;
			Indefinitely = e.Indefinitely;
			ParameterInfo = e.ParameterInfo;
			Description = e.Description;
			DCreated = e.DCreated;
			ID_AppUser = e.ID_AppUser;
			IsEnabled = e.IsEnabled;
			IsDeleted = e.IsDeleted;
			ClearData = e.ClearData;
        }

        /// <summary>
        /// The class is abstract, so the private subclass is the instance that gets returned.
        /// </summary>
        public static TableFasecoldaSchedule GetInstance() {
            return new iTableFasecoldaSchedule();
        }

        public static TableFasecoldaSchedule GetInstance(int ID) {
            return new iTableFasecoldaSchedule(ID);
        }

        /// <summary>
        /// Exists only so the static factories can construct the abstract type.
        /// </summary>
        private class iTableFasecoldaSchedule: TableFasecoldaSchedule 
        {
            public iTableFasecoldaSchedule() : base() { }
            public iTableFasecoldaSchedule(int _ID) : base(_ID) { }
        }

        /// <summary>
        /// Runs the query and hands the resulting DataTable to the overload below, which also
        /// disposes that table.
        /// </summary>
        protected static TableInherited[] _GetArray<TableInherited>(QueryBuilder query) where TableInherited: TableFasecoldaSchedule
        {
            return _GetArray<TableInherited>(query.GetDataTable());
        }

        /// <summary>
        /// Turns every row into an instance of TableInherited by cloning one template. The column
        /// positions 0 to 12 are read by position and must follow the Fields order.
        /// </summary>
        protected static TableInherited[] _GetArray<TableInherited>(DataTable T) where TableInherited: TableFasecoldaSchedule
        {
            // An empty table returns a zero-length array, never null.
            int rows = T.Rows.Count;
            if (rows <= 0) return new TableInherited[0];

            TableFasecoldaSchedule itm;
            int count = 0;
            TableInherited[] A = new TableInherited[rows];
            // TableInherited needs a parameterless constructor; that one object is then
            // shallow-copied once per row.
            TableFasecoldaSchedule template = (TableFasecoldaSchedule) Activator.CreateInstance(typeof (TableInherited));
            bool Partial = T.ExtendedProperties.Contains("partial");
            int[] fields;
            if(!Partial)
            {
                fields = new int[0];
            }
            else
            {
                // The "fields" property holds the loaded Fields values. GetHashCode turns each
                // into an int so it can be compared with the indexes the getters check.
                Enum[] partialFields = (Enum[]) T.ExtendedProperties["fields"];
                int l = partialFields.Length;
                fields = new int[l];
                for(count = 0; count < l; count++)
                    fields[count] = partialFields[count].GetHashCode();
                // Resets count because the same variable then serves as the write position in A.
                count = 0;
            }

            foreach (DataRow R in T.Rows)
            {
                // MemberwiseClone produces each row object without running a constructor again.
                // Any DBNull in columns 0 to 12 makes the matching cast throw
                // InvalidCastException.
                itm = (TableFasecoldaSchedule) template.MemberwiseClone();
                itm.ID = (int)R[0];
                itm.ScheduleDays = (int)R[1];
                itm.StartTime = (int)R[2];
                itm.StartDate = (DateTime)R[3];
                itm.EndDate = (DateTime)R[4];
                itm.Indefinitely = (bool)R[5];
                itm.ParameterInfo = (string)R[6];
                itm.Description = (string)R[7];
                itm.DCreated = (DateTime)R[8];
                itm.ID_AppUser = (int)R[9];
                itm.IsEnabled = (bool)R[10];
                itm.IsDeleted = (bool)R[11];
                itm.ClearData = (bool)R[12];
                
                itm.PartialContent = Partial;
                if (Partial) {
                    // Gives each partial row its own list, so a setter on one row does not make
                    // fields readable on another.
                    itm.EditableFields = new List<int>();
                    itm.EditableFields.AddRange(fields);
                }
                A[count++] = (TableInherited) itm;
            }
            // Disposes the table after the rows are copied, so the caller must not use T after
            // this call.
            T.Dispose();
            return A;
        }

        protected static TableInherited _GetFirst<TableInherited>(DataTable T) where TableInherited: TableFasecoldaSchedule
        {
            // With no rows, the result is this new instance as its parameterless constructor left
            // it, with ID 0 when that constructor chains to the base one.
            TableFasecoldaSchedule itm = (TableFasecoldaSchedule) Activator.CreateInstance(typeof (TableInherited));
            if (T.Rows.Count <= 0) return (TableInherited) itm;
            DataRow R = T.Rows[0];

            itm.ID = (int)R[0];
            itm.ScheduleDays = (int)R[1];
            itm.StartTime = (int)R[2];
            itm.StartDate = (DateTime)R[3];
            itm.EndDate = (DateTime)R[4];
            itm.Indefinitely = (bool)R[5];
            itm.ParameterInfo = (string)R[6];
            itm.Description = (string)R[7];
            itm.DCreated = (DateTime)R[8];
            itm.ID_AppUser = (int)R[9];
            itm.IsEnabled = (bool)R[10];
            itm.IsDeleted = (bool)R[11];
            itm.ClearData = (bool)R[12];

            // Checks the same "partial" and "fields" extended properties as _GetArray, but builds
            // the index list directly from the enum values.
            itm.PartialContent = T.ExtendedProperties.ContainsKey("partial");
            if (itm.PartialContent) {
                Enum[] partialFields = (Enum[]) T.ExtendedProperties["fields"];
                itm.EditableFields = new List<int>();
                foreach(Enum e in partialFields)
                    itm.EditableFields.Add(e.GetHashCode());
            }
            T.Dispose();

            return (TableInherited) itm;
        }

        public static int GetMaxLength(Fields Field) 
        {
            // Description returns 512. ParameterInfo and every other field return -1.
            switch (Field) {
            case Fields.ParameterInfo:
                return -1;
            case Fields.Description:
                return 512;
            default: return -1;
            }
        }

        public override void GetByID(int _ID) {
            // ID is stored before the check, so a value such as -5 stays in ID and a later Save
            // goes to SaveNew.
            ID = _ID;
            if (ID <= 0) return;
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string q = string.Empty; 
            lock(SQL) {
                // The ID is appended as an integer, so no quoting or escaping is needed here.
                SQL.Clear().Append("SELECT * FROM FasecoldaSchedule WHERE ID = ").Append(_ID);
                q = SQL.ToString();
            }
            using(DataTable T = SQLOperations.GetData(q)) {
                if (T.Rows.Count>0){
                    DataRow R = T.Rows[0];
                    // Column 0 is not read back because ID already holds the requested value.
                    ScheduleDays = (int)R[1];
                    StartTime = (int)R[2];
                    StartDate = (DateTime)R[3];
                    EndDate = (DateTime)R[4];
                    Indefinitely = (bool)R[5];
                    ParameterInfo = (string)R[6];
                    Description = (string)R[7];
                    DCreated = (DateTime)R[8];
                    ID_AppUser = (int)R[9];
                    IsEnabled = (bool)R[10];
                    IsDeleted = (bool)R[11];
                    ClearData = (bool)R[12];
                }
                else {
                    // Resetting ID to 0 before the throw means a caller that catches the exception
                    // and saves will insert instead of updating a row that does not exist.
                    ID = 0;
                    throw new DBNotFoundException("No existe un elemento TableFasecoldaSchedule con ID: "+ _ID, TABLE_NAME);
                }
            }  
        }
        
        protected override string Update_Query() {
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string q = string.Empty;
            lock(SQL) {
                SQL.Clear();
                SQL.Append("UPDATE FasecoldaSchedule SET ");
                // The branch is selective when the object is partial or any field has been
                // touched. Example: after setting ScheduleDays to 3 and Description to "x", vlc
                // places the comma so the text is "SET FasecoldaSchedule.ScheduleDays = 3,
                // FasecoldaSchedule.Description = 'x'". Index 0 is never written, so ID changes
                // only move the WHERE target.
                if(PartialContent || EditableFields.Count > 0) {
                    int vlc = 0;
                    if(EditableFields.Contains(1)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.ScheduleDays = ").Append(ScheduleDays);
                    if(EditableFields.Contains(2)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.StartTime = ").Append(StartTime);
                    // Dates are written as quoted text in the base class's setDateTimeFormat, and
                    // booleans below are written as 1 or 0.
                    if(EditableFields.Contains(3)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.StartDate = '").Append(StartDate.ToString(setDateTimeFormat)).Append("'");
                    if(EditableFields.Contains(4)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.EndDate = '").Append(EndDate.ToString(setDateTimeFormat)).Append("'");
                    if(EditableFields.Contains(5)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.Indefinitely = ").Append(Indefinitely? 1:0);
                    // Value doubles single quotes, so O'Brien goes into the literal as O''Brien.
                    if(EditableFields.Contains(6)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.ParameterInfo = '").Append(Value(ParameterInfo)).Append("'");
                    if(EditableFields.Contains(7)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.Description = '").Append(Value(Description)).Append("'");
                    if(EditableFields.Contains(8)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.DCreated = '").Append(DCreated.ToString(setDateTimeFormat)).Append("'");
                    if(EditableFields.Contains(9)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.ID_AppUser = ").Append(ID_AppUser);
                    if(EditableFields.Contains(10)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.IsEnabled = ").Append(IsEnabled? 1:0);
                    if(EditableFields.Contains(11)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.IsDeleted = ").Append(IsDeleted? 1:0);
                    if(EditableFields.Contains(12)) SQL.Append(vlc++ > 0 ? ", " : string.Empty).Append("FasecoldaSchedule.ClearData = ").Append(ClearData? 1:0);
                }
                else {
                    // With no recorded edits on a full object, all twelve non-key columns are
                    // written from the current backing values.
                    SQL.Append("FasecoldaSchedule.ScheduleDays = ").Append(ScheduleDays).Append(",");
					SQL.Append("FasecoldaSchedule.StartTime = ").Append(StartTime).Append(",");
					SQL.Append("FasecoldaSchedule.StartDate = '").Append(StartDate.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("FasecoldaSchedule.EndDate = '").Append(EndDate.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("FasecoldaSchedule.Indefinitely = ").Append(Indefinitely? 1:0).Append(",");
					SQL.Append("FasecoldaSchedule.ParameterInfo = '").Append(Value(ParameterInfo)).Append("',");
					SQL.Append("FasecoldaSchedule.Description = '").Append(Value(Description)).Append("',");
					SQL.Append("FasecoldaSchedule.DCreated = '").Append(DCreated.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("FasecoldaSchedule.ID_AppUser = ").Append(ID_AppUser).Append(",");
					SQL.Append("FasecoldaSchedule.IsEnabled = ").Append(IsEnabled? 1:0).Append(",");
					SQL.Append("FasecoldaSchedule.IsDeleted = ").Append(IsDeleted? 1:0).Append(",");
					SQL.Append("FasecoldaSchedule.ClearData = ").Append(ClearData? 1:0).Append(" ");
                }
                // The row is chosen by the current ID, so a changed ID, through SetValue, updates
                // a different row.
                SQL.Append(" WHERE ID = ").Append(ID).Append(";");
                q = SQL.ToString();
            }
            return q;
        }

        public override void Save() 
        {
            // Zero or negative IDs, including the 0 left by the constructor or by a failed
            // GetByID, are inserted, not updated.
            if(ID<=0) {
                SaveNew();
            }
            else {
                string q = Update_Query();
                try {
                    SQLOperations.ExeCommand(q);
                }
                catch (SqlException ex) {
                    // Both catch blocks wrap the failure with the query text so callers see the
                    // exact SQL that failed.
                    throw new DBSQLException(TABLE_NAME, q, ex);
                }
                catch(Exception E) {
                    throw new DBSQLException(TABLE_NAME, q, E);
                }
            }
        }

        protected override string SaveNew_Query(bool OmitDeclareStatements) {
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string q = string.Empty;
            lock(SQL) {
                SQL.Clear();
                // When OmitDeclareStatements is true, @ID must already be declared earlier in the
                // same batch, or the SELECT into it fails.
                SQL.Append(OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;")
						.Append("SELECT @ID = NEXT VALUE FOR FasecoldaSchedule_ID; INSERT INTO FasecoldaSchedule ")
						.Append("(FasecoldaSchedule.ID, FasecoldaSchedule.ScheduleDays, FasecoldaSchedule.StartTime, FasecoldaSchedule.StartDate, FasecoldaSchedule.EndDate, FasecoldaSchedule.Indefinitely, FasecoldaSchedule.ParameterInfo, FasecoldaSchedule.Description, FasecoldaSchedule.DCreated, FasecoldaSchedule.ID_AppUser, FasecoldaSchedule.IsEnabled, FasecoldaSchedule.IsDeleted, FasecoldaSchedule.ClearData) VALUES(")
						.Append( "@ID" ).Append(",")
						.Append( ScheduleDays ).Append(",")
						.Append( StartTime ).Append(",")
						.Append( "'" ).Append(StartDate.ToString(setDateTimeFormat)).Append("'" ).Append(",")
						.Append( "'" ).Append(EndDate.ToString(setDateTimeFormat)).Append("'" ).Append(",")
						.Append( Indefinitely?1:0 ).Append(",")
						.Append( "'" ).Append(Value(ParameterInfo)).Append("'" ).Append(",")
						.Append( "'" ).Append(Value(Description)).Append("'" ).Append(",")
						.Append( "'" ).Append(DCreated.ToString(setDateTimeFormat)).Append("'" ).Append(",")
						.Append( ID_AppUser ).Append(",")
						.Append( IsEnabled?1:0 ).Append(",")
						.Append( IsDeleted?1:0 ).Append(",")
						.Append( ClearData?1:0 ).Append(");");
                q = SQL.ToString();
            }
            return q;
        }

        public override void SaveNew() {
            // A partial object lacks values for some columns, and the INSERT always writes all
            // thirteen.
            if(PartialContent) throw new QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");
            // The trailing SELECT @ID makes the batch return the new key, which GetUniqueValue
            // hands back and which is stored in ID.
            string q = SaveNew_Query(false) + "SELECT @ID;";
            // Allows exactly one retry: the first failure sets it whatever the cause, and only a
            // primary-key violation then loops, so a second failure of any kind is wrapped and
            // thrown.
            bool TryAgain = false;
            while (true) {
                try {
                    ID = (int) SQLOperations.GetUniqueValue(q);
                    return;
                }
                catch (SqlException ex) {
                    if(!TryAgain) {
                        TryAgain = true;
                        if(IsPrimaryKeyViolation(ex)) {
                            // Moves the sequence to a free value so the retried INSERT asks NEXT
                            // VALUE FOR again and gets that value.
                            FindNextIDAvailable();
                            continue;
                        }
                    }                
                    throw new DBSQLException(TABLE_NAME, q, ex);
                }
                catch(Exception E) {
                    if(!TryAgain) {
                        TryAgain = true;
                        if(IsPrimaryKeyViolation(E)) {
                            FindNextIDAvailable();
                            continue;
                        }
                    }
                    throw new DBSQLException(TABLE_NAME, q, E);
                }
            }
        }

        private static bool IsPrimaryKeyViolation(Exception E) {
            // Walks the InnerException chain because the database error may be wrapped by the data
            // layer. The match is on message text, so it relies on the server's message containing
            // "PRIMARY KEY".
            for( Exception A = E; A != null; A = A.InnerException)
                if(A.Message.Contains("PRIMARY KEY")) return true;
            return false;
        }
        
        public override void DeleteThis() {
            // Objects that were never stored (ID 0 or below) are skipped without a query. After a
            // delete, the object's ID and fields are left unchanged.
            if(ID<=0) return;
            if (SQL == null) SQL = new System.Text.StringBuilder();
            string q = string.Empty;
            lock(SQL) {
                SQL.Clear().Append("DELETE FROM FasecoldaSchedule WHERE ID = ").Append(ID);
                q = SQL.ToString();
            }
            try {
                SQLOperations.ExeCommand(q); 
            }
            catch (SqlException ex) {
                throw new DBSQLException(TABLE_NAME, q, ex);
            }
            catch(Exception E) {
                throw new DBSQLException(TABLE_NAME, q, E);
            }
        }

        public override object[] GetThisAsArray()
        {
            // Returns the backing values in Fields order without the partial check, so fields a
            // partial load left out come back as their defaults.
            return new object[] { ID,ScheduleDays,StartTime,StartDate,EndDate,Indefinitely,ParameterInfo,Description,DCreated,ID_AppUser,IsEnabled,IsDeleted,ClearData };
        }

        public override void SetValue(int Field, object Value) 
        {
            // An int outside 0 to 12 becomes a Fields value that matches no case, so nothing is
            // set.
            SetValue((Fields) Field, Value);
        }

        public void SetValue(Fields Field, object Value) 
        {
            // Each case first tries a direct unboxing cast and falls back to parsing a string, so
            // both 42 and "42" set an int field to 42. A value that is neither the exact type nor
            // a string, such as a boxed long, throws InvalidCastException from the fallback cast.
            // DateTime.Parse and bool.Parse use the current culture and their own rules.
            switch( Field ) {
            case Fields.ID: 
                try { ID = (int) Value; EditableFields.Add(0); } 
                catch { ID = int.Parse((string) Value); EditableFields.Add(0); }
                break;
            case Fields.ScheduleDays: 
                try { ScheduleDays = (int) Value; EditableFields.Add(1); } 
                catch { ScheduleDays = int.Parse((string) Value); EditableFields.Add(1); }
                break;
            case Fields.StartTime: 
                try { StartTime = (int) Value; EditableFields.Add(2); } 
                catch { StartTime = int.Parse((string) Value); EditableFields.Add(2); }
                break;
            case Fields.StartDate: 
                try { StartDate = (DateTime) Value; EditableFields.Add(3); } 
                catch { StartDate = DateTime.Parse((string) Value); EditableFields.Add(3); }
                break;
            case Fields.EndDate: 
                try { EndDate = (DateTime) Value; EditableFields.Add(4); } 
                catch { EndDate = DateTime.Parse((string) Value); EditableFields.Add(4); }
                break;
            case Fields.Indefinitely: 
                try { Indefinitely = (bool) Value; EditableFields.Add(5); } 
                catch { Indefinitely = bool.Parse((string) Value); EditableFields.Add(5); }
                break;
            case Fields.ParameterInfo: 
                // For the text fields the fallback is ToString, so any non-null object is
                // accepted; null is stored as null by the first cast.
                try { ParameterInfo = (string) Value; EditableFields.Add(6); } 
                catch { ParameterInfo = Value.ToString(); EditableFields.Add(6); }
                break;
            case Fields.Description: 
                try { Description = (string) Value; EditableFields.Add(7); } 
                catch { Description = Value.ToString(); EditableFields.Add(7); }
                break;
            case Fields.DCreated: 
                try { DCreated = (DateTime) Value; EditableFields.Add(8); } 
                catch { DCreated = DateTime.Parse((string) Value); EditableFields.Add(8); }
                break;
            case Fields.ID_AppUser: 
                try { ID_AppUser = (int) Value; EditableFields.Add(9); } 
                catch { ID_AppUser = int.Parse((string) Value); EditableFields.Add(9); }
                break;
            case Fields.IsEnabled: 
                try { IsEnabled = (bool) Value; EditableFields.Add(10); } 
                catch { IsEnabled = bool.Parse((string) Value); EditableFields.Add(10); }
                break;
            case Fields.IsDeleted: 
                try { IsDeleted = (bool) Value; EditableFields.Add(11); } 
                catch { IsDeleted = bool.Parse((string) Value); EditableFields.Add(11); }
                break;
            case Fields.ClearData: 
                try { ClearData = (bool) Value; EditableFields.Add(12); } 
                catch { ClearData = bool.Parse((string) Value); EditableFields.Add(12); }
                break;
            }
        }

        protected void ForceUpdateField(TableFasecoldaSchedule.Fields field) 
        {
            // Unlike the setters, this only records the index and leaves the value as it is.
            int i = (int)field;
            // Already recorded fields return early, even on partial objects, so the throw below
            // only affects fields that are not yet in the list.
            if(EditableFields.Contains(i)) return;
            if(PartialContent) throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
            // Once any index is in the list, Update_Query switches to its selective branch. On a
            // full object that had no edits, forcing one field therefore writes only that field
            // and any fields set since.
            EditableFields.Add(i);
        }
        /// <summary>
        /// Agrega la sentencia ALTER SEQUENCE
        /// </summary>
        private static void FindNextIDAvailable() {
            // Reads the sequence's current value from sys.sequences, and the scan below starts at
            // that value itself.
            int seqInit = (int) SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'FasecoldaSchedule_ID'");
            int [] overList;
            int i, len, max = int.MaxValue, attempts = 0;
            while(true) {
                // The query returns at most 1000 taken IDs in ascending order from seqInit; the
                // loop below compares them with consecutive values.
                overList = SQLOperations.GetIntArray(string.Format(
                    "SELECT TOP 1000 FasecoldaSchedule.ID FROM FasecoldaSchedule WHERE FasecoldaSchedule.ID >= {0} ORDER BY FasecoldaSchedule.ID",
                    seqInit
                ));
                // seqInit counts up in step with the sorted IDs. The first position where they
                // differ is a free value. Example: the sequence is at 40 and the rows hold 40, 41,
                // 43. At i = 2, seqInit is 42 but the row holds 43, so the sequence restarts at
                // 42. A batch of fewer than 1000 IDs holds the last rows, so past its end seqInit
                // is free.
                for(i = 0, len = overList.Length; i < len || len < 1000; i++, seqInit++) {
                    if(i < len && overList[i] == seqInit) continue;
                    // RESTART WITH makes the next NEXT VALUE FOR return seqInit. The bounds span
                    // the whole int range, and NO CACHE makes each later value come from the
                    // sequence itself.
                    SQLOperations.ExeCommand(string.Format(
                        "ALTER SEQUENCE FasecoldaSchedule_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE",
                        seqInit, max
                    ));
                    return;
                }
                // When all 1000 IDs in a batch are taken, the next query starts where seqInit
                // stopped. attempts limits this to 12 full batches, after which the method returns
                // without altering the sequence.
                if(attempts++ > 10) return;
            }
        }

        private string Value(string val) {
            // Null or empty input comes back unchanged. Appending a null string adds nothing, so
            // the INSERT and UPDATE text ends up with '' for a null field.
            return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''");
        }
    }
}
