/*
 * Caches per-table structure data read from SQL Server, keyed by table name. GetTableInformation
 * returns a cached entry or builds a new one, which checks through the Tables schema that the
 * table exists and stores an MD5 hash of its modify_date; only existing tables are cached. Column
 * names and .NET types are loaded lazily from a one-row query, and SQL type names and string
 * lengths from the Columns schema. A timer started in the static constructor compares the hashes
 * of recently modified tables with cached ones and evicts changed entries, so the next lookup
 * rebuilds them.
 */
using AppEngine.Data;
using AppEngine.Lib;
using AppEngine.Settings;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Data;
using System.Data.SqlClient;

namespace AppEngine.Data.Dao.dbengine
{
	public class DataBaseInfo
	{
		/// <summary>
		/// The constructor and the timer check must format modify_date the same way so equal dates
		/// give equal hashes; the format stops at seconds, so two changes within one second hash
		/// alike.
		/// </summary>
		const string HASH_DATETIME_FORMAT = "yyyyMMMdd_HHmmss";

		/// <summary>
		/// Column indexes into the rows that GetSchema returns for the Tables and Columns
		/// collections.
		/// </summary>
		const int SCHEMA_TABLE_NAME = 2;
		const int SCHEMA_COLUMN_NAME = 3;
		const int SCHEMA_ORDINAL_POSITION = 4;
		const int SCHEMA_DATA_TYPE = 7;
		const int SCHEMA_CHARACTER_MAXIMUM_LENGTH = 8;

		/// <summary>
		/// Keyed by the table name exactly as callers pass it; null until GetTableInformation or
		/// ResetState creates it.
		/// </summary>
		static Dictionary<string, TableStructureInformation> cache;

		static DataBaseInfo()
		{
			cache = null;

			// The interval is in minutes from configuration, default 60 (3,600,000 ms).
			Timer aTimer = new Timer(1000 * 60 * ConfigurationManager.GetInt("DatabaseStructureChecks", 60));

			aTimer.Elapsed += Check_tables_Elapsed;
			aTimer.Start();
		}
		public static void ResetState()
		{
			cache = new Dictionary<string, TableStructureInformation>();
		}

		/// <summary>
		/// Each tick checks only the ten tables with the newest modify_date; tables not in the
		/// cache are ignored.
		/// </summary>
		static void Check_tables_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (cache.Count <= 0) return;

			string name;
			DateTime d;
			TableStructureInformation info = null;

			using(DataTable dt = SQLOperations.GetData("SELECT top 10 name, modify_date FROM SYS.tables ORDER BY modify_date DESC"))
				foreach (DataRow fila in dt.Rows)
				{
					name = (string)fila[0];
					d = (DateTime)fila[1];

					// A hash mismatch means the table changed since it was cached, so its entry is
					// dropped rather than refreshed.
					if (cache.TryGetValue(name, out info))
						if (info.Hash != Crypto.GetMD5(d.ToString(HASH_DATETIME_FORMAT)))
							cache.Remove(name);
				}
		}

		public class TableStructureInformation
		{
			string table_name;
			string hash;
			int count_columns;
			string[] field_names;
			string[] full_field_names;
			Type[] field_types;
			bool exist;
			private string[] db_type_names;
			private int[] db_string_lengths;

        public TableStructureInformation(string TableName)
			{
				table_name = TableName;
				count_columns = 0;
				hash = string.Empty;
				field_names = null;
				field_types = null;
				full_field_names = null;
				this.db_type_names = null;
				this.db_string_lengths = null;
				this.exist = false;
				
				DateTime modify_date;

				// comprobar si la tabla existe
				try
				{
						// Any failure is logged and leaves exist false, so the constructor returns
						// with an empty hash and no columns loaded.
						using(DataTable tables_schema = SQLOperations.GetSchema(SqlClientMetaDataCollectionNames.Tables, new string[] { null, null, TableName, null }))
								this.exist = (tables_schema.Rows.Count > 0);
				}
				catch (Exception ex)
				{
						Log.RegisterEvent("Error al obtener esquemda de tabla", ex, Log.RegisterEventType.Error);
				}

				if(!exist)
						return;

				// Quotes are doubled to keep the literal intact; because of LIKE, % or _ in the
				// name act as patterns.
				modify_date = (DateTime)SQLOperations.GetUniqueValue("SELECT modify_date FROM SYS.tables WHERE name LIKE '" + TableName.Replace("'", "''") + "'");

				hash = Crypto.GetMD5(modify_date.ToString(HASH_DATETIME_FORMAT));
			}

			private void read_fields()
			{
				Log.RegisterEvent("Leyendo campos de tabla " + this.table_name);

				// FieldCount, GetName and GetFieldType come from the result schema, so this works
				// even on an empty table.
				using (SqlDataReader sdr = SQLOperations.GetReader("SELECT TOP 1 * FROM " + this.table_name + ";"))
				{
					count_columns = sdr.FieldCount;

					field_names = new string[count_columns];
					field_types = new Type[count_columns];
					full_field_names = new string[count_columns];

					string s;

					for (int i = 0; i < count_columns; i++)
					{
							s = sdr.GetName(i);
							field_names[i] = s;
							field_types[i] = sdr.GetFieldType(i);

							full_field_names[i] = this.table_name + "." + s;
					}
				}

				// Stores this instance under its name, replacing any entry already cached there.
				DataBaseInfo.cache[table_name] = this;
			}


            // presto el acceso de tipos
            public bool Exist
			{
				get { return this.exist; }
			}
			public string Hash
			{
				get { return this.hash; }
			}
			public int CountColumns
			{
				get
				{
					if (this.count_columns == 0)
						this.read_fields();

					return this.count_columns;
				}
			}
			public string[] ColumnNames
			{
				get
				{
					if (this.count_columns == 0)
						this.read_fields();

					return this.field_names;
				}
			}
			public string[] ColumnFullNames
			{
				get
				{
					if (this.count_columns == 0)
						this.read_fields();

					return this.full_field_names;
				}
			}
			public Type[] ColumnTypes
			{
				get
				{
					if (this.count_columns == 0)
						this.read_fields();

					return this.field_types;
				}
			}

			public string[] DBColumnTypes
			{
				get {
						if (this.db_type_names == null)
						{
								using(DataTable data = SQLOperations.GetSchema(SqlClientMetaDataCollectionNames.Columns, new string[] { null, null, this.table_name, null }))
								{
										int count = data.Rows.Count;
										if (count <= 0)
												return new string[0];

										this.db_type_names = new string[count];

										// Each type name is placed at ORDINAL_POSITION - 1, so the
										// array follows column order; an empty schema result is
										// returned without being stored, so later calls query
										// again.
										foreach (DataRow r in data.Rows)
												this.db_type_names[(int)r[SCHEMA_ORDINAL_POSITION] - 1] = (string)r[SCHEMA_DATA_TYPE];
								}
						}

						return this.db_type_names;
				}
			}
			public int[] DBColumnStringLength
			{
				get
				{
						if (this.db_string_lengths == null)
						{
								using (DataTable data = SQLOperations.GetSchema(SqlClientMetaDataCollectionNames.Columns, new string[] { null, null, this.table_name, null }))
								{
										int count = data.Rows.Count;
										if (count <= 0)
												return new int[0];

										this.db_string_lengths = new int[count];

										foreach (DataRow r in data.Rows)
										{
												object l = r[SCHEMA_CHARACTER_MAXIMUM_LENGTH];
												// Non-character columns report DBNull and become 0.
												if (l == DBNull.Value) l = 0;

												this.db_string_lengths[(int)r[SCHEMA_ORDINAL_POSITION] - 1] = l == null? 0: (int)l;
										}
								}
						}

						return this.db_string_lengths;
				}
			}
		}

		
		/// <summary>
		/// Builds the cache on first use; a missing table is returned but not cached, so every
		/// lookup for it queries the database again.
		/// </summary>
		public static TableStructureInformation GetTableInformation(string table_name)
		{
			if (DataBaseInfo.cache == null)
				DataBaseInfo.cache = new Dictionary<string, TableStructureInformation>();

			if (cache.ContainsKey(table_name)) return DataBaseInfo.cache[table_name];

			TableStructureInformation r = new TableStructureInformation(table_name);

			if (r.Exist)
				cache[table_name] = r;

			return r;
		}

	}
}
