/*
 * Maps rows of the Module table to objects and writes them back through SQL text built by hand.
 * Instances come from GetInstance, from the constructors, or from _GetArray and _GetFirst, which
 * fill the private fields straight from DataTable columns by position. Property setters and
 * SetValue record each changed field in EditableFields. Update_Query then writes only those
 * columns, or every column when none are recorded and the object is not partial. Objects loaded
 * from a table flagged "partial" allow reads only of the listed fields and refuse SaveNew. SaveNew
 * takes its key from the Module_ID sequence and, on a primary key clash, moves the sequence to a
 * free ID and retries once.
 */
namespace Galterex.Process.Data.Dao
{
	using System;
	using System.Data;
	using System.Collections.Generic;
	using System.Text;
	using AppEngine.Data;
	using AppEngine.Data.Dao.dbengine;
	using AppEngine.AppException;
	
	///  <summary>
	///  Provides generic and methods to handle data from table 'Module' <br /><br />
	///  This class instances represent row rows from table Module <br /><br />
	///  Additional logic can be explicitly added to class named 'TableModule'<br />
	///  once it has been generated. This logic will NOT be overridden. <br /><br />
	///  It has the next public constants and static fields attributes: <br />
	///  <br /> const string <b>TABLE_NAME</b> with value = 'Module'.
	///  <br /><br />  Available public attributes on instances of this class: <br />
	///  - <b>_ID</b> : Type:System.Int32 , <i> Primary key. </i> <br />
	///  - <b>_DCreated</b> : Type:System.DateTime , <i></i> <br />
	///  - <b>_ModuleName</b> : Type:System.String , <i></i> <br />
	///  - <b>_AppComponentName</b> : Type:System.String , <i></i> <br />
	///  - <b>_IsEnabled</b> : Type:System.Boolean , <i></i> <br />
	///  - <b>_Description</b> : Type:System.String , <i></i> <br />
	///  </summary>
	public abstract class TableModule : TableBase
	{
		#region ENUMERATIONS
		
		/// <summary>
		/// The ordinals 0 to 5 double as column positions in row[0..5], as indexes into
		/// FullFieldNames and as the ints stored in EditableFields, so reordering members breaks
		/// all three.
		/// </summary>
		public enum Fields
		{
			ID/**< (int) **/,
			DCreated/**< (DateTime) **/,
			ModuleName/**< (string) **/,
			AppComponentName/**< (string) **/,
			IsEnabled/**< (bool) **/,
			Description/**< (string) **/
		}
		#endregion
		#region CONSTANTS AND STATIC PROPERTIES
		
		public const string TABLE_NAME = "Module";
		
		/// <summary>
		/// Hides the base static with the same name and builds a new TableInfo on every read.
		/// </summary>
		new public static TableInfo TableInformation
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get{ return new TableInfo(TABLE_NAME); }
		}
		/// <summary>
		/// Indexed by Fields ordinal, so the order must stay in step with the enum;
		/// FieldName(Fields.ModuleName) returns "Module.ModuleName".
		/// </summary>
		private static readonly string[] FullFieldNames = new string[6] { "Module.ID", "Module.DCreated", "Module.ModuleName", "Module.AppComponentName", "Module.IsEnabled", "Module.Description" };
		
		[System.Diagnostics.DebuggerNonUserCode]
		public static string FieldName(Fields Field)
		{ return TableModule.FullFieldNames[(int)Field]; }
		#endregion
		#region STATIC INSTANCE GENERATORS
		
		/// <summary>
		/// TableModule is abstract, so callers get the private concrete subclass; the result has ID
		/// 0 and no loaded data.
		/// </summary>
		public static TableModule GetInstance()
		{ return new iTableModule(); }
		
		/// <summary>
		/// Loads the row at once through GetByID, so a missing ID throws DBNotFoundException, and
		/// an ID of 0 or less gives an unloaded object.
		/// </summary>
		public static TableModule GetInstance(int ID)
		{ return new iTableModule(ID); }
		
		private class iTableModule : TableModule
		{
			public iTableModule() : base() {  }
			public iTableModule(int _ID) : base(_ID) {  }
		}
		#endregion
		#region CONSTRUCTORS
		
		/// <summary>
		/// Every other constructor chains here, so ID starts at 0 and Save treats the object as new
		/// until a key is loaded or assigned.
		/// </summary>
		public TableModule() : base(TableModule.TABLE_NAME)
		{
			ID = 0;
		}
		
		/// <summary>
		/// Loading goes through GetByID, which assigns the private fields directly, so no field is
		/// marked edited after the load.
		/// </summary>
		public TableModule(int _ID) : this()
		{
			GetByID(_ID);
		}
		/// <summary>
		/// Copies the private fields without the partial checks of the getters, so the copy has
		/// PartialContent false and an empty EditableFields list.
		/// </summary>
		public TableModule(TableModule e) : this()
		{
			ID = e.ID;
			DCreated = e.DCreated;
			ModuleName = e.ModuleName;
			AppComponentName = e.AppComponentName;
			IsEnabled = e.IsEnabled;
			Description = e.Description;
		}
		#endregion
		#region STATIC ARRAY GENERATORS
		
		/// <summary>
		/// Runs the query and hands the resulting DataTable to the overload below, which disposes
		/// it.
		/// </summary>
		protected static TableInherited[] _GetArray<TableInherited>(QueryBuilder query) where TableInherited : TableModule
		{ return _GetArray<TableInherited>(query.GetDataTable()); }
		
		/// <summary>
		/// Builds one object per row, all cloned from a single instance made by reflection, which
		/// needs TableInherited to have a public parameterless constructor; a table with no rows
		/// returns an empty array without creating that instance.
		/// </summary>
		protected static TableInherited[] _GetArray<TableInherited>(DataTable T) where TableInherited : TableModule
		{
			int length = T.Rows.Count;
			if (length <= 0) return new TableInherited[0];
			TableModule Temp;
			int i = 0;
			
			TableInherited[] L = new TableInherited[length];
			TableModule Blank = (TableModule)Activator.CreateInstance(typeof(TableInherited));
			
			// A table is partial when its ExtendedProperties hold the key "partial"; the "fields"
			// entry must then be an Enum[] naming the columns that were actually selected.
			bool IsPartialObject = T.ExtendedProperties.Contains("partial");
			int[] partialObjectFields = new int[0];
			if (IsPartialObject) {
				Enum[] enums = ((Enum[])T.ExtendedProperties["fields"]);
				int enumsLength = enums.Length;
				partialObjectFields = new int[enumsLength];
				// GetHashCode on an enum value returns its underlying integer, so these entries
				// match the (int)Fields values that the getters look up.
				for (i = 0; i < enumsLength; i++) partialObjectFields[i] = enums[i].GetHashCode();
				i = 0;
			}
			
			foreach (DataRow row in T.Rows) {
				// MemberwiseClone is a shallow copy, so reference fields not reassigned below keep
				// the references held by Blank.
				Temp = (TableModule)Blank.MemberwiseClone();
				
				// Columns are read by position and cast directly, so the result set must list the
				// six columns in Fields order; a DBNull in any column makes its cast throw.
				Temp.ID = (int)row[0];
				Temp.DCreated = (DateTime)row[1];
				Temp.ModuleName = (string)row[2];
				Temp.AppComponentName = (string)row[3];
				Temp.IsEnabled = (bool)row[4];
				Temp.Description = (string)row[5];
				Temp.PartialContent = IsPartialObject;
				
				if (IsPartialObject) {
					// Set fields available on partial object
					Temp.EditableFields = new List<int>();
					Temp.EditableFields.AddRange(partialObjectFields);
				}
				L[i++] = (TableInherited)Temp;
			}
			T.Dispose();
			return L;
		}
		#endregion
		#region STATIC OBJECT GENERATORS
		
		/// <summary>
		/// Reads only the first row; with no rows it returns the blank instance with ID 0, which
		/// callers can check to tell that nothing was found.
		/// </summary>
		protected static TableInherited _GetFirst<TableInherited>(DataTable T) where TableInherited : TableModule
		{
			TableModule Temp = (TableModule)Activator.CreateInstance(typeof(TableInherited));
			
			if (T.Rows.Count <= 0 ) return (TableInherited)Temp;
			
			DataRow row = T.Rows[0];
			
			Temp.ID = (int)row[0];
			Temp.DCreated = (DateTime)row[1];
			Temp.ModuleName = (string)row[2];
			Temp.AppComponentName = (string)row[3];
			Temp.IsEnabled = (bool)row[4];
			Temp.Description = (string)row[5];
			Temp.PartialContent = T.ExtendedProperties.Contains("partial");
			
			if (Temp.PartialContent) {
				// Set fields available on partial object
				Enum[] enums = ((Enum[])T.ExtendedProperties["fields"]);
				Temp.EditableFields = new List<int>();
				foreach (Enum dataCol in enums) Temp.EditableFields.Add(dataCol.GetHashCode());
			}
			
			T.Dispose();
			return (TableInherited)Temp;
		}
		#endregion
		#region FIELDS
		
		private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
		
		/// <summary>
		/// True only for objects built from a table flagged "partial"; it makes getters enforce
		/// EditableFields and blocks SaveNew and ForceUpdateField.
		/// </summary>
		private bool PartialContent = false;
		
		/// <summary>
		/// Serves two roles: on partial objects it lists the readable fields, and on every object
		/// it lists the columns Update_Query writes. Repeated Adds leave duplicates, which Contains
		/// ignores.
		/// </summary>
		private List<int> EditableFields = new List<int>(6);
		
		private int ID;
		
		/// <summary>
		/// There is no setter, so the key changes only through GetByID, SetValue, SaveNew or the
		/// constructors.
		/// </summary>
		public virtual int _ID
		{
			get {
				if (PartialContent && !EditableFields.Contains((int)Fields.ID)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); }
				return ID;
			}
		}
		private DateTime DCreated;
		
		public virtual DateTime _DCreated
		{
			get {
				if (PartialContent && !EditableFields.Contains((int)Fields.DCreated)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); }
				return DCreated;
			}
			// Each assignment marks the field, so the next Save on an existing row writes this
			// column even when the value is unchanged.
			set { DCreated = value;EditableFields.Add((int)Fields.DCreated); }
		}
		private string ModuleName;
		
		public virtual string _ModuleName
		{
			get {
				if (PartialContent && !EditableFields.Contains((int)Fields.ModuleName)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); }
				return ModuleName;
			}
			set { ModuleName = value;EditableFields.Add((int)Fields.ModuleName); }
		}
		private string AppComponentName;
		
		public virtual string _AppComponentName
		{
			get {
				if (PartialContent && !EditableFields.Contains((int)Fields.AppComponentName)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); }
				return AppComponentName;
			}
			set { AppComponentName = value;EditableFields.Add((int)Fields.AppComponentName); }
		}
		private bool IsEnabled;
		
		public virtual bool _IsEnabled
		{
			get {
				if (PartialContent && !EditableFields.Contains((int)Fields.IsEnabled)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); }
				return IsEnabled;
			}
			set { IsEnabled = value;EditableFields.Add((int)Fields.IsEnabled); }
		}
		private string Description;
		
		public virtual string _Description
		{
			get {
				if (PartialContent && !EditableFields.Contains((int)Fields.Description)) { throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); }
				return Description;
			}
			set { Description = value;EditableFields.Add((int)Fields.Description); }
		}
		
		/// <summary>
		/// Created on first use by the query builders and shared between them; the lock keeps two
		/// of them from filling it at the same time for one instance.
		/// </summary>
		private StringBuilder SQL = null;
		#endregion
		#region STATIC METHODS
		
		/// <summary>
		/// Gives the column size for the three string fields and -1 for every other field, meaning
		/// no length applies.
		/// </summary>
		public static int GetMaxLength(Fields Field)
		{
			switch (Field) {
				
				case Fields.ModuleName:
					return 128;
				case Fields.AppComponentName:
					return 64;
				case Fields.Description:
					return 512;
			}
			return -1;
		}
		#endregion
		#region PUBLIC METHODS
		
		/// <summary>
		/// Replaces the loaded values but leaves EditableFields as it is, so edits marked before
		/// the call still decide which columns the next update writes.
		/// </summary>
		public override void GetByID(int _ID)
		{
			ID = _ID;
			// An ID of 0 or less is stored without a query, so the object then counts as new for
			// Save.
			if (!(ID > 0)) return;
			
			if (SQL == null) SQL = new StringBuilder();
			string Qry = string.Empty;
			lock(SQL){
				SQL.Clear().Append("SELECT * FROM Module WHERE ID = ").Append(_ID);
				Qry = SQL.ToString();
			}
			
			using (DataTable T = SQLOperations.GetData(Qry)) {
				if (T.Rows.Count > 0) {
					DataRow row = T.Rows[0];
					
					DCreated = (DateTime)row[1];
					ModuleName = (string)row[2];
					AppComponentName = (string)row[3];
					IsEnabled = (bool)row[4];
					Description = (string)row[5];
				}
				else {
					// ID goes back to 0 before the throw, so a caller that catches
					// DBNotFoundException holds an object that Save would insert.
					ID = 0;
					throw new DBNotFoundException("No existe un elemento TableModule con ID: " + _ID, TABLE_NAME);
				}
			}
		}
		
		/// <summary>
		/// Text values get single quotes doubled and dates use setDateTimeFormat. Setting only
		/// _ModuleName to O'Neil on ID 5 gives "UPDATE Module SET Module.ModuleName = 'O''Neil'
		/// WHERE ID = 5;".
		/// </summary>
		protected override string Update_Query()
		{
			if (SQL == null) SQL = new StringBuilder();
			string Qry = string.Empty;
			lock(SQL){
				SQL.Clear();
				
				SQL.Append("UPDATE Module SET ");
				
				// Any recorded edit switches to writing only the marked columns, joined by commas
				// through the NumberOfChanges counter; ID is never written, as it is only the
				// WHERE key.
				if (this.PartialContent || this.EditableFields.Count > 0) {
					int NumberOfChanges = 0;
					if (this.EditableFields.Contains((int)Fields.DCreated)) 	SQL.Append(NumberOfChanges++ > 0 ? ", " : string.Empty).Append("Module.DCreated = '").Append((DCreated.ToString(setDateTimeFormat))).Append("'");
					if (this.EditableFields.Contains((int)Fields.ModuleName)) 	SQL.Append(NumberOfChanges++ > 0 ? ", " : string.Empty).Append("Module.ModuleName = '").Append((ModuleName.Replace("'","''"))).Append("'");
					if (this.EditableFields.Contains((int)Fields.AppComponentName)) 	SQL.Append(NumberOfChanges++ > 0 ? ", " : string.Empty).Append("Module.AppComponentName = '").Append((AppComponentName.Replace("'","''"))).Append("'");
					if (this.EditableFields.Contains((int)Fields.IsEnabled)) 	SQL.Append(NumberOfChanges++ > 0 ? ", " : string.Empty).Append("Module.IsEnabled = ").Append(IsEnabled ? 1 : 0);
					if (this.EditableFields.Contains((int)Fields.Description)) 	SQL.Append(NumberOfChanges++ > 0 ? ", " : string.Empty).Append("Module.Description = '").Append((Description.Replace("'","''"))).Append("'");
				}
				else {
					// Reached only by a non-partial object with no marked fields, such as one just
					// loaded through GetByID; all five value columns are written.
					SQL.Append("Module.DCreated = '").Append((DCreated.ToString(setDateTimeFormat))).Append("',");
					SQL.Append("Module.ModuleName = '").Append((ModuleName.Replace("'","''"))).Append("',");
					SQL.Append("Module.AppComponentName = '").Append((AppComponentName.Replace("'","''"))).Append("',");
					SQL.Append("Module.IsEnabled = ").Append(IsEnabled ? 1 : 0).Append(",");
					SQL.Append("Module.Description = '").Append((Description.Replace("'","''"))).Append("'").Append(" ");
				}
				
				SQL.Append(" WHERE ID = ").Append(ID).Append(";");
				Qry = SQL.ToString();
			}
			return Qry;
		}
		
		/// <summary>
		/// A positive ID means update and anything else means insert; every failure is wrapped in
		/// DBSQLException carrying the query text.
		/// </summary>
		public override void Save()
		{
			if (!(ID > 0)) { SaveNew(); return; }
			
			string Qry = Update_Query();
			try {
				SQLOperations.ExeCommand(Qry);
			} catch (System.Data.SqlClient.SqlException ex) {
				throw new DBSQLException(TABLE_NAME, Qry, ex);
			} catch (Exception ex) {
				throw new DBSQLException(TABLE_NAME, Qry, ex);
			}
		}
		
		protected override string SaveNew_Query(bool OmitDeclareStatements)
		{
			if (SQL == null) SQL = new StringBuilder();
			string Qry = string.Empty;
			lock(SQL){
				SQL.Clear();
				
				SQL.Append(OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;")
					.Append("SELECT @ID = NEXT VALUE FOR Module_ID; INSERT INTO Module ")
					.Append("(Module.ID, Module.DCreated, Module.ModuleName, Module.AppComponentName, Module.IsEnabled, Module.Description) VALUES(")
					.Append("@ID")
					.Append(",").Append("'").Append(DCreated.ToString(setDateTimeFormat)).Append("'")
					.Append(",").Append("'").Append(Value(ModuleName)).Append("'")
					.Append(",").Append("'").Append(Value(AppComponentName)).Append("'")
					.Append(",").Append(IsEnabled ? 1 : 0)
					.Append(",").Append("'").Append(Value(Description)).Append("'")
					.Append(");");
				Qry = SQL.ToString();
			}
			return Qry;
		}
		
		public override void SaveNew()
		{
			if (PartialContent) throw new QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");
			string Qry = SaveNew_Query(false);
			Qry += "SELECT @ID;";
			// bTry allows a single retry: the first primary key clash moves the sequence and
			// loops, and any other or later failure is wrapped and thrown.
			bool bTry = false;
			while (true) {
				try {
					ID = (int)SQLOperations.GetUniqueValue(Qry);
				} catch (System.Data.SqlClient.SqlException e) {
					if (!bTry) {
						bTry = true;
						if (IsPrimaryKeyViolation(e)) { FindNextIDAvailable(); continue; }
					}
					throw new DBSQLException(TABLE_NAME, Qry, e);
				} catch (Exception e) {
					if (!bTry) {
						bTry = true;
						if (IsPrimaryKeyViolation(e)) { FindNextIDAvailable(); continue; }
					}
					throw new DBSQLException(TABLE_NAME, Qry, e);
				}
				break;
			}
		}
		
		/// <summary>
		/// Does nothing for ID 0 or less; the in-memory values are left as they are after the
		/// delete.
		/// </summary>
		public override void DeleteThis()
		{
			if (!(ID > 0)) return;
			
			if (SQL == null) SQL = new StringBuilder();
			string Qry = string.Empty;
			lock(SQL){
				SQL.Clear().Append("DELETE FROM Module WHERE ID = ").Append(ID);
				Qry = SQL.ToString();
			}
			try {
				SQLOperations.ExeCommand(Qry);
			} catch (System.Data.SqlClient.SqlException ex) {
				throw new DBSQLException(TABLE_NAME, Qry, ex);
			} catch (Exception ex) {
				throw new DBSQLException(TABLE_NAME, Qry, ex);
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		public override object[] GetThisAsArray()
		{
			// Values follow Fields order and are read directly, so no partial check runs here.
			return new object[]{ID, DCreated, ModuleName, AppComponentName, IsEnabled, Description};
		}
		
		/// <summary>
		/// Maps the integer to Fields by ordinal; a number outside 0 to 5 matches no case and
		/// changes nothing.
		/// </summary>
		public override void SetValue(int Field, Object Value)
		{
			SetValue((Fields)Field, Value);
		}
		
		/// <summary>
		/// Each case tries a direct cast first, then falls back to parsing a string for ID,
		/// DCreated and IsEnabled, or to ToString for the text fields; either way the field is
		/// marked edited.
		/// </summary>
		public void SetValue(Fields Field, Object Value)
		{
			switch (Field)
			{
				case Fields.ID:
					// A boxed int is stored as is, while the string "42" fails the cast and is
					// parsed to 42; any other type fails both and throws from the catch.
					try { ID = (int)Value;EditableFields.Add((int)Fields.ID); } catch { ID = int.Parse((string)Value);EditableFields.Add((int)Fields.ID); }
					break;
				case Fields.DCreated:
					try { DCreated = (DateTime)Value;EditableFields.Add((int)Fields.DCreated); } catch { DCreated = DateTime.Parse((string)Value);EditableFields.Add((int)Fields.DCreated); }
					break;
				case Fields.ModuleName:
					try { ModuleName = (string)Value;EditableFields.Add((int)Fields.ModuleName); } catch { ModuleName = Value.ToString();EditableFields.Add((int)Fields.ModuleName); }
					break;
				case Fields.AppComponentName:
					try { AppComponentName = (string)Value;EditableFields.Add((int)Fields.AppComponentName); } catch { AppComponentName = Value.ToString();EditableFields.Add((int)Fields.AppComponentName); }
					break;
				case Fields.IsEnabled:
					try { IsEnabled = (bool)Value;EditableFields.Add((int)Fields.IsEnabled); } catch { IsEnabled = Boolean.Parse((string)Value);EditableFields.Add((int)Fields.IsEnabled); }
					break;
				case Fields.Description:
					try { Description = (string)Value;EditableFields.Add((int)Fields.Description); } catch { Description = Value.ToString();EditableFields.Add((int)Fields.Description); }
					break;
			}
		}
		
		/// <summary>
		/// Marks a column for the next update without changing its value. A field already listed
		/// returns early, even on a partial object.
		/// </summary>
		protected void ForceUpdateField(Fields field)
		{
			int editableFieldID = (int)field;
			if (EditableFields.Contains(editableFieldID)) return;
			
			if (this.PartialContent) throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
			
			EditableFields.Add(editableFieldID);
		}
		#endregion
		#region REGION: PRIVATE FIELD RESTARTER

		/// <summary>
		/// Called by SaveNew after a primary key clash; it moves the Module_ID sequence to the
		/// lowest unused ID at or above its current value.
		/// </summary>
		private static void FindNextIDAvailable()
		{
			int first = (int)SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'Module_ID'");
			int[] regSet;
			int i, n;
			int nAttemtps = 0;
			while (true) {
				// With the current value at 10 and IDs 10, 11 and 13 present, the page has three
				// rows, 10 and 11 match, and 13 differs from 12, so the sequence restarts at 12.
				regSet = SQLOperations.GetIntArray(string.Format("SELECT TOP 1000 Module.ID FROM Module WHERE Module.ID >= {0} ORDER BY Module.ID", first));
				for (i = 0, n = regSet.Length; i < n || n < 1000; i++, first++) {
					// A match means the ID is taken. The first mismatch is a gap, and the sequence
					// restarts there. A page of fewer than 1000 IDs holds the last rows, so past
					// its end first is free.
					if (i < n && regSet[i] == first) continue;
					SQLOperations.ExeCommand(string.Format("ALTER SEQUENCE Module_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", first, int.MaxValue));
					return;
				}
				// The search gives up after twelve full pages, and in that case the sequence is
				// left unchanged.
				if (nAttemtps++ > 10) break;
			}
		}
		#endregion
		#region PRIVATE METHODS
		
		/// <summary>
		/// Doubles single quotes for SQL literals; null and empty strings come back unchanged.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		string Value(string val)
		{ return String.IsNullOrEmpty(val) ? val : val.Replace("'","''"); }
		
		/// <summary>
		/// Walks the whole InnerException chain and matches the message text only, so any exception
		/// whose message contains "PRIMARY KEY" counts.
		/// </summary>
		private static bool IsPrimaryKeyViolation(Exception e)
		{
			for (Exception ex = e; ex != null; ex = ex.InnerException) if (ex.Message.Contains("PRIMARY KEY")) return true;
			return false;
		}
		#endregion
	}
}
