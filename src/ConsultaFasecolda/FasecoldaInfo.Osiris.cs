/*
 * Exports changed guide rows for one row group to an Oracle table. ProcessOnOsiris connects, can
 * print a test query on the console, and decides whether to clear the table first. It builds one
 * OsirisRecord per guide with fixed fields and per-year model values. Records go to
 * ExecuteOnOracle in batches of ten. Each batch is one PL/SQL block that updates rows by f_codigo
 * or inserts them. Each guide's _ProcState then moves from 1 (queued) to 2 (saved) or 3 (failed)
 * and is stored with Update_Massive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using AppEngine.Data;
using AppEngine.Data.Dao;
using Galterex.Process.Data;

using AppEngine.Data.Dao.dbengine;

namespace ConsultaFasecolda
{
	public partial class FasecoldaInfo
	{
		/// <summary>
		/// The sum of all entries in times, in milliseconds.
		/// </summary>
		public long TotalMillisecondsElapsed
		{
			get
			{
				long ms = 0;
				foreach(var t in times)
					ms += t;
				return ms;
			}
		}
		/// <summary>
		/// This is the integer mean of times and returns 0 when it is empty. Example: 10 and 15
		/// give 25 / 2 = 12.
		/// </summary>
		public long AVGMillisecondsElapsed
		{
			get
			{
				long ms = 0;
				foreach (var t in times)
					ms += t;
				return times.Count == 0 ? 0 : ms / times.Count;
			}
		}

		/// <summary>
		/// Contador de páginas procesadas
		/// </summary>
		public int PageLoaded { get; private set; }

		#region Guardar el registro en Osiris

		public void ProcessOnOsiris(int max_years, string row_group, bool clear_before)
		{
			DateTime now = DateTime.UtcNow;
			// Model years from maxYear up to lastYear store used and new values in separate
			// columns. With a separation of 1, that covers the current and the previous year.
			int lastYear = now.Year;
			//Tomar los parámetros para separar el último
			int maxYear = lastYear - MainController.SEPARATE_VALUE_YEAR_FROM_LAST;

			DBOracle dbOracle = null;

			MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", "Conectando base de datos ORACLE", false);

			//Cargar BD ORACLE
			dbOracle = new DBOracle(DBOracle.BuildConnectionString(oracle_host, oracle_ssid, oracle_user, oracle_pwd, oracle_port));

			// The password is logged only as asterisks of the same length.
			MainController.WriteLog("TestOracleConnection()", "Parametrización base de datos ORACLE",
				false, new Dictionary<string, string>() {
						{ "Host", oracle_host },
						{ "SSID", oracle_ssid },
						{ "Port", $"{oracle_port}" },
						{ "User", oracle_user },
						{ "Pwd", new string('*', oracle_pwd.Length) },
						{ "Table", oracle_table }
					});

			// The test query runs only in console mode, and its failure is printed, not thrown.
			if (MainController.IsConsole)
			{
				Console.WriteLine();
				Console.WriteLine();
				try
				{
					Console.WriteLine($"Ejecutando consulta de pruebas:");
					Console.WriteLine();
					using (DataTable resultFile = dbOracle.Data("select * from dual"))
					{
						foreach (DataColumn col in resultFile.Columns)
						{
							Console.Write($"{col.ColumnName,-15} |");
						}
						foreach (DataRow row in resultFile.Rows)
						{
							Console.WriteLine();
							foreach (Object field in row.ItemArray)
							{
								Console.Write($"{field.ToString(),-15} |");
							}
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("Exception:");
					Console.WriteLine(ex.Message);
				}
				Console.WriteLine();
				Console.WriteLine();
			}

			//Verificar que exista en base de datos de ORACLE (sin modelos cargados no hay columna que verificar)
			if (max_years > 0 && !this.ExistMaxYearColumn(max_years, dbOracle))
				clear_before = true;

			//El flag indica si se debe limpiar en caso de un fallo o ejecución incrementral
			if (clear_before)
			{
				// Clearing runs when the caller asks for it or when column F_{max_years} is
				// missing. A failed clear is only logged, and processing continues against the
				// table as it stands.
				MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"[{schedule._ID}] Ejecutando limpieza de datos previos en ORACLE", false, new Dictionary<string, string>() { { "Group", row_group } });
				try
				{
					//Eliminar tabla en ORACLE
					this.RecreateTable(max_years, dbOracle);
				}
				catch (Exception ex)
				{
					MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"[{schedule._ID}] Error al ejecutar limpieza de datos previos en ORACLE", true, new Dictionary<string, string>() { { "Group", row_group }, { "exception", ex.Message } });
				}
			}
			else
			{
				//Generar variables iniciales
				OsirisRecord.CreateBaseStructure(max_years);
			}


			MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"[{schedule._ID}] Obtener lista de registros para procesamiento ORACLE", false);

			//Obtener guías nuevas
			var guias = TFasecoldaCambiosGuia.GetList(row_group);

			//Obtener todos los modelos
			var models = TFasecoldaCambiosGuiaModelo.GetList(row_group);
			//Cargar diccionario de datos
			var models_dictionary = new Dictionary<int, List<TFasecoldaCambiosGuiaModelo>>();
			// Models are grouped by guide id. A failed Add is logged and that model is skipped.
			foreach (var model in models)
			{
				if (!models_dictionary.ContainsKey(model._ID_FasecoldaCambiosGuia))
					models_dictionary[model._ID_FasecoldaCambiosGuia] = new List<TFasecoldaCambiosGuiaModelo>();
				try
				{ 
					models_dictionary[model._ID_FasecoldaCambiosGuia].Add(model);
				}
				catch (Exception ex)
				{
					MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"[{schedule._ID}] Memory Error. Error al agregar modelo a diccionario de guía.",
						true, new Dictionary<string, string>() { { "Group", row_group }, { "exception", ex.Message } });
				}
			}
			MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"[{schedule._ID}] Procesando {guias.Length} registros", false);
			int count = 0;
			var localGuides = new List<TFasecoldaCambiosGuia>();
			var localOsirisRecords = new List<OsirisRecord>();
			foreach (var guia in guias)
			{
				var registro = new OsirisRecord();
				// f_registro holds the local creation time. f_parcial is "SI" for an incremental
				// run and "NO" after a clear.
				registro.Field("f_registro", Configurations.getLocalDate(guia._DCreated).ToString("dd/MM/yyyy HH:mm:ss"));
				var parcial = !clear_before ? "SI" : "NO";
				registro.Field("f_parcial", parcial);

				//Propiedades embebidas en guia
				registro.Field("f_novedad", guia._Field_novedad);
				registro.Field("f_marca", guia._Field_marca);
				registro.Field("f_clase", guia._Field_clase);
				registro.Field("f_codigo", guia._Field_codigo);
				registro.Field("f_homolocodigo", guia._Field_homoloCodigo);
				registro.Field("f_referencia1", guia._Field_referenciaUno);
				registro.Field("f_referencia2", guia._Field_referenciaDos);
				registro.Field("f_referencia3", guia._Field_referenciaTres);
				registro.Field("f_peso", guia._Field_peso);
				registro.Field("f_idservicio", guia._Field_servicioId);
				registro.Field("f_servicio", guia._Field_servicio);
				registro.Field("f_bcpp", guia._Field_bcpp);
				registro.Field("f_importado", guia._Field_importadoMostrar);
				registro.Field("f_potencia", guia._Field_potencia);
				registro.Field("f_tipocaja", guia._Field_tipoCaja);
				registro.Field("f_cilindraje", guia._Field_cilindraje);
				registro.Field("f_nacionalidad", guia._Field_nacionalidad);
				registro.Field("f_capacidadpasajeros", guia._Field_capacidadPasajeros);
				registro.Field("f_capacidadcarga", guia._Field_capacidadCarga);
				registro.Field("f_puertas", guia._Field_puertas);
				registro.Field("f_aireacondicionado", guia._Field_aireAcondicionadoMostrar);
				registro.Field("f_ejes", guia._Field_ejes);
				registro.Field("f_estado", guia._Field_estadoId);
				registro.Field("f_combustible", guia._Field_combustible);
				registro.Field("f_transmision", guia._Field_transmision);
				registro.Field("f_um", guia._Field_um);
				registro.Field("f_pesocategoria", guia._Field_pesoCategoria);


				//Propiedades de modelos
				if (models_dictionary.ContainsKey(guia._ID))
				{
					foreach (var model in models_dictionary[guia._ID])
					{
						// Used values go to f_{year} and new values to f_{year}_Nuevo. For a year
						// older than maxYear, a used value goes to f_{year}. A new value goes
						// there only when guia._Field_um is true, and otherwise it is dropped.
						var modelA = $"f_{model._Model}";
						var modelC = $"f_{model._Model}_Nuevo";
						if (model._Model >= maxYear && model._Model <= lastYear)
						{
							if(model._estado == USADO)
							{
								registro.Model(modelA, model._valor);
							}
							else
							{
								registro.Model(modelC, model._valor);
							}							
						}
						else if(model._Model <= lastYear && model._estado == USADO)
						{
							registro.Model(modelA, model._valor);
						}
						else if (model._Model == lastYear && !registro.Exist(modelA))
						{
							registro.Model(modelA, model._valor);
						}
						else if(model._Model == lastYear)
						{
							//Si es último año y viene de nuevo, va a C
							if(model._estado == USADO)
							{
								registro.Model(modelA, model._valor);
							}
							else
							{
								registro.Model(modelC, model._valor);
							}

							if (guia._Field_um && model._estado == USADO)
							{
								registro.Model(modelA, model._valor);
								registro.Model(modelC, model._valor);
							}							
						}
						else if (model._estado == USADO || (model._estado == NUEVO && guia._Field_um))
						{
							//Modelo es menor, viejo y no se encontró que sea nuevo
							registro.Model(modelA, model._valor);
						}
					}
				}

				++count;

				//Registrar guías, no registros
				guia._ProcState = 1;
				//Separar datos en partes
				localGuides.Add(guia);
				// The two lists are filled and cleared together, so each batch of records matches
				// its guides one to one.
				localOsirisRecords.Add(registro);

				//Cargar la información por bloques de 10
				if (count % 10 == 0)
				{
					// Example: 23 guides give two batches of 10 here and a final batch of 3 below.
					// ExecuteOnOracle finishes its Update_Massive before the lists are cleared.
					ExecuteOnOracle(max_years, dbOracle, row_group, localOsirisRecords, localGuides);
					//Vaciar
					localGuides.Clear();
					localOsirisRecords.Clear();
				}
			}

			//Ejecutar los que falten
			if (localOsirisRecords.Count > 0)
			{
				ExecuteOnOracle(max_years, dbOracle, row_group, localOsirisRecords, localGuides);
			}
			MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"Procesamiento ORACLE finalizado", false);
		}
		#endregion

		/// <summary>
		/// Eliminar tabla en ORACLE
		/// </summary>
		/// <param name="dbOracle">Conección a base de datos ORACLE</param>
		private void RecreateTable(int max_years, DBOracle dbOracle)
		{
			//Eliminar y crear la tabla en ORACLE
			if (use_droptable)
			{
				// A failed DROP, for example when the table does not exist, is only logged. A
				// failed CREATE propagates to ProcessOnOsiris, which logs it.
				try
				{
					MainController.WriteLog("FasecoldaInfo.RecreateTable()", "Eliminando Table [" + oracle_table + "] en ORACLE", false);
					dbOracle.Execute("DROP TABLE " + oracle_table);
					MainController.WriteLog("FasecoldaInfo.RecreateTable()", "Table [" + oracle_table + "] eliminada", false);
				}
				catch (Exception ex)
				{
					MainController.WriteLog("FasecoldaInfo.RecreateTable()", "Error al eliminar Table [" + oracle_table + "]", true, new Dictionary<string, string>() { { "exception", ex.Message } });
				}
				MainController.WriteLog("FasecoldaInfo.RecreateTable()", $"Creando Table [{oracle_table}] en ORACLE. MaxYears:{max_years}", false);
				dbOracle.Execute("CREATE TABLE " + oracle_table + "(" + OsirisRecord.CreateTableFields(max_years) + ")");
				MainController.WriteLog("FasecoldaInfo.RecreateTable()", $"Table [{oracle_table}] creada. MaxYears:{max_years}", false);
			}
			else
			{
				try
				{
					MainController.WriteLog("FasecoldaInfo.RecreateTable()", "Eliminando Información [" + oracle_table + "] en ORACLE. Se mantiene estructura", false);
					// DELETE keeps the existing columns, so this mode does not add new year
					// columns.
					dbOracle.Execute("DELETE FROM " + oracle_table);
					MainController.WriteLog("FasecoldaInfo.RecreateTable()", "Información en Table [" + oracle_table + "] eliminada", false);
				}
				catch (Exception ex)
				{
					MainController.WriteLog("FasecoldaInfo.RecreateTable()", "Error al eliminar Información en Table [" + oracle_table + "]", true, new Dictionary<string, string>() { { "exception", ex.Message } });
				}
			}
		}
		/// <summary>
		/// Consultar si existe el último modelo de datos
		/// </summary>
		/// <param name="dbOracle">Conección a base de datos ORACLE</param>
		/// <returns>Retorna si existe</returns>
		private bool ExistMaxYearColumn(int max_years, DBOracle dbOracle)
		{
			// Quotes in the table name are doubled. Oracle stores unquoted names in uppercase, so
			// oracle_table has to match the stored case.
			var query = $"SELECT COUNT(*) AS COUNT FROM ALL_TAB_COLUMNS WHERE TABLE_NAME = '{oracle_table?.Replace("'", "''")}' AND COLUMN_NAME = 'F_{max_years}'";
			// exist starts as true, so a failed query counts as "present" and does not force a
			// clear.
			bool exist = true;
			try
			{
				MainController.WriteLog("FasecoldaInfo.ExistMaxYearColumn()", $"Verificando existencia de Table [{oracle_table}].[F_{max_years}] en ORACLE", false);
				exist = dbOracle.GetInt(query) > 0;
				MainController.WriteLog("FasecoldaInfo.ExistMaxYearColumn()", $"Table [{oracle_table}].[F_{max_years}] {(exist ? "EXISTE" : "NO EXISTE")}", false);
			}
			catch (Exception ex)
			{
				MainController.WriteLog("FasecoldaInfo.ExistMaxYearColumn()", $"Error al consultar existencia de  Table [{oracle_table}].[F_{max_years}]", true, new Dictionary<string, string>() { { "exception", ex.Message } });
			}
			return exist;
		}

		private void ExecuteOnOracle(int max_years, DBOracle dbOracle, string row_group, List<OsirisRecord> list, List<TFasecoldaCambiosGuia> guide_to_update)
		{
			MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"[{schedule._ID}] Lanzando guardado en ORACLE", false);

			// The base structure for max_years is rebuilt before ListTableFields is read.
			OsirisRecord.CreateBaseStructure(max_years);

			StringBuilder records = new StringBuilder();
			for (int i = 0; i < list.Count; i++)
			{
				// Each record contributes its v_record(i) text, indexed by its position in the
				// batch.
				records.Append(list[i].v_record(i)).Append("\n");
			}
			StringBuilder setValues = new StringBuilder();
			StringBuilder queryFieldList = new StringBuilder();
			StringBuilder queryValueList = new StringBuilder();
			foreach (var field in OsirisRecord.ListTableFields)
			{
				// The UPDATE keeps an existing column when the new value is null. In Oracle '' is
				// null, so the INSERT stores nulls for missing values. The "--END--" marker lets
				// the final Replace remove the trailing comma.
				setValues.Append($"\n{field} = NVL(v_records(i).{field}, {field}),");
				queryFieldList.Append($"{field},");
				queryValueList.Append($"\nNVL(v_records(i).{field}, ''),");
			}
			setValues.Append("--END--");
			queryFieldList.Append("--END--");
			queryValueList.Append("--END--");
			string query = string.Empty;
			try
			{
				// Each record updates the row with the same f_codigo, and a row is inserted only
				// when nothing was updated. A second record with the same f_codigo in a batch
				// therefore updates the row the first one inserted. The whole batch commits once
				// at the end.
				query = $@"DECLARE
	TYPE t_record_type IS RECORD ({OsirisRecord.CreateTableFields(max_years)});
	TYPE t_records_type IS TABLE OF t_record_type INDEX BY BINARY_INTEGER;
	v_records t_records_type;
	v_count NUMBER;
BEGIN
{records}

FOR i IN v_records.FIRST .. v_records.LAST LOOP
UPDATE {oracle_table} SET{setValues.Replace(",--END--", string.Empty)}
WHERE f_codigo = v_records(i).f_codigo;

IF SQL%ROWCOUNT = 0 THEN
INSERT INTO {oracle_table}({queryFieldList.Replace(",--END--", string.Empty)})
VALUES ({queryValueList.Replace(",--END--", string.Empty)});
END IF;
END LOOP;
COMMIT;
END;";

				int rows = dbOracle.Execute(query);
				foreach (var g in guide_to_update)
				{
					// Guides become 2 only after the whole block succeeds. Any exception marks the
					// whole batch as 3 and logs the query.
					g._ProcState = 2;
				}
				MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"Guardado en ORACLE existoso. {rows} rows changed", false);
			}
			catch (Exception ex)
			{
				foreach (var g in guide_to_update)
				{
					g._ProcState = 3;
				}
				MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"[{schedule._ID}] Error al guardar modelos de Guia en OSIRIS", true, new Dictionary<string, string>() { { "Group", row_group }, { "exception", ex.Message }, { "query", query } });
			}
			finally
			{
				try
				{
					//Registrar guías no solo registros.
					TableBase.Update_Massive(guide_to_update.ToArray());
				}
				catch (Exception ex)
				{
					MainController.WriteLog("FasecoldaInfo.ProcessOnOsiris()", $"[{schedule._ID}] Error en TFasecoldaCambiosGuia.Update_Massive", true, new Dictionary<string, string>() { { "Count", $"{guide_to_update.Count}" }, { "exception", ex.Message } });
				}
			}
		}
	}
}
