using AppEngine.Data.Dao.dbengine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace AppEngine.Data
{
		/// <summary>
		/// Fluent builder for a stored procedure call; parameters are sent in the order they were
		/// added, and each call to Execute or Get* builds a fresh SqlCommand.
		/// </summary>
		public class StoreProcedureCall
		{
				string Name;
				List<Param> Params;

				private class Param
				{
						string _PName;
						public object PValue;
						public Type PType;

						public Param(string Name, object Value, Type Type)
						{
								this.Pname = Name;
								this.PValue = Value;
								this.PType = Type;
						}
						public string Pname
						{
								get
								{
										return _PName;
								}
								set
								{
										// An empty name throws IndexOutOfRangeException here; a
										// null name throws NullReferenceException.
										if (value[0] == '@')
										{
												_PName = value;
										}
										else
										{
												// Prefixes '@' so "Id" and "@Id" both become "@Id".
												_PName = "@" + value;
										}
								}
						}
				}

				/// <summary>
				/// Constructor para la llamada a un stored procedure
				/// </summary>
				/// <param name="StoreProcedureName"></param>
				public StoreProcedureCall(string StoreProcedureName)
				{
						Name = StoreProcedureName;
						Params = new List<Param>();
				}

				private SqlDbType GetDBType(Type Type)
				{
						// Any type not listed maps to VarChar; a string maps to NVarChar.
						if (Type == typeof(int))
								return SqlDbType.Int;
						else if (Type == typeof(DateTime))
								return SqlDbType.DateTime;
						else if (Type == typeof(decimal))
								return SqlDbType.Decimal;
						else if (Type == typeof(string))
								return SqlDbType.NVarChar;
						else
								return SqlDbType.VarChar;
				}

				/// <summary>
				/// Añade un parámetro al SotreProcedure
				/// </summary>
				/// <param name="ParamName">Nombre del param como se llama en el stored procedure, lleva arroba @</param>
				/// <param name="ParamValue"></param>
				/// <returns></returns>
				public StoreProcedureCall AddParam(string ParamName, string ParamValue)
				{
						Params.Add(new Param(ParamName, ParamValue, typeof(string)));
						return this;
				}
				/// <summary>
				/// Añade un parámetro al SotreProcedure
				/// </summary>
				/// <param name="ParamName">Nombre del param como se llama en el stored procedure, lleva arroba @</param>
				/// <param name="ParamValue"></param>
				/// <returns></returns>
				public StoreProcedureCall AddParam(string ParamName, int ParamValue)
				{
						Params.Add(new Param(ParamName, ParamValue, typeof(int)));
						return this;
				}
				/// <summary>
				/// Añade un parámetro al SotreProcedure
				/// </summary>
				/// <param name="ParamName">Nombre del param como se llama en el stored procedure, lleva arroba @</param>
				/// <param name="ParamValue"></param>
				/// <returns></returns>
				public StoreProcedureCall AddParam(string ParamName, DateTime ParamValue)
				{
						Params.Add(new Param(ParamName, ParamValue, typeof(DateTime)));
						return this;
				}
				/// <summary>
				/// Añade un parámetro al SotreProcedure
				/// </summary>
				/// <param name="ParamName">Nombre del param como se llama en el stored procedure, lleva arroba @</param>
				/// <param name="ParamValue"></param>
				/// <returns></returns>
				public StoreProcedureCall AddParam(string ParamName, decimal ParamValue)
				{
						Params.Add(new Param(ParamName, ParamValue, typeof(decimal)));
						return this;
				}

				/// <summary>
				/// Ejecuta el Store procedure
				/// </summary>
				public void Execute()
				{
						SQLOperations.ExeProcedure(GetProc());
				}
				/// <summary>
				/// Ejecuta el SP y devuleve el DataTable resultado
				/// </summary>
				/// <returns></returns>
				public DataTable GetData()
				{
						return SQLOperations.GetDataFromProcedure(GetProc());
				}
				/// <summary>
				/// Ejecuta el Store procedure y devuelve el valor unico del tipo int
				/// </summary>
				/// <returns></returns>
				public int GetUniqueInt()
				{
						int result;
						object temp = SQLOperations.GetUniqueValueFromProcedure(GetProc());
						// A null or DBNull result (no value) yields -1; a bigint or decimal result is
						// converted, and one that is no int (too large, not a number) throws.
						result = temp == null ? -1 : Convert.ToInt32(temp);
						return result;
				}
				/// <summary>
				/// Ejecuta el Store procedure y devuelve el valor unico del tipo string
				/// </summary>
				/// <returns></returns>
				public string GetUniqueString()
				{
						object temp = SQLOperations.GetUniqueValueFromProcedure(GetProc());
						try
						{
								// A non-string result falls through to ToString(); a null result
								// (no value) passes the cast and is returned as null.
								return (string)temp;
						}
						catch
						{
						}
						return temp.ToString();
				}


				/// <summary>
				/// Devuelve los resulatdos de una consulta que solo debe tener una columna,
				/// pero se queda con la columna indicada
				/// </summary>
				/// <param name="indexcol"></param>
				/// <returns></returns>
				public string[] GetColumnAsArray(int indexcol)
				{
						DataTable data = this.GetData();

						int count = data.Rows.Count;
						// With no rows this returns an empty array.
						if (count <= 0)
								return new string[count];
						// An index at or past the column count silently falls back to the first
						// column; a negative index is not clamped and throws.
						if (indexcol >= data.Columns.Count)
								indexcol = 0;

						return data.Rows.Cast<DataRow>().Select(r => r[indexcol].ToString()).ToArray();
				}
				/// <summary>
				/// Devuelve los resulatdos de una consulta que solo debe tener una columna,
				/// pero se queda con la columna indicada
				/// </summary>
				/// <param name="indexcol"></param>
				/// <returns></returns>
			public int[] GetColumnAsIntArray(int indexcol)
				{
						DataTable data = this.GetData();

						int count = data.Rows.Count;
						if (count <= 0)
								return new int[count];
						if (indexcol >= data.Columns.Count)
								indexcol = 0;

						// Each cell must be a boxed int; DBNull or other numeric types throw
						// InvalidCastException.
						return data.Rows.Cast<DataRow>().Select(r => (int)r[indexcol]).ToArray();
				}


				private SqlCommand GetProc()
				{
						// The command is created without a connection; SQLOperations is expected
						// to attach one before running it.
						SqlCommand com = new SqlCommand(this.Name);
						SqlParameter param = null;

						com.CommandType = CommandType.StoredProcedure;

						foreach (Param p in Params)
						{
								param = new SqlParameter(p.Pname, GetDBType(p.PType));
								param.Direction = ParameterDirection.Input;
								param.Value = p.PValue ?? DBNull.Value;
								com.Parameters.Add(param);
						}

						return com;
				}
		}
}
