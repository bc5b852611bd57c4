using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using AppEngine.AppException;
using AppEngine.Data;
using AppEngine.Data.Dao;
using AppEngine.Data.Dao.dbengine;
namespace Galterex.Process.Data.Dao
{
		 /// <summary>
		 /// Class TableFasecoldaScheduleLastExecution represents a data object entity of a table row
		 /// </summary>
	 public abstract class TableFasecoldaScheduleLastExecution : TableBase
		 {
												private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";				/// <summary>
		/// The field Id
		/// </summary>
		#region Field Id
		private int ID;
		/// <summary>
		/// Get or Set the Id field
		/// <summary>
		public virtual int _ID
		{
			get
			{
				// On a partially loaded object only fields that were loaded or later assigned can
				// be read; any other field throws instead of returning a default value.
				if(PartialContent && !EditableFields.Contains((int) Fields.ID))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return ID;
			}
			set
			{
				ID = value;
				// Every assignment records the field, so Update_Query writes it; the list can hold
				// duplicates, which only affect Contains checks.
				EditableFields.Add((int) Fields.ID);
			}
		}
		#endregion
		/// <summary>
		/// The field LastExecution
		/// </summary>
		#region Field LastExecution
		private DateTime LastExecution;
		/// <summary>
		/// Get or Set the LastExecution field
		/// <summary>
		public virtual DateTime _LastExecution
		{
			get
			{
				if(PartialContent && !EditableFields.Contains((int) Fields.LastExecution))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return LastExecution;
			}
			set
			{
				LastExecution = value;
				EditableFields.Add((int) Fields.LastExecution);
			}
		}
		#endregion
				 
		/// <summary>
		/// Indicates that this object is not composed of all the table columns
		/// </summary>
		private bool PartialContent = false;
		/// <summary>
		/// The collection of editable fields
		/// </summary>
		private List<int> EditableFields = new List<int>(2);
		public const string TABLE_NAME = "FasecoldaScheduleLastExecution";

		private bool __ToCreate_ = true;		/// <summary>
		/// It is use only in GetById, Save and SaveNew task because is a String Builder
		/// </summary>
		private StringBuilder SQL = null;

		 /// <summary>
		/// Class constructor without parameters
		/// </summary>
		public TableFasecoldaScheduleLastExecution() : base(TABLE_NAME) { }
		 /// <summary>
		/// Class constructor with parameters
		/// </summary>
		public TableFasecoldaScheduleLastExecution(int _ID) : this()
		{
  			this.GetByID(_ID);
		}
		/// <summary>
		/// The copy starts with an empty EditableFields list and not partial, whatever the source
		/// held.
		/// </summary>
		public TableFasecoldaScheduleLastExecution(TableFasecoldaScheduleLastExecution e) : this()
		{
			// The create flag is copied so the copy updates the same row when the source was
			// already stored.
			__ToCreate_ = e.__ToCreate_;
			ID = e.ID;
			LastExecution = e.LastExecution;
		}
 		 /// <summary>
		/// Returns a qualified field name string for query building
		/// </summary>
		/// <returns>Return the field name</returns>
		[System.Diagnostics.DebuggerNonUserCode]
		public static string FieldName(Fields Field)
		{
				return FullFieldNames[(int)Field];
			}
 		 /// <summary>
		/// Gets an instance object to build SQL queries
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public static TableInfo TableInformation
		{
			get
			{
				return new TableInfo(TABLE_NAME);
			}
		}
 		 /// <summary>
		/// Gets a TableFasecoldaScheduleLastExecution object instance
		/// </summary>
		public static TableFasecoldaScheduleLastExecution GetInstance()
		{
			return new iTableFasecoldaScheduleLastExecution();
		}
		public static TableFasecoldaScheduleLastExecution GetInstance(int ID)
		{
			return new iTableFasecoldaScheduleLastExecution(ID);
		}
		private class iTableFasecoldaScheduleLastExecution : TableFasecoldaScheduleLastExecution
		{
		 	public iTableFasecoldaScheduleLastExecution() : base () {}
			public iTableFasecoldaScheduleLastExecution(int _ID) : base (_ID) {}
		}
		/// <summary>
		/// Gets an array of TableInherited
		/// </summary>
		protected static TableInherited[] _GetArray<TableInherited>(AppEngine.Data.QueryBuilder query) where TableInherited : TableFasecoldaScheduleLastExecution
		{
			return _GetArray<TableInherited>(query.GetDataTable());
		}
		/// <summary>
		/// Gets an array of TableInherited
		/// </summary>
		protected static TableInherited[] _GetArray<TableInherited>(DataTable T) where TableInherited : TableFasecoldaScheduleLastExecution
		{
			int Count = T.Rows.Count;
			if (Count <= 0)
				return new TableInherited[0];
			TableFasecoldaScheduleLastExecution o;
			int j = 0;
			TableInherited[] list = new TableInherited[Count];
			TableFasecoldaScheduleLastExecution template =  (TableFasecoldaScheduleLastExecution)Activator.CreateInstance(typeof(TableInherited));
			// A "partial" extended property marks a table built from a subset of columns; the
			// "fields" property must then hold an Enum[] of the loaded fields, or the cast below
			// throws.
			bool partial = T.ExtendedProperties.Contains("partial");
			int[] fields;
			if (!partial)
				fields = new int[0];
			else
			{
				Enum[] _fields = (Enum[])T.ExtendedProperties["fields"];
				int lenf = _fields.Length;
				fields = new int[lenf];
				// GetHashCode on a boxed int-based enum returns its underlying value, so each
				// entry becomes the same int as (int)Fields.X used by the getters.
				for (j = 0; j < lenf; j++) fields[j] = _fields[j].GetHashCode();
				j = 0;
			}
			foreach (DataRow r in T.Rows)
			{
				// MemberwiseClone copies the template made once above instead of creating each row
				// through Activator, so every element has the concrete TableInherited type; the
				// EditableFields list reference is shared with the template until it is replaced
				// below.
				o = (TableFasecoldaScheduleLastExecution)template.MemberwiseClone();
				o.__ToCreate_ = false;
				// Columns are read by position, so the query must return ID first and
				// LastExecution second; a DBNull in either column makes the cast throw.
				o.ID = (Int32) r[0];
				o.LastExecution = (DateTime) r[1];
				o.PartialContent = partial;
				if (partial)
				{
					// Each partial row gets its own list so that setting a field on one row does
					// not mark it editable on the others or on the template.
					o.EditableFields = new List<int>();
					o.EditableFields.AddRange(fields);
				}
			 list[j++] = (TableInherited)(object)o;
			}
			// The DataTable passed in is disposed here, so the caller must not use it after this
			// call.
			T.Dispose();
			return list;
		}

		/// <summary>
		/// Gets the first result on a data model
		/// </summary>
		protected static TableInherited _GetFirst<TableInherited>(DataTable T) where TableInherited : TableFasecoldaScheduleLastExecution
		{
			TableFasecoldaScheduleLastExecution o =  (TableFasecoldaScheduleLastExecution)Activator.CreateInstance(typeof(TableInherited));
			// An empty result returns a fresh object that is still marked to be created, not null,
			// so a later Save inserts instead of updating.
			if (T.Rows.Count <= 0) return (TableInherited)(object)o;

			DataRow r = T.Rows[0];
			o.__ToCreate_ = false;
			o.ID = (Int32) r[0];
			o.LastExecution = (DateTime) r[1];
			o.PartialContent = T.ExtendedProperties.Contains("partial");
			if (o.PartialContent)
			{
				Enum[] _fields = (Enum[])T.ExtendedProperties["fields"];
				o.EditableFields = new List<int>();
				foreach (Enum _e in _fields) o.EditableFields.Add(_e.GetHashCode());
			}
				T.Dispose();
			return (TableInherited)(object)o;
		}
		/// <summary>
		/// Gets the maximum length for a particular table object field.
		/// If the field dosen't have a maximum length then is returned a -1 value
		/// </summary>
		public static int GetMaxLength(Fields Field)
		{
 return -1;		}
		/// <summary>
		/// Loads the table row with the given ID into this object
		/// </summary>
		public override void GetByID (int _ID)
		{
			// ID is set before the check, so an ID of zero or less leaves this object with that ID
			// and no database call.
			ID = _ID;
			if(ID <= 0) return;
			if(SQL == null) SQL = new StringBuilder();
				string _Query = string.Empty;
			lock(SQL)
			{
				SQL.Clear().Append("SELECT * FROM FasecoldaScheduleLastExecution WHERE ID = ").Append(_ID);
				_Query = SQL.ToString();
			}
			using(DataTable T = SQLOperations.GetData(_Query))
			{
				if (T.Rows.Count > 0)
				{
					DataRow r = T.Rows[0];
					__ToCreate_ = false;
					ID = (Int32) r[0];
					LastExecution = (DateTime) r[1];
				}
				else
				{
					// On a missing row the object is reset to a new record with ID 0 before
					// throwing, so a later Save would insert ID 0.
					ID = 0;
					__ToCreate_ = true;
					throw new DBNotFoundException("No existe un elemento TableFasecoldaScheduleLastExecution con ID: " + _ID, TABLE_NAME);
				}
			}
		}
		/// <summary>
		/// Updates the database row object over the given data in table memory
		/// </summary>
		/// <returns>Returns the sql query to be used on the Save method</returns>
		protected override string Update_Query ()
		{
			if(SQL == null) SQL = new StringBuilder();
			string _Query = string.Empty;
			lock(SQL)
			{
				SQL.Clear();
				SQL.Append("UPDATE FasecoldaScheduleLastExecution SET ");
				// When any field was assigned, only LastExecution assignments are written; ID is
				// never part of SET because it is the WHERE key. If fields were assigned but
				// LastExecution was not, the statement has an empty SET list.
				if(PartialContent || EditableFields.Count > 0)
				{
					int ec = 0;
							if(EditableFields.Contains((int)Fields.LastExecution))
						SQL.Append(ec++ > 0 ? ", " : string.Empty).Append("FasecoldaScheduleLastExecution.LastExecution = '").Append(LastExecution.ToString(setDateTimeFormat)).Append("'");
				}
				else
				{
					// With no tracked assignments on a fully loaded object, every non-key column
					// is written.
					SQL.Append("FasecoldaScheduleLastExecution.LastExecution = '").Append(LastExecution.ToString(setDateTimeFormat)).Append("'").Append(" ");
	 			}

				SQL.Append(" WHERE ID = ").Append(ID).Append(";");
				_Query = SQL.ToString();
			}
			return _Query;
		}
		/// <summary>
		/// Saves a table row
		/// </summary>
		public override void Save ()
		{
			// Objects not yet loaded from or written to the database are inserted rather than
			// updated.
			if(__ToCreate_)
			{
				SaveNew();
				return;
			}
			string _Query = Update_Query ();
			try
			{
				SQLOperations.ExeCommand(_Query);
			}
			catch (SqlException e_dbsql)
			{
				throw new DBSQLException(TABLE_NAME, _Query, e_dbsql);
			}
			catch (Exception e_exec)
			{
				throw new DBSQLException(TABLE_NAME, _Query, e_exec);
			}
		}
		/// <summary>
		/// Builds an insert query
		/// </summary>
		/// <returns>Returns the sql query to be used on the Save method</returns>
		protected override string SaveNew_Query (bool OmitDeclareStatements)
		{
			if(SQL == null) SQL = new StringBuilder();
			string _Query = string.Empty;
			lock(SQL)
			{
				SQL.Clear();
				SQL.Append("INSERT INTO FasecoldaScheduleLastExecution ").
					Append("(FasecoldaScheduleLastExecution.ID, FasecoldaScheduleLastExecution.LastExecution) VALUES(").
					Append(ID).Append(",").
					Append("'").Append(LastExecution.ToString(setDateTimeFormat)).Append("'").
					Append(");");
				_Query = SQL.ToString();
			}
			return _Query;
		}
		/// <summary>
		/// Save a new database record with a table object data
		/// </summary>
		public override void SaveNew ()
		{
			// An insert needs every column, so an object holding only some loaded fields is
			// refused.
			if(PartialContent)
				throw new QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database", string.Empty);
			string _Query = SaveNew_Query(false);
			try
			{
				SQLOperations.ExeCommand(_Query);
			}
			catch (SqlException e_dbsql)
			{
				throw new DBSQLException(TABLE_NAME, _Query, e_dbsql);
			}
			catch (Exception e_exec)
			{
				throw new DBSQLException(TABLE_NAME, _Query, e_exec);
			}
			// The flag changes only after the insert succeeds, so a failed insert is retried as an
			// insert on the next Save.
			__ToCreate_ = false;
		}
		/// <summary>
		/// Deletes the database row with the primary key of this data object
		/// </summary>
		public override void DeleteThis ()
		{
			// IDs of zero or less are treated as never stored, so nothing is deleted.
			if(ID <= 0) return;
			if(SQL == null) SQL = new StringBuilder();
				string _Query = string.Empty;
			lock(SQL)
			{
				SQL.Clear().Append("DELETE FROM FasecoldaScheduleLastExecution WHERE ID = ").Append(ID);
				_Query = SQL.ToString();
			}
			try
			{
				SQLOperations.ExeCommand(_Query);
			}
			catch (SqlException e_dbsql)
			{
				throw new DBSQLException(TABLE_NAME, _Query, e_dbsql);
			}
			catch (Exception e_exec)
			{
				throw new DBSQLException(TABLE_NAME, _Query, e_exec);
			}
			// After deletion the object is marked new, so Save would insert it again with the same
			// ID.
			__ToCreate_ = true;
		}

		/// <summary>
		/// Get a array representation of this table row
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public override object[] GetThisAsArray()
		{
			return new object[]{ID, LastExecution
			};
		}
		/// <summary>
		/// Sets a property value string representation
		/// </summary>
		public override void SetValue (int Field, object Value)
		{
			this.SetValue((Fields)Field, Value);
		}
		/// <summary>
		/// Sets a property value string representation
		/// </summary>
		public void SetValue(Fields Field, object Value)
		{
			switch (Field)
			{
				case Fields.ID:
				{
					// A non-int value falls back to parsing it as a string; any other type makes
					// the second cast throw out of SetValue.
					try { this.ID = (int)Value; EditableFields.Add((int)Fields.ID); }
					catch { this.ID = int.Parse((string)Value); EditableFields.Add((int)Fields.ID); }
					break;
				}
				case Fields.LastExecution:
				{
					// A string is parsed with the current culture's date format when the direct
					// cast fails.
					try { this.LastExecution = (DateTime)Value; EditableFields.Add((int)Fields.LastExecution); }
					catch { this.LastExecution = DateTime.Parse((string)Value); EditableFields.Add((int)Fields.LastExecution); }
					break;
				}
			}
		}
		protected void ForceUpdateField(Fields field)
		{
			int _field = (int)field;
			// A field already tracked needs nothing; otherwise a partial object refuses, since
			// forcing a field it may not have loaded would write an unloaded value.
			if(EditableFields.Contains(_field)) return;
			if(PartialContent) throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME, string.Empty);
			EditableFields.Add(_field);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		private string Value(string val)
		{
			// Doubling single quotes keeps a value inside a quoted SQL literal; for example O'Neil
			// becomes O''Neil.
			return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''");
		}
		/// <summary>
		/// The order matches the Fields enum, so FieldName indexes this array by the enum value.
		/// </summary>
		private static readonly string[] FullFieldNames = {TABLE_NAME + ".ID", TABLE_NAME + ".LastExecution"};
		public enum Fields : int
		{ 
			ID,
			LastExecution
                }
	}
}
