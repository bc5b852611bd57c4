/*
 * Maps rows of the ARLQuery table to objects and writes them back, building SELECT, UPDATE, INSERT
 * and DELETE statements as text. An instance holds one row's nine columns in backing fields;
 * GetByID, _GetFirst and _GetArray fill them by column position, and Save and DeleteThis send them
 * back. EditableFields records which columns were set, so the property getters can reject unloaded
 * columns on partial objects and Update_Query can write only the changed ones. New IDs come from
 * the ARLQuery_ID sequence; when an insert hits a primary-key clash, the sequence is moved past
 * the taken IDs and the insert is tried once more. Each instance builds its SQL text in its own
 * StringBuilder, locked while the text is assembled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using AppEngine.AppException;
using AppEngine.Data;
using AppEngine.Data.Dao;
using AppEngine.Data.Dao.dbengine;

namespace Galterex.Process.Data.Dao
{
	/// <summary>
	/// Abstract, so callers get instances through GetInstance, which returns the private subclass,
	/// or through _GetArray and _GetFirst for a derived type.
	/// </summary>
	public abstract class TableARLQuery : TableBase
	{
		#region Exceptions
		/// <summary>
		/// Message of the QueryException that a getter throws when it reads a column a partial
		/// object did not load.
		/// </summary>
		const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
		#endregion

		#region IDE Generated Constants
		public const string TABLE_NAME = "ARLQuery";
		#endregion

		#region Fields
		/// <summary>
		/// Entries follow the Fields enum order, so FieldName can index the array with the enum
		/// value; for example, Fields.IPAddress (3) gives "ARLQuery.IPAddress".
		/// </summary>
		private static readonly string[] FullFieldNames = new string[] { "ARLQuery.ID", "ARLQuery.DQuery", "ARLQuery.TokenUserUsed", "ARLQuery.IPAddress", "ARLQuery.AffiliateDoc", "ARLQuery.AffiliateCompany", "ARLQuery.DisabilitStartDate", "ARLQuery.DisabilityEndDate", "ARLQuery.Response" };
		#endregion

		#region IDE Generated Properties
		private int ID;
		/// <summary>
		/// ID is read-only here; it changes only through loading, SaveNew, SetValue or the copy
		/// constructor.
		/// </summary>
		public virtual int _ID
		{
			get
			{
				// On a full object every getter returns its field; on a partial object only fields
				// listed in EditableFields can be read.
				if (PartialContent && !EditableFields.Contains((int)Fields.ID)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return ID;
			}
		}
		private DateTime DQuery;
		public virtual DateTime _DQuery
		{
			get
			{
				if (PartialContent && !EditableFields.Contains((int)Fields.DQuery)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return DQuery;
			}
			set
			{
				DQuery = value;
				// Marking the field lets a partial object read it back and makes Update_Query
				// include it in the SET list.
				EditableFields.Add((int)Fields.DQuery);
			}
		}
		private int TokenUserUsed;
		public virtual int _TokenUserUsed
		{
			get
			{
				if (PartialContent && !EditableFields.Contains((int)Fields.TokenUserUsed)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return TokenUserUsed;
			}
			set
			{
				TokenUserUsed = value;
				EditableFields.Add((int)Fields.TokenUserUsed);
			}
		}
		private string IPAddress;
		public virtual string _IPAddress
		{
			get
			{
				if (PartialContent && !EditableFields.Contains((int)Fields.IPAddress)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return IPAddress;
			}
			set
			{
				IPAddress = value;
				EditableFields.Add((int)Fields.IPAddress);
			}
		}
		private string AffiliateDoc;
		public virtual string _AffiliateDoc
		{
			get
			{
				if (PartialContent && !EditableFields.Contains((int)Fields.AffiliateDoc)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return AffiliateDoc;
			}
			set
			{
				AffiliateDoc = value;
				EditableFields.Add((int)Fields.AffiliateDoc);
			}
		}
		private string AffiliateCompany;
		public virtual string _AffiliateCompany
		{
			get
			{
				if (PartialContent && !EditableFields.Contains((int)Fields.AffiliateCompany)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return AffiliateCompany;
			}
			set
			{
				AffiliateCompany = value;
				EditableFields.Add((int)Fields.AffiliateCompany);
			}
		}
		private DateTime DisabilitStartDate;
		public virtual DateTime _DisabilitStartDate
		{
			get
			{
				if (PartialContent && !EditableFields.Contains((int)Fields.DisabilitStartDate)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return DisabilitStartDate;
			}
			set
			{
				DisabilitStartDate = value;
				EditableFields.Add((int)Fields.DisabilitStartDate);
			}
		}
		private DateTime DisabilityEndDate;
		public virtual DateTime _DisabilityEndDate
		{
			get
			{
				if (PartialContent && !EditableFields.Contains((int)Fields.DisabilityEndDate)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return DisabilityEndDate;
			}
			set
			{
				DisabilityEndDate = value;
				EditableFields.Add((int)Fields.DisabilityEndDate);
			}
		}
		private string Response;
		public virtual string _Response
		{
			get
			{
				if (PartialContent && !EditableFields.Contains((int)Fields.Response)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
				return Response;
			}
			set
			{
				Response = value;
				EditableFields.Add((int)Fields.Response);
			}
		}
		#endregion

		#region Private Properties
		/// <summary>
		/// Set only by _GetArray and _GetFirst when the source table carries the "partial" extended
		/// property.
		/// </summary>
		private bool PartialContent = false;
		/// <summary>
		/// Holds Fields values as ints; duplicates are harmless because every check uses Contains.
		/// </summary>
		private List<int> EditableFields = new List<int>(9);
		/// <summary>
		/// Created on first use by whichever method builds SQL, then cleared and reused for each
		/// statement.
		/// </summary>
		private StringBuilder SQL = null;
		#endregion

		#region IDE Generated Methods
		/// <summary>
		/// Each value is both the index into FullFieldNames and the column position read from each
		/// DataRow, so SELECT * must return columns in this order.
		/// </summary>
		public enum Fields
		{
			ID,
			DQuery,
			TokenUserUsed,
			IPAddress,
			AffiliateDoc,
			AffiliateCompany,
			DisabilitStartDate,
			DisabilityEndDate,
			Response,
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public static string FieldName(Fields Field) { return FullFieldNames[(int)Field]; }

		/// <summary>
		/// Builds a new TableInfo on each read.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public static TableInfo TableInformation { get { return new TableInfo(TABLE_NAME); } }
		#endregion


		public static TableARLQuery GetInstance() { return new iTableARLQuery(); }
		/// <summary>
		/// Loads the row at once; for an ID above zero that has no row this throws
		/// DBNotFoundException.
		/// </summary>
		public static TableARLQuery GetInstance(int ID) { return new iTableARLQuery(ID); }

		public TableARLQuery() : base(TABLE_NAME) { ID = 0; }
		public TableARLQuery(int _ID) : this() { GetByID(_ID); }
		/// <summary>
		/// Copies only the backing fields; PartialContent and EditableFields keep their defaults,
		/// so the copy is a full object whose Update_Query writes every column.
		/// </summary>
		public TableARLQuery(TableARLQuery e)
			: this()
		{
			this.ID = e.ID;
			this.DQuery = e.DQuery;
			this.TokenUserUsed = e.TokenUserUsed;
			this.IPAddress = e.IPAddress;
			this.AffiliateDoc = e.AffiliateDoc;
			this.AffiliateCompany = e.AffiliateCompany;
			this.DisabilitStartDate = e.DisabilitStartDate;
			this.DisabilityEndDate = e.DisabilityEndDate;
			this.Response = e.Response;
		}

		#region Private Class
		/// <summary>
		/// Concrete subclass that lets the static GetInstance methods create objects of the
		/// abstract type.
		/// </summary>
		private class iTableARLQuery : TableARLQuery
		{
			public iTableARLQuery() { }
			public iTableARLQuery(int _ID) : base(_ID) { }
		}
		#endregion
		#region Abstract Implementation
		/// <summary>
		/// Runs the query, then maps every row of the resulting table.
		/// </summary>
		protected static TableInherited[] _GetArray<TableInherited>(QueryBuilder query) where TableInherited : TableARLQuery { return _GetArray<TableInherited>(query.GetDataTable()); }
		protected static TableInherited[] _GetArray<TableInherited>(DataTable T) where TableInherited : TableARLQuery
		{
			int rows = T.Rows.Count;
			// An empty table gives an empty array without creating a prototype.
			if (!(rows > 0)) return new TableInherited[0];

			int f = 0;
			TableInherited[] result = new TableInherited[rows];
			// One prototype is built through its parameterless constructor; each row then starts
			// as a shallow copy of it, not a new construction.
			TableARLQuery instance = (TableARLQuery)Activator.CreateInstance(typeof(TableInherited));

			// A table with the "partial" property must also carry "fields", an Enum array naming
			// the columns it holds.
			bool partialContent = T.ExtendedProperties.Contains("partial");
			int[] fieldsKeys;
			if (!partialContent) fieldsKeys = new int[0];
			else
			{
				Enum[] fields = (Enum[])T.ExtendedProperties["fields"];
				int len = fields.Length;
				fieldsKeys = new int[len];
				// Each key must equal the (int)Fields value that the getters check, so the listed
				// enums are expected to be Fields values.
				for (f = 0; f < len; f++) fieldsKeys[f] = fields[f].GetHashCode();
				f = 0;
			}

			foreach (DataRow DR in T.Rows)
			{
				// After the key loop f is reset to 0 and reused as the write index into result.
				TableARLQuery instanceToAdd = (TableARLQuery)instance.MemberwiseClone();
				instanceToAdd.ID = (int)DR[0];
				instanceToAdd.DQuery = (DateTime)DR[1];
				instanceToAdd.TokenUserUsed = (int)DR[2];
				instanceToAdd.IPAddress = (string)DR[3];
				instanceToAdd.AffiliateDoc = (string)DR[4];
				instanceToAdd.AffiliateCompany = (string)DR[5];
				instanceToAdd.DisabilitStartDate = (DateTime)DR[6];
				instanceToAdd.DisabilityEndDate = (DateTime)DR[7];
				instanceToAdd.Response = (string)DR[8];
				// Only partial instances get their own EditableFields list, filled with the loaded
				// columns.
				instanceToAdd.PartialContent = partialContent;
				if (partialContent)
				{
					instanceToAdd.EditableFields = new List<int>();
					instanceToAdd.EditableFields.AddRange(fieldsKeys);
				}
				result[f++] = (TableInherited)instanceToAdd;
			}
			// The table is disposed once mapped, so callers must not use it afterwards.
			T.Dispose();
			return result;
		}
		/// <summary>
		/// Maps only the first row and ignores any others.
		/// </summary>
		protected static TableInherited _GetFirst<TableInherited>(DataTable T) where TableInherited : TableARLQuery
		{
			TableARLQuery instance = (TableARLQuery)Activator.CreateInstance(typeof(TableInherited));
			// With no rows the caller gets a blank instance whose ID is 0, so checking ID tells
			// found from not found.
			if (!(T.Rows.Count > 0)) return (TableInherited)instance;

			DataRow DR = T.Rows[0];
			instance.ID = (int)DR[0];
			instance.DQuery = (DateTime)DR[1];
			instance.TokenUserUsed = (int)DR[2];
			instance.IPAddress = (string)DR[3];
			instance.AffiliateDoc = (string)DR[4];
			instance.AffiliateCompany = (string)DR[5];
			instance.DisabilitStartDate = (DateTime)DR[6];
			instance.DisabilityEndDate = (DateTime)DR[7];
			instance.Response = (string)DR[8];
			instance.PartialContent = T.ExtendedProperties.Contains("partial");
			if (instance.PartialContent)
			{
				Enum[] fields = (Enum[])T.ExtendedProperties["fields"];
				instance.EditableFields = new List<int>();
				foreach (Enum E in fields)
					instance.EditableFields.Add(E.GetHashCode());
			}

			T.Dispose();
			return (TableInherited)instance;
		}
		/// <summary>
		/// Gives the column length for the string columns, with -1 for Response (MAX) and for every
		/// column that is not a string.
		/// </summary>
		public static int GetMaxLength(Fields Field)
		{
			switch (Field)
			{
				case Fields.IPAddress: return 32;
				case Fields.AffiliateDoc: return 16;
				case Fields.AffiliateCompany: return 16;
				case Fields.Response: return -1; // MAX
				default: return -1;
			}
		}
		/// <summary>
		/// Overwrites all columns except ID from the row with that ID; PartialContent and
		/// EditableFields are not changed.
		/// </summary>
		public override void GetByID(int _ID)
		{
			ID = _ID;
			// An ID of zero or below is stored as given and nothing is queried.
			if (!(ID > 0)) return;
			if (SQL == null) SQL = new StringBuilder();
			string sql = string.Empty;
			lock (SQL)
			{
				// Columns are then read by position, so they must come back in Fields order.
				SQL.Clear().Append("SELECT * FROM ARLQuery WHERE ID = ").Append(_ID);
				sql = SQL.ToString();
			}

			using (DataTable T = SQLOperations.GetData(sql))
			{
				if (T.Rows.Count > 0)
				{
					DataRow DR = T.Rows[0];
					DQuery = (DateTime)DR[1];
					TokenUserUsed = (int)DR[2];
					IPAddress = (string)DR[3];
					AffiliateDoc = (string)DR[4];
					AffiliateCompany = (string)DR[5];
					DisabilitStartDate = (DateTime)DR[6];
					DisabilityEndDate = (DateTime)DR[7];
					Response = (string)DR[8];
				}
				else
				{
					// ID is reset to 0 before throwing, so a later Save on this object would
					// insert a new row.
					ID = 0;
					throw new DBNotFoundException("No existe un elemento TableARLQuery con ID: " + _ID, TABLE_NAME);
				}
			}
		}
		/// <summary>
		/// Builds the UPDATE for Save; ID is never in the SET list, only in the WHERE clause.
		/// </summary>
		protected override string Update_Query()
		{
			if (SQL == null) SQL = new StringBuilder();
			string sql = string.Empty;
			lock (SQL)
			{
				SQL.Clear();
				SQL.Append("UPDATE ARLQuery SET ");
				// Once any field was set, or the object is partial, only fields in EditableFields
				// are written; the else branch writes all eight data columns. For example, setting
				// _TokenUserUsed to 5 on the row with ID 7 gives "UPDATE ARLQuery SET
				// ARLQuery.TokenUserUsed = 5  WHERE ID = 7;".
				if (PartialContent || EditableFields.Count > 0)
				{
					int i = 0;
					// The counter i puts a comma before every written field except the first;
					// string values have each single quote doubled.
					if (EditableFields.Contains((int)Fields.DQuery)) SQL.Append((i++ > 0) ? ", " : string.Empty).Append("ARLQuery.DQuery = '").Append(DQuery.ToString(setDateTimeFormat)).Append("'");
					if (EditableFields.Contains((int)Fields.TokenUserUsed)) SQL.Append((i++ > 0) ? ", " : string.Empty).Append("ARLQuery.TokenUserUsed = ").Append(TokenUserUsed);
					if (EditableFields.Contains((int)Fields.IPAddress)) SQL.Append((i++ > 0) ? ", " : string.Empty).Append("ARLQuery.IPAddress = '").Append(IPAddress.Replace("'", "''")).Append("'");
					if (EditableFields.Contains((int)Fields.AffiliateDoc)) SQL.Append((i++ > 0) ? ", " : string.Empty).Append("ARLQuery.AffiliateDoc = '").Append(AffiliateDoc.Replace("'", "''")).Append("'");
					if (EditableFields.Contains((int)Fields.AffiliateCompany)) SQL.Append((i++ > 0) ? ", " : string.Empty).Append("ARLQuery.AffiliateCompany = '").Append(AffiliateCompany.Replace("'", "''")).Append("'");
					if (EditableFields.Contains((int)Fields.DisabilitStartDate)) SQL.Append((i++ > 0) ? ", " : string.Empty).Append("ARLQuery.DisabilitStartDate = '").Append(DisabilitStartDate.ToString(setDateTimeFormat)).Append("'");
					if (EditableFields.Contains((int)Fields.DisabilityEndDate)) SQL.Append((i++ > 0) ? ", " : string.Empty).Append("ARLQuery.DisabilityEndDate = '").Append(DisabilityEndDate.ToString(setDateTimeFormat)).Append("'");
					if (EditableFields.Contains((int)Fields.Response)) SQL.Append((i++ > 0) ? ", " : string.Empty).Append("ARLQuery.Response = '").Append(Response.Replace("'", "''")).Append("'");
				}
				else
				{
					SQL.Append("ARLQuery.DQuery = '").Append(DQuery.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("ARLQuery.TokenUserUsed = ").Append(TokenUserUsed).Append(",");
					SQL.Append("ARLQuery.IPAddress = '").Append(IPAddress.Replace("'", "''")).Append("',");
					SQL.Append("ARLQuery.AffiliateDoc = '").Append(AffiliateDoc.Replace("'", "''")).Append("',");
					SQL.Append("ARLQuery.AffiliateCompany = '").Append(AffiliateCompany.Replace("'", "''")).Append("',");
					SQL.Append("ARLQuery.DisabilitStartDate = '").Append(DisabilitStartDate.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("ARLQuery.DisabilityEndDate = '").Append(DisabilityEndDate.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("ARLQuery.Response = '").Append(Response.Replace("'", "''")).Append("'").Append(" ");
				}
				// The row is chosen by the current ID, so ID must already be positive for the
				// statement to match a row.
				SQL.Append(" WHERE ID = ").Append(ID).Append(";");
				sql = SQL.ToString();
			}
			return sql;
		}

		public override void Save()
		{
			// A zero or negative ID means the row is not yet in the table, so Save inserts instead
			// of updating.
			if (!(ID > 0))
			{
				SaveNew();
				return;
			}
			string sql = Update_Query();
			try { SQLOperations.ExeCommand(sql); }
			catch (SqlException ex) { throw new DBSQLException(TABLE_NAME, sql, ex); }
			catch (Exception ex) { throw new DBSQLException(TABLE_NAME, sql, ex); }
		}

		protected override string SaveNew_Query(bool OmitDeclareStatements)
		{
			if (SQL == null) SQL = new StringBuilder();
			string sql = string.Empty;
			lock (SQL)
			{
				SQL.Clear();
				// The ID is taken from the ARLQuery_ID sequence inside the same batch, so the
				// sequence, not this object, decides the new ID.
				SQL.Append(OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;")
					.Append("SELECT @ID = NEXT VALUE FOR ARLQuery_ID; INSERT INTO ARLQuery ")
					.Append("(ARLQuery.ID, ARLQuery.DQuery, ARLQuery.TokenUserUsed, ARLQuery.IPAddress, ARLQuery.AffiliateDoc, ARLQuery.AffiliateCompany, ARLQuery.DisabilitStartDate, ARLQuery.DisabilityEndDate, ARLQuery.Response) VALUES(")
					.Append("@ID").Append(",")
					.Append("'").Append(DQuery.ToString(setDateTimeFormat)).Append("'").Append(",")
					.Append(TokenUserUsed).Append(",")
					.Append("'").Append(Value(IPAddress)).Append("'").Append(",")
					.Append("'").Append(Value(AffiliateDoc)).Append("'").Append(",")
					.Append("'").Append(Value(AffiliateCompany)).Append("'").Append(",")
					.Append("'").Append(DisabilitStartDate.ToString(setDateTimeFormat)).Append("'").Append(",")
					.Append("'").Append(DisabilityEndDate.ToString(setDateTimeFormat)).Append("'").Append(",")
					.Append("'").Append(Value(Response)).Append("'")
					.Append(");");
				sql = SQL.ToString();
			}
			return sql;
		}

		/// <summary>
		/// Inserts the object as a new row and stores the ID the database assigned.
		/// </summary>
		public override void SaveNew()
		{
			// A partial object may hold default values for columns it never loaded, so inserting
			// it is refused.
			if (PartialContent) throw new QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");

			string SaveNewQuery = SaveNew_Query(false);
			// Makes the batch return the new ID, which is read back through GetUniqueValue and
			// cast to int.
			SaveNewQuery += "SELECT @ID;";
			// Set on the first failure of any kind, so at most one retry happens.
			bool executeAgainOnPrimaryKeyFail = false;
			while (true)
			{
				bool retry = false;
				try { ID = (int)SQLOperations.GetUniqueValue(SaveNewQuery); }
				catch (SqlException ex)
				{
					// The message of the exception and of each inner exception is checked for
					// "PRIMARY KEY"; a match moves the sequence and loops once more.
					if (!executeAgainOnPrimaryKeyFail)
					{
						executeAgainOnPrimaryKeyFail = true;
						for (Exception ex2 = ex; ex2 != null; ex2 = ex2.InnerException)
							if (ex2.Message.Contains("PRIMARY KEY"))
							{
								FindNextIDAvailable();
								retry = true;
								break;
							}
					}
					// Any other failure, or a second failure, is wrapped with the SQL text and
					// rethrown.
					if (!retry) throw new DBSQLException(TABLE_NAME, SaveNewQuery, ex);
				}
				catch (Exception ex)
				{
					if (!executeAgainOnPrimaryKeyFail)
					{
						executeAgainOnPrimaryKeyFail = true;
						for (Exception ex2 = ex; ex2 != null; ex2 = ex2.InnerException)
							if (ex2.Message.Contains("PRIMARY KEY"))
							{
								FindNextIDAvailable();
								retry = true;
								break;
							}
					}
					if (!retry) throw new DBSQLException(TABLE_NAME, SaveNewQuery, ex);
				}
				if (!retry) return;
			}
		}

		public override void DeleteThis()
		{
			// An object with no positive ID has no row, so nothing is sent.
			if (!(ID > 0)) return;
			if (SQL == null) SQL = new StringBuilder();
			string sql = string.Empty;
			lock (SQL)
			{
				SQL.Clear().Append("DELETE FROM ARLQuery WHERE ID = ").Append(ID);
				sql = SQL.ToString();
			}
			try { SQLOperations.ExeCommand(sql); }
			catch (SqlException ex) { throw new DBSQLException(TABLE_NAME, sql, ex); }
			catch (Exception ex) { throw new DBSQLException(TABLE_NAME, sql, ex); }
		}

		/// <summary>
		/// Values come in Fields order and ignore PartialContent, so no column check is made.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public override object[] GetThisAsArray() { return new object[] { ID, DQuery, TokenUserUsed, IPAddress, AffiliateDoc, AffiliateCompany, DisabilitStartDate, DisabilityEndDate, Response }; }

		public override void SetValue(int Field, object Value) { SetValue((Fields)Field, Value); }
		/// <summary>
		/// Each case first casts Value to the field's type and, if that throws, falls back: int and
		/// DateTime fields parse the value as a string, and string fields use ToString. A null for
		/// an int or DateTime field, or a value that is neither the field's type nor a string,
		/// throws from the fallback.
		/// </summary>
		public void SetValue(Fields Field, object Value)
		{
			switch (Field)
			{
				case Fields.ID:
					// ID is marked too, but Update_Query never writes it.
					try { ID = (int)Value; EditableFields.Add((int)Fields.ID); } catch { ID = int.Parse((string)Value); EditableFields.Add((int)Fields.ID); }
					break;
				case Fields.DQuery:
					try { DQuery = (DateTime)Value; EditableFields.Add((int)Fields.DQuery); } catch { DQuery = DateTime.Parse((string)Value); EditableFields.Add((int)Fields.DQuery); }
					break;
				case Fields.TokenUserUsed:
					try { TokenUserUsed = (int)Value; EditableFields.Add((int)Fields.TokenUserUsed); } catch { TokenUserUsed = int.Parse((string)Value); EditableFields.Add((int)Fields.TokenUserUsed); }
					break;
				case Fields.IPAddress:
					try { IPAddress = (string)Value; EditableFields.Add((int)Fields.IPAddress); } catch { IPAddress = Value.ToString(); EditableFields.Add((int)Fields.IPAddress); }
					break;
				case Fields.AffiliateDoc:
					try { AffiliateDoc = (string)Value; EditableFields.Add((int)Fields.AffiliateDoc); } catch { AffiliateDoc = Value.ToString(); EditableFields.Add((int)Fields.AffiliateDoc); }
					break;
				case Fields.AffiliateCompany:
					try { AffiliateCompany = (string)Value; EditableFields.Add((int)Fields.AffiliateCompany); } catch { AffiliateCompany = Value.ToString(); EditableFields.Add((int)Fields.AffiliateCompany); }
					break;
				case Fields.DisabilitStartDate:
					try { DisabilitStartDate = (DateTime)Value; EditableFields.Add((int)Fields.DisabilitStartDate); } catch { DisabilitStartDate = DateTime.Parse((string)Value); EditableFields.Add((int)Fields.DisabilitStartDate); }
					break;
				case Fields.DisabilityEndDate:
					try { DisabilityEndDate = (DateTime)Value; EditableFields.Add((int)Fields.DisabilityEndDate); } catch { DisabilityEndDate = DateTime.Parse((string)Value); EditableFields.Add((int)Fields.DisabilityEndDate); }
					break;
				case Fields.Response:
					try { Response = (string)Value; EditableFields.Add((int)Fields.Response); } catch { Response = Value.ToString(); EditableFields.Add((int)Fields.Response); }
					break;
			}
		}
		/// <summary>
		/// Adds a field to the update list without changing its value; once the list is not empty,
		/// Update_Query writes only listed fields.
		/// </summary>
		protected void ForceUpdateField(Fields field)
		{
			int fieldIndex = (int)field;
			if (EditableFields.Contains(fieldIndex)) return;
			// A field already listed returns before this check, so a partial object can re-force
			// its loaded fields.
			if (PartialContent) throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
			EditableFields.Add(fieldIndex);
		}
		#endregion
		#region PartialClassSupport
		/// <summary>
		/// Moves the ARLQuery_ID sequence to the first ID at or above its current value that has no
		/// row.
		/// </summary>
		private static void FindNextIDAvailable()
		{
			// current_value is the sequence's last value handed out, so the scan starts there.
			int currentSequenceValue = (int)SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'ARLQuery_ID'");
			int[] ints;
			int i;
			int attempts = 0;
			while (true) // the following operation will take care of detect and solve the sequence lag
			{
				// Reads IDs in ascending batches of 1000; a full batch with no gap leaves
				// currentSequenceValue 1000 higher, and the next query starts from there.
				ints = SQLOperations.GetIntArray(string.Format("SELECT TOP 1000 ARLQuery.ID FROM ARLQuery WHERE ARLQuery.ID >= {0} ORDER BY ARLQuery.ID", currentSequenceValue));
				// Walks the returned IDs alongside a counter that starts at the sequence value;
				// the first ID that differs from the counter marks a free value. For example, with
				// the sequence at 40 and rows 40, 41, 43, the mismatch comes at 42, so the
				// sequence restarts at 42. A batch of fewer than 1000 IDs holds the table's last
				// rows, so when it runs without a gap the value after its last ID is free.
				for (i = 0; i < ints.Length || ints.Length < 1000; i++, currentSequenceValue++) if (i == ints.Length || ints[i] != currentSequenceValue)
					{
						// After the restart, the next NEXT VALUE FOR in SaveNew returns the free
						// value found.
						SQLOperations.ExeCommand(string.Format("ALTER SEQUENCE ARLQuery_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", currentSequenceValue, int.MaxValue));
						return;
					}
				// The scan reads at most twelve full batches of 1000 IDs. If every ID read is
				// taken, the method returns without touching the sequence.
				if (attempts++ > 10) return;
			}
		}
		#endregion
		#region Value
		/// <summary>
		/// Doubles single quotes for the INSERT text; null and empty come back unchanged, and a
		/// null appended to the StringBuilder adds nothing, so it is written as ''.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		private string Value(string val) { return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''"); }
		#endregion
	}
}
