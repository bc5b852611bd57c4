using AppEngine.AppException;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace AppEngine.Data
{
		/// <summary>
		/// Per-table facade: the constructor fails if the table does not exist, and the column
		/// metadata is read through the shared DataBaseInfo cache.
		/// </summary>
		public sealed class TableInfo
		{
				private const string SELECT = " SELECT ";
				private const string FROM = " FROM ";
				private const string WHERE = " WHERE ";
				private const string ORDERBY = " ORDER BY ";

				string TableName;

				/// <summary>
				/// One builder is reused and cleared for each statement, so a single instance is
				/// not safe for concurrent DeleteRows calls.
				/// </summary>
				StringBuilder q;

				LogFileQuery logquery;

				/// <summary>
				/// Inicializa la información de una tabla, para poder realizar consultas sin necesidad
				/// de crear y rellenar un DataTable
				/// </summary>
				/// <param name="table_name">Nombre real de la tabla (en la base de datos)</param>
				public TableInfo(string table_name)
				{
						this.TableName = table_name;

						this.logquery = null;
						this.q = new StringBuilder();

						DataBaseInfo.TableStructureInformation ts = DataBaseInfo.GetTableInformation(this.TableName);
						if (!ts.Exist)
						{
								// The whole structure cache is dropped before throwing, so later
								// lookups query the server again.
								DataBaseInfo.ResetState();
								throw new DBException("No existe la tabla " + this.TableName, this.TableName);
						}
				}

				// REGION: Informaciones públicas de la tabla
				/// <summary>
				/// Nombre de la tabla
				/// </summary>
				public string _TableName
				{
						get
						{
								return this.TableName;
						}
				}
				/// <summary>
				/// Número de registros que tiene la tabla
				/// </summary>
				public int _Count
				{ get { return this.Query().Result(QueryBuilder.AggregateFunction.COUNT, null, false).GetInt(); } }
				/// <summary>
				/// Número de columnas que tiene la tabla
				/// </summary>
				public int _CountFields { get { return DataBaseInfo.GetTableInformation(this.TableName).CountColumns; } }
				/// <summary>
				/// Listado de columnas en orden
				/// </summary>
				public string[] _Fields { get { return DataBaseInfo.GetTableInformation(this.TableName).ColumnNames; } }
				/// <summary>
				/// Listado de columnas en orden, nombre completo (table.columnname)
				/// </summary>
				public string[] _FieldNames { get { return DataBaseInfo.GetTableInformation(this.TableName).ColumnFullNames; } }
				/// <summary>
				/// Listado de tipos de columna, offline
				/// </summary>
				public Type[] _FieldTypes { get { return DataBaseInfo.GetTableInformation(this.TableName).ColumnTypes; } }
				/// <summary>
				/// Listado de tipos de columna, online
				/// </summary>
				public string[] _FieldDBTypes { get { return DataBaseInfo.GetTableInformation(this.TableName).DBColumnTypes; } }
				/// <summary>
				/// Listado de tamaño de columnas string
				/// </summary>
				public int[] _FieldLength { get { return DataBaseInfo.GetTableInformation(this.TableName).DBColumnStringLength; } }

				// REGION: Funciones de acceso a datos
				/// <summary>
				/// Usa un objeto de tipo QueryBuilder para realizar las operaciones estándar sobre tablas
				/// </summary>
				/// <returns></returns>
				public QueryBuilder Query()
				{
						return new QueryBuilder(this);
				}

				/// <summary>
				/// Elimina los registros de la tabla actual que cumplen la condición de la query
				/// </summary>
				/// <param name="Query">Objeto QueryBuilder previamente creado con ésta clase</param>
				/// <returns>un entero con el número de columnas afectadas</returns>
				public int DeleteRows(QueryBuilder Query)
				{
						// Guards against building a DELETE with a condition that was built for
						// another table.
						if (Query.TableName != this.TableName)
								throw new DBException("La tabla del objeto QueryBuilder [" + Query.TableName + "] no coincide TableInfo [" + this.TableName + "]" , this.TableName);

						// The statement text is "DELETE FROM <table> WHERE <condition>"; the
						// condition comes from the QueryBuilder without parameters.
						return SQLOperations.ExeCommand(this.q.Clear().Append("DELETE FROM ").Append(this.TableName).Append(TableInfo.WHERE)
								.Append(Query.GetConditionOnly(false)).ToString());
				}
				
				/// <summary>
				/// Manejador de ficheros de log de la tabla
				/// </summary>
				public LogFileQuery ToLogFile
				{
						get
						{
								// Created on first access and reused after that.
								if (this.logquery == null)
										this.logquery = new LogFileQuery(this);

								return this.logquery;
						}
				}

				public StoreProcedureCall StoreProcedureCall(string storeProcedureName)
				{
						return new StoreProcedureCall(storeProcedureName);
				}
		}
}
