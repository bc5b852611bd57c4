using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using AppEngine.AppException;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using System.Diagnostics;
namespace Galterex.Process.Data.Dao
{
	/// <summary>
	/// dao-cs Business Class base, to handle TokenizerToken
	/// </summary>
	public abstract class TableTokenizerToken : TableBase
	{
		/// <summary>
		/// Name of table on dao-cs layer
		/// </summary>
		public const string TABLE_NAME = "TokenizerToken";

		/// <summary>
		/// List of fields on TableTokenizerToken
		/// </summary>
		public enum Fields
		{
			ID, // Column_ID
			ID_TokenizerUser, // Column_ID_TokenizerUser
			Token, // Column_Token
			DCreated, // Column_DCreated
			IsExpired, // Column_IsExpired
			LastUse, // Column_LastUse
			UseCount, // Column_UseCount
			Hash, // Column_Hash
		}

		/// <summary>
		/// Regular exception when get field value on partial invocation
		/// </summary>
		private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
		
		/// <summary>
		/// Description on error regarding partial field content
		/// </summary>
		private const string PARTIAL_CONTENT_NOT_AVAILABLE = "Data object contains partial data and is not fully qualified to create data row on database";

		/// <summary>
		/// Indicate if this content is partial or not
		/// </summary>
		private bool PartialContent = false;
		/// <summary>
		/// Indicate which fields are editable
		/// </summary>
		private List<Fields> EditableFields = new List<Fields>(8);

		/// <summary>
		/// Shared builder for SQL instructions
		/// </summary>
		private StringBuilder SQL = null;

		private int ID;
		private int ID_TokenizerUser;
		private string Token;
		private DateTime DCreated;
		private bool IsExpired;
		private DateTime LastUse;
		private int UseCount;
		private string Hash;
		public const int Column_ID = 0;
		public const int Column_ID_TokenizerUser = 1;
		public const int Column_Token = 2;
		public const int Column_DCreated = 3;
		public const int Column_IsExpired = 4;
		public const int Column_LastUse = 5;
		public const int Column_UseCount = 6;
		public const int Column_Hash = 7;
		private static readonly string[] FullFieldNames =
		{
			"TokenizerToken.ID", "TokenizerToken.ID_TokenizerUser", "TokenizerToken.Token", "TokenizerToken.DCreated", "TokenizerToken.IsExpired", "TokenizerToken.LastUse", "TokenizerToken.UseCount", "TokenizerToken.Hash"};
		/// <summary>
		/// Obtains field name of FullFieldName[Index] (FullFieldNames is readonly)
		/// </summary>
		/// <param name="Field">Field Index content</param>
		/// <returns>FullFieldName[Index] without formatting</returns>
		[DebuggerNonUserCode()]
		public static string FieldName(Fields Field) => FullFieldNames[(int)Field];
		#region Methods to access DAO

		public virtual int _ID
		{
			get
			{
				// For a partial object, reading a field that was not loaded or set throws. A fully
				// loaded object allows every field to be read.
				if (PartialContent && !EditableFields.Contains(Fields.ID))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return ID;
			}
		}

		public virtual int _ID_TokenizerUser
		{
			get
			{
				if (PartialContent && !EditableFields.Contains(Fields.ID_TokenizerUser))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return ID_TokenizerUser;
			}
			set
			{
				ID_TokenizerUser = value;
				// Every set adds the field again, so the list can hold duplicates. Contains still
				// gives the right answer.
				EditableFields.Add(Fields.ID_TokenizerUser);
			}
		}

		public virtual string _Token
		{
			get
			{
				if (PartialContent && !EditableFields.Contains(Fields.Token))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return Token;
			}
			set
			{
				// Kept as given: Update_Query and SaveNew_Query double single quotes when they
				// build the SQL.
				Token = value;
				EditableFields.Add(Fields.Token);
			}
		}

		public virtual DateTime _DCreated
		{
			get
			{
				if (PartialContent && !EditableFields.Contains(Fields.DCreated))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return DCreated;
			}
			set
			{
				DCreated = value;
				EditableFields.Add(Fields.DCreated);
			}
		}

		public virtual bool _IsExpired
		{
			get
			{
				if (PartialContent && !EditableFields.Contains(Fields.IsExpired))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return IsExpired;
			}
			set
			{
				IsExpired = value;
				EditableFields.Add(Fields.IsExpired);
			}
		}

		public virtual DateTime _LastUse
		{
			get
			{
				if (PartialContent && !EditableFields.Contains(Fields.LastUse))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return LastUse;
			}
			set
			{
				LastUse = value;
				EditableFields.Add(Fields.LastUse);
			}
		}

		public virtual int _UseCount
		{
			get
			{
				if (PartialContent && !EditableFields.Contains(Fields.UseCount))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return UseCount;
			}
			set
			{
				UseCount = value;
				EditableFields.Add(Fields.UseCount);
			}
		}

		public virtual string _Hash
		{
			get
			{
				if (PartialContent && !EditableFields.Contains(Fields.Hash))
					throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return Hash;
			}
			set
			{
				Hash = value;
				EditableFields.Add(Fields.Hash);
			}
		}



		#endregion

		public TableTokenizerToken() : base(TABLE_NAME){
			ID = 0;
		}

		/// <summary>
		/// Loads the record at once and throws DBNotFoundException when no row matches the given
		/// ID.
		/// </summary>
		public TableTokenizerToken(int _ID) : this()
		{
			GetByID(_ID);
		}
		/// <summary>
		/// Clone another instance as a separate object
		/// </summary>
		/// <param name="e">Target TableTokenizerToken</param>
		public TableTokenizerToken(TableTokenizerToken e) : this(){
		
			// Field values are copied, but PartialContent and EditableFields are not. The clone
			// therefore acts as a fully loaded object with no tracked changes.
			ID = e.ID;
			ID_TokenizerUser = e.ID_TokenizerUser;
			Token = e.Token;
			DCreated = e.DCreated;
			IsExpired = e.IsExpired;
			LastUse = e.LastUse;
			UseCount = e.UseCount;
			Hash = e.Hash;
		}
		/// <summary>
		/// Gets a class of TableInformation
		/// </summary>
		[DebuggerNonUserCode()]
		public static TableInfo TableInformation => new TableInfo(TABLE_NAME);

						
		/// <summary>
		/// Obtains an instance of TableTokenizerToken with database data
		/// </summary>
		/// <returns>An instance of TableTokenizerToken</returns>
		public static TableTokenizerToken GetInstance() => new iTableTokenizerToken();

		/// <summary>
		/// Obtains an instance of TableTokenizerToken with database data by ID
		/// </summary>
		/// <param name="ID">Identify column ID from database</param>
		/// <returns>An instance of TableTokenizerToken</returns>
		public static TableTokenizerToken GetInstance(int ID) => new iTableTokenizerToken(ID);

		/// <summary>
		/// Obtains a instance array of TableTokenizerToken members
		/// </summary>
		/// <typeparam name="TableInherited">Any TableTokenizerToken inherited class</typeparam>
		/// <param name="query">Target query to get data</param>
		/// <returns>All instances obtained from database</returns>		
		protected static TableInherited[] _GetArray<TableInherited>(QueryBuilder query) 
		where TableInherited : TableTokenizerToken => _GetArray<TableInherited>(query.GetDataTable());

		/// <summary>
		/// Obtains a instance array of TableTokenizerToken members
		/// </summary>
		/// <typeparam name="TableInherited">Any TableTokenizerToken inherited class</typeparam>
		/// <param name="T">Target data table to process</param>
		/// <returns>All instances obtained from database</returns>		
		protected static TableInherited[] _GetArray<TableInherited>(DataTable T) 
			where TableInherited : TableTokenizerToken
		{
			int Count = T.Rows.Count;
			if (Count <= 0)
				return new TableInherited[0];
			TableTokenizerToken oTableTokenizerToken;
			int Row = 0;
			TableInherited[] ArrayContainer = new TableInherited[Count];

			TableTokenizerToken Template = (TableTokenizerToken) Activator.CreateInstance(typeof(TableInherited));
			// The "partial" and "fields" extended properties mark a table that was loaded with
			// only some columns. The listed fields become the only ones readable, and the only
			// ones that are written.
			bool PartialData = T.ExtendedProperties.Contains("partial");
			int[] PartialFields;
			if (!PartialData)
				PartialFields = new int[0];
			else
			{
				// Enum.GetHashCode returns the underlying integer of an int-based enum, so each
				// entry maps back to its Fields value.
				Enum[] _p = (Enum[]) T.ExtendedProperties["fields"];
				int _l = _p.Length;
				PartialFields = new int[_l];
				for(Row=0; Row<_l; Row++)
					PartialFields[Row] = _p[Row].GetHashCode();
				Row = 0;
			}
			foreach(DataRow Data in T.Rows)
			{
			// Each row starts from a MemberwiseClone of one template, which avoids reflection for
			// every row. EditableFields is a reference field, so the clones share the template's
			// list unless a new list is assigned below.
			oTableTokenizerToken = (TableTokenizerToken) Template.MemberwiseClone();
			
				// The cast goes by column position, so the query must return the columns in the
				// order given by the Column_ constants. A DBNull value here throws
				// InvalidCastException.
				oTableTokenizerToken.ID = (int) Data[Column_ID];
				oTableTokenizerToken.ID_TokenizerUser = (int) Data[Column_ID_TokenizerUser];
				oTableTokenizerToken.Token = (string) Data[Column_Token];
				oTableTokenizerToken.DCreated = (DateTime) Data[Column_DCreated];
				oTableTokenizerToken.IsExpired = (bool) Data[Column_IsExpired];
				oTableTokenizerToken.LastUse = (DateTime) Data[Column_LastUse];
				oTableTokenizerToken.UseCount = (int) Data[Column_UseCount];
				oTableTokenizerToken.Hash = (string) Data[Column_Hash];
				
					oTableTokenizerToken.PartialContent = PartialData;
				
				if (PartialData)
				{
					oTableTokenizerToken.EditableFields = new List<Fields>();
					foreach(int _f in PartialFields)
						oTableTokenizerToken.EditableFields.Add((Fields)_f);
				}
				ArrayContainer[Row++] = (TableInherited)(object)oTableTokenizerToken;
			}
			// The passed DataTable is disposed here, so callers must not use it after this call.
			T.Dispose();
			return ArrayContainer;
		}

		/// <summary>
		/// Obtains the first instance in data table in the TableTokenizerToken format
		/// </summary>
		/// <typeparam name="TableInherited">Any TableTokenizerToken inherited class</typeparam>
		/// <param name="T">Target data table to process</param>
		/// <returns>All instances obtained from database</returns>		
		protected static TableInherited _GetFirst<TableInherited>(DataTable T) 
			where TableInherited : TableTokenizerToken
		{
			// When the table has no rows, a fresh object with ID 0 is returned instead of null, so
			// callers must check _ID rather than test for null.
			TableTokenizerToken oTableTokenizerToken = (TableTokenizerToken) Activator.CreateInstance(typeof(TableInherited));
			if (T.Rows.Count <= 0)
				return (TableInherited) (object)oTableTokenizerToken;

			DataRow row = T.Rows[0];
			
				oTableTokenizerToken.ID = (int) row[Column_ID];
				oTableTokenizerToken.ID_TokenizerUser = (int) row[Column_ID_TokenizerUser];
				oTableTokenizerToken.Token = (string) row[Column_Token];
				oTableTokenizerToken.DCreated = (DateTime) row[Column_DCreated];
				oTableTokenizerToken.IsExpired = (bool) row[Column_IsExpired];
				oTableTokenizerToken.LastUse = (DateTime) row[Column_LastUse];
				oTableTokenizerToken.UseCount = (int) row[Column_UseCount];
				oTableTokenizerToken.Hash = (string) row[Column_Hash];
			oTableTokenizerToken.PartialContent = T.ExtendedProperties.Contains("partial");
			if (oTableTokenizerToken.PartialContent)
			{
				Enum[] PartialFields = (Enum[]) T.ExtendedProperties["fields"];
				oTableTokenizerToken.EditableFields = new List<Fields>();
				foreach(Enum _f in PartialFields)
					oTableTokenizerToken.EditableFields.Add((Fields)_f.GetHashCode());
			}
			
			T.Dispose();
			return (TableInherited) (object)oTableTokenizerToken;
		}

		/// <summary>
		/// Gets the max length from a string field on database
		/// </summary>
		/// <param name="Field">A string field</param>
		/// <returns>The max length of that field or -1 to unknow error</returns>
		public static int GetMaxLength(Fields Field)
		{
			switch (Field)
			{
				// These lengths must match the column sizes in the database. Text fields not
				// listed here return -1.
				case Fields.Token: return 240;
				case Fields.Hash: return 50;
				default: return -1;
			}
		}
		
		private static void FindNextIDAvailable()
		{
			// Reads the sequence's current value as the starting candidate, then scans existing
			// IDs upward from it until it finds the first number not yet used by any row.
			int newID = (int) SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'TokenizerToken_ID'");
			int[] uCheck;
			int Attempts = 0;
			while (true)
			{
				uCheck = SQLOperations.GetIntArray(string.Format("SELECT TOP 1000 TokenizerToken.ID FROM TokenizerToken WHERE TokenizerToken.ID >= {0} ORDER BY TokenizerToken.ID", newID));
				int Index = 0;
				// Rows come back sorted, so the first row whose ID differs from the running
				// candidate marks a gap. Example: with a candidate of 50 and rows 50, 51 and 53,
				// the gap is found at 52 and the sequence restarts there. A pass of fewer than
				// 1000 rows reads the last ones, so past its end the candidate is free.
				for(int Length = uCheck.Length; Index<Length || Length<1000; Index++, newID++)
					if (Index == Length || uCheck[Index] != newID)
					{
						// NO CACHE and NO CYCLE make the restarted sequence hand out the gap value
						// next, and never wrap past int.MaxValue back to the minimum.
						SQLOperations.ExeCommand(string.Format("ALTER SEQUENCE TokenizerToken_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", newID, int.MaxValue));
						return;
					}
				// When every fetched row matches, newID already points past the last of up to 1000
				// IDs, so the next pass continues from there. After about a dozen full passes the
				// method gives up without moving the sequence.
				if (Attempts++ > 10)
					return;
			}
		}
		#region Methods of excecution
		/// <summary>
		/// Gets a record on database based on the data content
		/// </summary>
		/// <param name="_ID">Identify column ID from database</param>
		public override void GetByID(int _ID)
		{
			ID = _ID;
			// An ID of zero or less means the object is new. In that case nothing is loaded and no
			// exception is raised.
			if (ID <= 0)
				return;

			if (SQL == null)
				SQL = new StringBuilder();

			string _cmd = string.Empty;
			// The lock guards the shared builder against concurrent use of the same instance. The
			// finished text is copied out before the lock is released.
			lock (SQL)
			{
				SQL.Clear().Append("SELECT * FROM TokenizerToken WHERE ID = ").Append(_ID);
				_cmd = SQL.ToString();
			}
			using (DataTable T = SQLOperations.GetData(_cmd))
			{
				if (T.Rows.Count > 0)
				{
					DataRow row = T.Rows[0];
					
					ID_TokenizerUser = (int) row[Column_ID_TokenizerUser];
					Token = (string) row[Column_Token];
					DCreated = (DateTime) row[Column_DCreated];
					IsExpired = (bool) row[Column_IsExpired];
					LastUse = (DateTime) row[Column_LastUse];
					UseCount = (int) row[Column_UseCount];
					Hash = (string) row[Column_Hash];
				}
				else 
				{
					// ID is reset to 0 before throwing, so a later Save on this object inserts a
					// new row instead of updating an ID that does not exist.
					ID = 0;
					throw new DBNotFoundException("No existe un elemento TableTokenizerToken con ID: " + _ID, TABLE_NAME);
				}
			}
		}

		/// <summary>
		/// Executes update instruction for current data
		/// </summary>
		protected override string Update_Query()
		{
			if (SQL == null)
				SQL = new StringBuilder();
			string _cmd = string.Empty;
			lock (SQL)
			{
				SQL.Clear();
				SQL.Append("UPDATE TokenizerToken SET ");
				// Once any field has been set, only the fields listed in EditableFields are
				// written. An object with no tracked changes writes every column. A partial object
				// with an empty list produces "SET  WHERE", which has no assignments.
				if (PartialContent || EditableFields.Count>0)
				{
					int FieldCount = 0;
					
					if (EditableFields.Contains(Fields.ID_TokenizerUser))
						SQL.Append(FieldCount++ > 0 ? ", " : string.Empty).Append("TokenizerToken.ID_TokenizerUser = ").Append(ID_TokenizerUser);
					if (EditableFields.Contains(Fields.Token))
						SQL.Append(FieldCount++ > 0 ? ", " : string.Empty).Append("TokenizerToken.Token = '").Append(Token.Replace("'", "''")).Append("'");
					if (EditableFields.Contains(Fields.DCreated))
						SQL.Append(FieldCount++ > 0 ? ", " : string.Empty).Append("TokenizerToken.DCreated = '").Append(DCreated.ToString(setDateTimeFormat)).Append("'");
					if (EditableFields.Contains(Fields.IsExpired))
						SQL.Append(FieldCount++ > 0 ? ", " : string.Empty).Append("TokenizerToken.IsExpired = ").Append(IsExpired ? 1 : 0);
					if (EditableFields.Contains(Fields.LastUse))
						SQL.Append(FieldCount++ > 0 ? ", " : string.Empty).Append("TokenizerToken.LastUse = '").Append(LastUse.ToString(setDateTimeFormat)).Append("'");
					if (EditableFields.Contains(Fields.UseCount))
						SQL.Append(FieldCount++ > 0 ? ", " : string.Empty).Append("TokenizerToken.UseCount = ").Append(UseCount);
					if (EditableFields.Contains(Fields.Hash))
						SQL.Append(FieldCount++ > 0 ? ", " : string.Empty).Append("TokenizerToken.Hash = '").Append(Hash.Replace("'", "''")).Append("'");
				}
				else
				{
					SQL.Append("TokenizerToken.ID_TokenizerUser = ").Append(ID_TokenizerUser).Append(",");
					SQL.Append("TokenizerToken.Token = '").Append(Token.Replace("'", "''")).Append("',");
					SQL.Append("TokenizerToken.DCreated = '").Append(DCreated.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("TokenizerToken.IsExpired = ").Append(IsExpired ? 1 : 0).Append(",");
					SQL.Append("TokenizerToken.LastUse = '").Append(LastUse.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("TokenizerToken.UseCount = ").Append(UseCount).Append(",");
					// The trailing space and the leading space in " WHERE" both end up in the
					// text. SQL Server ignores the extra whitespace.
					SQL.Append("TokenizerToken.Hash = '").Append(Hash.Replace("'", "''")).Append("'").Append(" ");
				}
				SQL.Append(" WHERE ID = ").Append(ID).Append(";");
				_cmd = SQL.ToString();
			}
			return _cmd;
		}

		/// <summary>
		/// Manages the saving process to the target database instance
		/// </summary>
		public override void Save()
		{
			// A positive ID means the row already exists and is updated. Otherwise a new row is
			// inserted.
			if (ID > 0)
			{
				string _cmd = Update_Query();
				try {
					SQLOperations.ExeCommand(_cmd);
				}
				catch (System.Data.SqlClient.SqlException e){
					throw new DBSQLException(TABLE_NAME, _cmd, e);
				}
				catch (Exception e){
					throw new DBSQLException(TABLE_NAME, _cmd, e);
				}
			}
			else
			{
				SaveNew();
			}			
		}

		/// <summary>
		/// Executes insert instruction for current data
		/// </summary>
		/// <param name="OmitDeclareStatements">Indicates whether DECLARE instruction needs to be omitted or not (in the case of multiple line insert can exist)</param>
		protected override string SaveNew_Query(bool OmitDeclareStatements)
		{
			if (SQL == null)
				SQL = new StringBuilder();
			string _cmd = string.Empty;
			lock (SQL)
			{
				SQL.Clear();
				// When OmitDeclareStatements is true, the caller must already have declared @ID in
				// the same batch. Several inserts in one batch share that single variable.
				SQL.Append(OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;").Append("SELECT @ID = NEXT VALUE FOR TokenizerToken_ID; INSERT INTO TokenizerToken ")
				
					.Append("(TokenizerToken.ID, TokenizerToken.ID_TokenizerUser, TokenizerToken.Token, TokenizerToken.DCreated, TokenizerToken.IsExpired, TokenizerToken.LastUse, TokenizerToken.UseCount, TokenizerToken.Hash) VALUES(")
					.Append("@ID").Append(",").Append(ID_TokenizerUser).Append(",").Append("'").Append(Value(Token)).Append("'").Append(",").Append("'").Append(DCreated.ToString(setDateTimeFormat)).Append("'").Append(",").Append(IsExpired ? 1 : 0).Append(",").Append("'").Append(LastUse.ToString(setDateTimeFormat)).Append("'").Append(",").Append(UseCount).Append(",").Append("'").Append(Value(Hash)).Append("'").Append(");"); 
				_cmd = SQL.ToString();
			}			
			return _cmd;
		}

		public override void SaveNew()
		{
			// A partially loaded object lacks some column values, so it cannot produce a complete
			// INSERT.
			if (PartialContent)
				throw new QueryException(TABLE_NAME, PARTIAL_CONTENT_NOT_AVAILABLE);
			string _cmd = SaveNew_Query(false);

			// Adding "SELECT @ID;" returns the ID the sequence assigned, and that value becomes
			// this object's ID, so a later Save updates the row instead of inserting a second one.
			_cmd += "SELECT @ID;";
			// The insert is retried only once. A second failure, or any failure not caused by a
			// primary key clash, is wrapped in DBSQLException and rethrown.
			bool Retried = false;
			while (true)
			{
				try {
					ID = (int) SQLOperations.GetUniqueValue(_cmd);
					return;
				}
				catch (System.Data.SqlClient.SqlException e){
					if (!Retried)
					{
						Retried = true;
						bool KeyConflict = false;
						// The "PRIMARY KEY" text can sit on an inner exception, so the whole chain
						// is checked and not just the outer message.
						for (Exception e2 = e; e2 != null && !KeyConflict; e2 = e2.InnerException)
							KeyConflict = e2.Message.Contains("PRIMARY KEY");
						if (KeyConflict)
						{
							// A primary key clash means the sequence has fallen behind the rows
							// already stored. The sequence is moved to a free ID and the same
							// command is run again, since NEXT VALUE is evaluated anew on every
							// execution.
							FindNextIDAvailable();
							continue;
						}
					}
					throw new DBSQLException(TABLE_NAME, _cmd, e);
				}
				catch (Exception e){
					if (!Retried)
					{
						Retried = true;
						bool KeyConflict = false;
						for (Exception e2 = e; e2 != null && !KeyConflict; e2 = e2.InnerException)
							KeyConflict = e2.Message.Contains("PRIMARY KEY");
						if (KeyConflict)
						{
							FindNextIDAvailable();
							continue;
						}
					}
					throw new DBSQLException(TABLE_NAME, _cmd, e);
				}
			}
		}

		/// <summary>
		/// Manages the removing process to the target database instance
		/// </summary>
		public override void DeleteThis()
		{
			// Unsaved objects, with an ID of zero or less, are ignored, so no DELETE is sent.
			if (ID <= 0)
				return;

			if (SQL == null)
				SQL = new StringBuilder();

			string _cmd = string.Empty;
			lock (SQL){
				SQL.Clear().Append("DELETE FROM TokenizerToken WHERE ID = ").Append(ID);
				_cmd = SQL.ToString();
			}			
			try {
				SQLOperations.ExeCommand(_cmd);
			}
			catch (System.Data.SqlClient.SqlException e){
				throw new DBSQLException(TABLE_NAME, _cmd, e);
			}
			catch (Exception e){
				throw new DBSQLException(TABLE_NAME, _cmd, e);
			}
		}

		#endregion
		/// <summary>
		/// Gets array of data from this object
		/// </summary>
		/// <returns>Array of data as in database's columns order</returns>
		[DebuggerNonUserCode()]
		public override object[] GetThisAsArray() => new object[]{ID, ID_TokenizerUser, Token, DCreated, IsExpired, LastUse, UseCount, Hash };

				
		/// <summary>
		/// Sets specific field in this data object instance to start saving new values 
		/// </summary>
		/// <param name="Field">Target field from database</param>
		/// <param name="Value">New value</param>
		public override void SetValue(int Field, object Value)
			=> SetValue((Fields)Field, Value);
	
		/// <summary>
		/// Sets specific field in this data object instance to start saving new values 
		/// </summary>
		/// <param name="Field">Target field from database</param>
		/// <param name="Value">New value</param>
		public void SetValue(Fields Field, object Value)
		{
			switch (Field)
			{
				case Fields.ID:
					// When the direct cast fails, the value is parsed from a string. If the value
					// is not a string, the cast in the catch block throws InvalidCastException,
					// and a parse failure raises FormatException.
					try { ID = (int) Value; EditableFields.Add(Fields.ID); } catch { ID = int.Parse((string) Value); EditableFields.Add(Fields.ID); }
					break;
				
				case Fields.ID_TokenizerUser:
					try { ID_TokenizerUser = (int) Value; EditableFields.Add(Fields.ID_TokenizerUser); } catch { ID_TokenizerUser = int.Parse((string) Value); EditableFields.Add(Fields.ID_TokenizerUser); }
					break;
				case Fields.Token:
					try { Token = (string) Value; EditableFields.Add(Fields.Token); } catch { Token = Value.ToString(); EditableFields.Add(Fields.Token); }
					break;
				case Fields.DCreated:
					try { DCreated = (DateTime) Value; EditableFields.Add(Fields.DCreated); } catch { DCreated = DateTime.Parse((string) Value); EditableFields.Add(Fields.DCreated); }
					break;
				case Fields.IsExpired:
					try { IsExpired = (bool) Value; EditableFields.Add(Fields.IsExpired); } catch { IsExpired = bool.Parse((string) Value); EditableFields.Add(Fields.IsExpired); }
					break;
				case Fields.LastUse:
					try { LastUse = (DateTime) Value; EditableFields.Add(Fields.LastUse); } catch { LastUse = DateTime.Parse((string) Value); EditableFields.Add(Fields.LastUse); }
					break;
				case Fields.UseCount:
					try { UseCount = (int) Value; EditableFields.Add(Fields.UseCount); } catch { UseCount = int.Parse((string) Value); EditableFields.Add(Fields.UseCount); }
					break;
				case Fields.Hash:
					try { Hash = (string) Value; EditableFields.Add(Fields.Hash); } catch { Hash = Value.ToString(); EditableFields.Add(Fields.Hash); }
					break;
			}
			
		}		
			
		/// <summary>
		/// Defines a specific field to be updated when saving
		/// </summary>
		/// <param name="field">Target updateable Field</param>
		protected void ForceUpdateField(Fields field)
		{
			// Fields already tracked return early, even on a partial object. Adding a new field to
			// a partial object throws.
			if (EditableFields.Contains(field))
				return;
			if (PartialContent)
				throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
			EditableFields.Add(field);
		}

		/// <summary>
		/// Escapes single quotes of a text value
		/// </summary>
		/// <param name="val">Text value</param>
		/// <returns>The escaped value, or the same value when null or empty</returns>
		[DebuggerNonUserCode()]
		private string Value(string val) => string.IsNullOrEmpty(val) ? val : val.Replace("'", "''");

		/// <summary>
		/// Provides access to common class constructos
		/// </summary>
		private class iTableTokenizerToken : TableTokenizerToken 
		{ 
			/// <summary>
			/// Private subclass that lets the static GetInstance methods build the abstract base
			/// class.
			/// </summary>
			public iTableTokenizerToken() : base() {}
			public iTableTokenizerToken(int _ID) : base(_ID) {}
		}
	}
}
