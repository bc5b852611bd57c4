using System;
using AppEngine;
using AppEngine.Data;
using AppEngine.Data.Dao;
using AppEngine.Data.Dao.dbengine;
using AppEngine.AppException;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
namespace Galterex.Process.Data.Dao
{
	/// <summary>
	/// Clase abstracta que representa el acceso a la tabla FasecoldaCambiosGuiaModelo.
	/// </summary>
	public abstract class TableFasecoldaCambiosGuiaModelo : TableBase
	{
		#region Campos

		private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
		private int ID;
		private System.DateTime DCreated;
		private int ID_FasecoldaCambiosGuia;
		private string RowGroup;
		private int Model;
		private long valorModeloId;
		private int codigoId;
		private string modelo;
		private double valor;
		private string estado;
		private int modeloId;
		private int estadoId;
		public const string TABLE_NAME = "FasecoldaCambiosGuiaModelo";
		private bool PartialContent = false;
		private List<int> EditableFields = new List<int>(12);
		private StringBuilder SQL = null;

		#endregion
		#region Propiedades

		/// <value>Propiedad que expone el campo <see cref="ID"/> de la clase</value>
		public virtual int _ID
		{
			get
			{
				// For a partially loaded object, a field is readable only if the query selected it
				// or it was set afterwards.
				if (PartialContent && !EditableFields.Contains ((int)Fields.ID)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return ID;
			}
		}

		/// <value>Propiedad que expone el campo <see cref="DCreated"/> de la clase</value>
		public virtual System.DateTime _DCreated
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.DCreated)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return DCreated;
			}
			set
			{
				DCreated = value;
				// Every set marks the field for the next Update_Query; duplicates in the list are
				// harmless because only Contains is checked.
				EditableFields.Add((int)Fields.DCreated);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="ID_FasecoldaCambiosGuia"/> de la clase</value>
		public virtual int _ID_FasecoldaCambiosGuia
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.ID_FasecoldaCambiosGuia)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return ID_FasecoldaCambiosGuia;
			}
			set
			{
				ID_FasecoldaCambiosGuia = value;
				EditableFields.Add((int)Fields.ID_FasecoldaCambiosGuia);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="RowGroup"/> de la clase</value>
		public virtual string _RowGroup
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.RowGroup)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return RowGroup;
			}
			set
			{
				RowGroup = value;
				EditableFields.Add((int)Fields.RowGroup);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="Model"/> de la clase</value>
		public virtual int _Model
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.Model)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return Model;
			}
			set
			{
				Model = value;
				EditableFields.Add((int)Fields.Model);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="valorModeloId"/> de la clase</value>
		public virtual long _valorModeloId
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.valorModeloId)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return valorModeloId;
			}
			set
			{
				valorModeloId = value;
				EditableFields.Add((int)Fields.valorModeloId);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="codigoId"/> de la clase</value>
		public virtual int _codigoId
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.codigoId)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return codigoId;
			}
			set
			{
				codigoId = value;
				EditableFields.Add((int)Fields.codigoId);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="modelo"/> de la clase</value>
		public virtual string _modelo
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.modelo)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return modelo;
			}
			set
			{
				modelo = value;
				EditableFields.Add((int)Fields.modelo);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="valor"/> de la clase</value>
		public virtual double _valor
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.valor)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return valor;
			}
			set
			{
				valor = value;
				EditableFields.Add((int)Fields.valor);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="estado"/> de la clase</value>
		public virtual string _estado
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.estado)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return estado;
			}
			set
			{
				estado = value;
				EditableFields.Add((int)Fields.estado);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="modeloId"/> de la clase</value>
		public virtual int _modeloId
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.modeloId)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return modeloId;
			}
			set
			{
				modeloId = value;
				EditableFields.Add((int)Fields.modeloId);
			}
		}

		/// <value>Propiedad que expone el campo <see cref="estadoId"/> de la clase</value>
		public virtual int _estadoId
		{
			get
			{
				if (PartialContent && !EditableFields.Contains ((int)Fields.estadoId)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
				return estadoId;
			}
			set
			{
				estadoId = value;
				EditableFields.Add((int)Fields.estadoId);
			}
		}

		#endregion
		#region Metodos

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public TableFasecoldaCambiosGuiaModelo() : base(TABLE_NAME)
		{
			// ID 0 means "not stored yet": Save inserts, while GetByID and DeleteThis do nothing.
			ID = 0;
		}

		/// <summary>
		/// Constructor de la clase que carga la fila con el identificador indicado.
		/// </summary>
		public TableFasecoldaCambiosGuiaModelo(int _ID) : this()
		{
			this.GetByID(_ID);
		}

		/// <summary>
		/// Constructor de la clase a partir de una instancia anterior de la misma clase
		/// </summary>
		public TableFasecoldaCambiosGuiaModelo(TableFasecoldaCambiosGuiaModelo e) : this()
		{
			// Copies the values only. The copy starts with no edited fields and as full content,
			// so its next Save writes every column.
			this.ID = e.ID;
			this.DCreated = e.DCreated;
			this.ID_FasecoldaCambiosGuia = e.ID_FasecoldaCambiosGuia;
			this.RowGroup = e.RowGroup;
			this.Model = e.Model;
			this.valorModeloId = e.valorModeloId;
			this.codigoId = e.codigoId;
			this.modelo = e.modelo;
			this.valor = e.valor;
			this.estado = e.estado;
			this.modeloId = e.modeloId;
			this.estadoId = e.estadoId;
		}

		/// <value>Propiedad estatica que devuelve el nombre completo del campo indicado</value>
		[DebuggerNonUserCode()]
		public static string FieldName(Fields Field) { return FullFieldNames[(int)Field]; } private static readonly string[] FullFieldNames = new string[] {
													    "FasecoldaCambiosGuiaModelo.ID",
													    "FasecoldaCambiosGuiaModelo.DCreated",
													    "FasecoldaCambiosGuiaModelo.ID_FasecoldaCambiosGuia",
													    "FasecoldaCambiosGuiaModelo.RowGroup",
													    "FasecoldaCambiosGuiaModelo.Model",
													    "FasecoldaCambiosGuiaModelo.valorModeloId",
													    "FasecoldaCambiosGuiaModelo.codigoId",
													    "FasecoldaCambiosGuiaModelo.modelo",
													    "FasecoldaCambiosGuiaModelo.valor",
													    "FasecoldaCambiosGuiaModelo.estado",
													    "FasecoldaCambiosGuiaModelo.modeloId",
													    "FasecoldaCambiosGuiaModelo.estadoId"
													};
		
		/// <summary>
		/// Builds a new TableInfo on every access.
		/// </summary>
		[DebuggerNonUserCode()]
		public static TableInfo TableInformation 
		{
			get { return new TableInfo(TABLE_NAME); }
		}

		/// <summary>
		/// Metodo estático para obtener una instancia de la clase <see cref="TableFasecoldaCambiosGuiaModelo"/>
		/// </summary>
		public static TableFasecoldaCambiosGuiaModelo GetInstance()
		{
			// The base class is abstract, so instances come from this private subclass.
			return new TableFasecoldaCambiosGuiaModelo.iTableFasecoldaCambiosGuiaModelo();
		}
		
		/// <summary>
		/// Metodo estático para obtener una instancia de la clase <see cref="TableFasecoldaCambiosGuiaModelo"/>, con los datos de la fila indicada
		/// </summary>
		public static TableFasecoldaCambiosGuiaModelo GetInstance(int ID)
		{
			return new TableFasecoldaCambiosGuiaModelo.iTableFasecoldaCambiosGuiaModelo(ID);
		}

		/// <summary>
		/// Metodo estático para crear arrays de las clases heredadas a partir de una query
		/// </summary>
		protected static TableInherited[] _GetArray <TableInherited>(QueryBuilder query) where TableInherited : TableFasecoldaCambiosGuiaModelo
		{
			return _GetArray<TableInherited>(query.GetDataTable());
		}
		
		/// <summary>
		/// Metodo estático para crear arrays de las clases heredadas a partir de un dataTable
		/// </summary>
		protected static TableInherited[] _GetArray <TableInherited>(DataTable T) where TableInherited : TableFasecoldaCambiosGuiaModelo
		{
			int len = T.Rows.Count;
			if (len <= 0) return new TableInherited[0];
			
			TableFasecoldaCambiosGuiaModelo temp;
			int i = 0;
			TableInherited[] R = new TableInherited[len];
			TableFasecoldaCambiosGuiaModelo source = (TableFasecoldaCambiosGuiaModelo)System.Activator.CreateInstance(typeof(TableInherited));
			// The "partial" and "fields" extended properties mark a query that selected only some
			// columns; those columns become the only readable ones on each row object.
			bool partialContent = T.ExtendedProperties.Contains("partial");
			int[] FNI;

			if (!partialContent) FNI = new int[0];
			else
			{
				Enum[] FN = (Enum[])T.ExtendedProperties["fields"];
				int FNL = FN.Length;
				FNI = new int[FNL];
				// GetHashCode on an int-backed enum returns its numeric value, which matches the
				// (int)Fields casts used elsewhere.
				for (i = 0; i < FNL; i++) FNI[i] = FN[i].GetHashCode();
				i = 0;
			}

			foreach (DataRow Row in T.Rows )
			{
				// Each row is a shallow copy of one prototype, which avoids a reflective
				// construction per row. Copies share the prototype's EditableFields and SQL
				// builder unless they are replaced below.
				temp = (TableFasecoldaCambiosGuiaModelo)source.MemberwiseClone();
				
			    
			    // Columns are read by position, so the table's column order must match the Fields
			    // enum. A NULL in the database makes these casts throw.
			    temp.ID = (int)Row[0];
			    temp.DCreated = (System.DateTime)Row[1];
			    temp.ID_FasecoldaCambiosGuia = (int)Row[2];
			    temp.RowGroup = (string)Row[3];
			    temp.Model = (int)Row[4];
			    temp.valorModeloId = (System.Int64)Row[5];
			    temp.codigoId = (int)Row[6];
			    temp.modelo = (string)Row[7];
			    temp.valor = (System.Double)Row[8];
			    temp.estado = (string)Row[9];
			    temp.modeloId = (int)Row[10];
			    temp.estadoId = (int)Row[11];
				temp.PartialContent = partialContent;
				if (partialContent)
				{
					// Each partial row receives its own list, so marking a field on one row never
					// affects the others.
					temp.EditableFields = new List<int>();
					temp.EditableFields.AddRange(FNI);
				}
			    
				// The double cast through object is required because the compiler cannot convert
				// the base type to the generic parameter directly.
				R[i++] = (TableInherited)(object)temp;
			}
			T.Dispose();
			return R;
		}
		
		/// <summary>
		/// Metodo almacenado para obtener la primera fila encontrada, de acuerdo al filtro dado, en una clase heredada
		/// </summary>
		protected static TableInherited _GetFirst <TableInherited>(DataTable T) where TableInherited : TableFasecoldaCambiosGuiaModelo
		{
			TableFasecoldaCambiosGuiaModelo r = (TableFasecoldaCambiosGuiaModelo)System.Activator.CreateInstance(typeof(TableInherited));
			// No matching row yields a default instance with ID 0, not null; Save on it inserts.
			if (T.Rows.Count <= 0)
				return (TableInherited)(object)r;
			DataRow R = T.Rows[0];

			
			r.ID = (int)R[0];
		    r.DCreated = (System.DateTime)R[1];
		    r.ID_FasecoldaCambiosGuia = (int)R[2];
		    r.RowGroup = (string)R[3];
		    r.Model = (int)R[4];
		    r.valorModeloId = (System.Int64)R[5];
		    r.codigoId = (int)R[6];
		    r.modelo = (string)R[7];
		    r.valor = (System.Double)R[8];
		    r.estado = (string)R[9];
		    r.modeloId = (int)R[10];
		    r.estadoId = (int)R[11];

			r.PartialContent = T.ExtendedProperties.Contains("partial");
			if (r.PartialContent)
			{
				Enum[] FN = (Enum[])T.ExtendedProperties["fields"];
				r.EditableFields = new List<int>();
				foreach (Enum e in FN) r.EditableFields.Add(e.GetHashCode());
			}

			T.Dispose();
		    return (TableInherited)(object)r;
		}
		
		/// <summary>
		/// Metodo estático para obtener la máxima longitud permitida en el campo indicado.
		/// En caso de no existir la restricción de longitud en el campo, se devuelve un valor negativo
		/// </summary>
		public static int GetMaxLength(Fields Field)
		{
			// Limits are in characters and should match the column sizes; fields without a text
			// limit return -1.
			switch(Field)
			{
				case Fields.RowGroup:
					return 48;
				case Fields.modelo:
					return 4;
				case Fields.estado:
					return 16;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Metodo heredado para obtener los datos de un registro en particular
		/// </summary>
		public override void GetByID(int _ID)
		{
			// ID is assigned before the check, so an ID of zero or less leaves the object marked
			// as new without touching the database.
			ID = _ID;
			if (ID <= 0) return;

			if (SQL == null) SQL = new StringBuilder();
			string SQLCode = string.Empty;
			// The builder is per instance and shared with memberwise clones; the lock keeps
			// concurrent builds on it from interleaving.
			lock (SQL)
			{
				SQL.Clear()
					.Append("SELECT * FROM FasecoldaCambiosGuiaModelo")
					.Append(" WHERE ID = ")
					.Append(_ID);
				SQLCode = SQL.ToString();
			}
		

			using (DataTable T = SQLOperations.GetData(SQLCode))
			{
				if (T.Rows.Count > 0)
				{
					DataRow Row = T.Rows[0];
					
				    DCreated = (System.DateTime)Row[1];
				    ID_FasecoldaCambiosGuia = (int)Row[2];
				    RowGroup = (string)Row[3];
				    Model = (int)Row[4];
				    valorModeloId = (System.Int64)Row[5];
				    codigoId = (int)Row[6];
				    modelo = (string)Row[7];
				    valor = (System.Double)Row[8];
				    estado = (string)Row[9];
				    modeloId = (int)Row[10];
				    estadoId = (int)Row[11];
				}
				else
				{
					// ID is reset so that a caller who catches the exception holds an object that
					// Save will insert.
					ID = 0;
					throw new DBNotFoundException("No existe un elemento TableFasecoldaCambiosGuiaModelo con ID: " + _ID.ToString(), TABLE_NAME);
				}
			}
		}

		/// <summary>
		/// Metodo heredado para guardar los campos de la clase en la fila actual
		/// </summary>
		protected override string Update_Query()
		{
			if (SQL == null) SQL = new StringBuilder();
			string SQLCode = string.Empty;
			lock (SQL)
			{
				SQL.Clear();
				SQL.Append("UPDATE FasecoldaCambiosGuiaModelo SET ");
				// Edits are tracked, so only the touched columns are written; a partial object
				// with nothing edited would produce "SET  WHERE", which is invalid.
				if (PartialContent || EditableFields.Count > 0)
				{
					int i = 0;
					
					// i tracks whether a column was already written, so every SET item after the
					// first is preceded by a comma.
					if (EditableFields.Contains((int)Fields.DCreated)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.DCreated = '").Append(DCreated.ToString(setDateTimeFormat)).Append("'");
					if (EditableFields.Contains((int)Fields.ID_FasecoldaCambiosGuia)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.ID_FasecoldaCambiosGuia = ").Append(ID_FasecoldaCambiosGuia);
					if (EditableFields.Contains((int)Fields.RowGroup)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.RowGroup = '").Append(RowGroup.Replace("'", "''")).Append("'");
					if (EditableFields.Contains((int)Fields.Model)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.Model = ").Append(Model);
					if (EditableFields.Contains((int)Fields.valorModeloId)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.valorModeloId = ").Append(valorModeloId);
					if (EditableFields.Contains((int)Fields.codigoId)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.codigoId = ").Append(codigoId);
					if (EditableFields.Contains((int)Fields.modelo)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.modelo = '").Append(modelo.Replace("'", "''")).Append("'");
					// F50 writes the double without exponent notation, and trimming the trailing
					// zeros keeps the literal short. For example, 2.5 becomes 2.5 followed by
					// zeros, trimmed back to 2.5. A whole number keeps its trailing dot, as in 3.
					// for 3.
					if (EditableFields.Contains((int)Fields.valor)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.valor = ").Append(valor.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] {'0'}));
					if (EditableFields.Contains((int)Fields.estado)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.estado = '").Append(estado.Replace("'", "''")).Append("'");
					if (EditableFields.Contains((int)Fields.modeloId)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.modeloId = ").Append(modeloId);
					if (EditableFields.Contains((int)Fields.estadoId)) SQL.Append((i++ > 0 ? ", " : string.Empty)).Append("FasecoldaCambiosGuiaModelo.estadoId = ").Append(estadoId);
				}
				else
				{
					// Full write used when no field was marked, as for a freshly loaded row; every
					// column is overwritten, and a null string field throws here.
					SQL.Append("FasecoldaCambiosGuiaModelo.DCreated = '").Append(DCreated.ToString(setDateTimeFormat)).Append("',");
					SQL.Append("FasecoldaCambiosGuiaModelo.ID_FasecoldaCambiosGuia = ").Append(ID_FasecoldaCambiosGuia).Append(",");
					SQL.Append("FasecoldaCambiosGuiaModelo.RowGroup = '").Append(RowGroup.Replace("'", "''")).Append("',");
					SQL.Append("FasecoldaCambiosGuiaModelo.Model = ").Append(Model).Append(",");
					SQL.Append("FasecoldaCambiosGuiaModelo.valorModeloId = ").Append(valorModeloId).Append(",");
					SQL.Append("FasecoldaCambiosGuiaModelo.codigoId = ").Append(codigoId).Append(",");
					SQL.Append("FasecoldaCambiosGuiaModelo.modelo = '").Append(modelo.Replace("'", "''")).Append("',");
					SQL.Append("FasecoldaCambiosGuiaModelo.valor = ").Append(valor.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] {'0'})).Append(",");
					SQL.Append("FasecoldaCambiosGuiaModelo.estado = '").Append(estado.Replace("'", "''")).Append("',");
					SQL.Append("FasecoldaCambiosGuiaModelo.modeloId = ").Append(modeloId).Append(",");
					SQL.Append("FasecoldaCambiosGuiaModelo.estadoId = ").Append(estadoId).Append(" ");
				}
				SQL.Append(" WHERE ID = ")
					.Append(ID)
					.Append(";");
				SQLCode = SQL.ToString();
			}
			return SQLCode;
		}
		
		/// <summary>
		/// Metodo heredado para guardar los campos de la clase en la fila actual,
		/// o crea una nueva y escribe los datos si aún no existe
		/// </summary>
		public override void Save()
		{
			// Objects that have never been stored are inserted instead of updated.
			if (ID <= 0)
			{
				SaveNew();
				return;
			}

			string SQLCode = Update_Query();
			try
			{
				SQLOperations.ExeCommand(SQLCode);
			}
			catch (SqlException exc)
			{
				throw new DBSQLException(TABLE_NAME, SQLCode, exc);
			}
			catch (Exception exc)
			{
				throw new DBSQLException(TABLE_NAME, SQLCode, exc);
			}
		}

		/// <summary>
		/// Metodo heredado para obtener la consulta que inserta los campos de la clase en una nueva fila
		/// </summary>
		/// <param name="OmitDeclareStatements">Indica si se debe omitir la declaración de las variables en la consulta</param>
		protected override string SaveNew_Query(bool OmitDeclareStatements)
		{
			if (SQL == null) SQL = new StringBuilder();
			string SQLCode = string.Empty;
			lock (SQL)
			{
				SQL.Clear();
				// With OmitDeclareStatements the caller must declare @ID itself, so several
				// inserts can share a single batch.
				SQL.Append(!OmitDeclareStatements ? "DECLARE @ID INT;" : string.Empty)
					.Append("SELECT @ID = NEXT VALUE FOR FasecoldaCambiosGuiaModelo_ID; INSERT INTO FasecoldaCambiosGuiaModelo ")
					.Append("(FasecoldaCambiosGuiaModelo.ID, FasecoldaCambiosGuiaModelo.DCreated, FasecoldaCambiosGuiaModelo.ID_FasecoldaCambiosGuia, FasecoldaCambiosGuiaModelo.RowGroup, FasecoldaCambiosGuiaModelo.Model, FasecoldaCambiosGuiaModelo.valorModeloId, FasecoldaCambiosGuiaModelo.codigoId, FasecoldaCambiosGuiaModelo.modelo, FasecoldaCambiosGuiaModelo.valor, FasecoldaCambiosGuiaModelo.estado, FasecoldaCambiosGuiaModelo.modeloId, FasecoldaCambiosGuiaModelo.estadoId) VALUES(")
					.Append("@ID")
					.Append(",")
					.Append("'").Append(DCreated.ToString(setDateTimeFormat)).Append("'")
					.Append(",")
					.Append(ID_FasecoldaCambiosGuia)
					.Append(",")
					.Append("'").Append(Value(RowGroup)).Append("'")
					.Append(",")
					.Append(Model)
					.Append(",")
					.Append(valorModeloId)
					.Append(",")
					.Append(codigoId)
					.Append(",")
					.Append("'").Append(Value(modelo)).Append("'")
					.Append(",")
					.Append(valor.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] {'0'}))
					.Append(",")
					.Append("'").Append(Value(estado)).Append("'")
					.Append(",")
					.Append(modeloId)
					.Append(",")
					.Append(estadoId)
					.Append(");");
				SQLCode = SQL.ToString();
			}
			return SQLCode;
		}

		/// <summary>
		/// Metodo heredado para guardar los datos de la clase en una nueva fila de la tabla correspondiente
		/// </summary>
		public override void SaveNew()
		{
			// An insert needs every column, so objects loaded with a subset are refused.
			if (PartialContent) throw new QueryException (TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database", string.Empty);

			string SQLCode = SaveNew_Query(false);
			SQLCode += "SELECT @ID;";
			bool FixID = false;
			while (true)
			{
				try 
				{
					// The batch ends with SELECT @ID, so the scalar returned is the ID taken from
					// the sequence, and ID is set only when the insert succeeds.
					ID = (int)SQLOperations.GetUniqueValue(SQLCode);
					return;
				}
				catch (SqlException exc) 
				{
					if (!FixID)
					{
						FixID = true;
						bool duplicatedKey = false;
						// The insert is retried at most once, and only when some exception in the
						// inner chain mentions PRIMARY KEY; a second failure of any kind is
						// wrapped and thrown.
						for (Exception e = exc; e != null && !duplicatedKey; e = e.InnerException) duplicatedKey = e.Message.Contains("PRIMARY KEY");
						if (duplicatedKey) { FindNextIDAvailable(); continue; }
					}
					throw new DBSQLException(TABLE_NAME, SQLCode, exc);
				}
				catch (Exception exc)
				{
					if (!FixID)
					{
						FixID = true;
						bool duplicatedKey = false;
						for (Exception e = exc; e != null && !duplicatedKey; e = e.InnerException) duplicatedKey = e.Message.Contains("PRIMARY KEY");
						if (duplicatedKey) { FindNextIDAvailable(); continue; }
					}
					throw new DBSQLException(TABLE_NAME, SQLCode, exc);
				}
			}
		}
		
		/// <summary>
		/// Metodo heredado para borrar la fila que coincide con el identificador actual de la clase
		/// </summary>
		public override void DeleteThis()
		{
		    if (ID <= 0) return;

		    if (SQL == null) SQL = new StringBuilder();
		    string SQLCode = string.Empty;
		    lock (SQL)
		    {
		        SQL.Clear()
		            .Append("DELETE FROM FasecoldaCambiosGuiaModelo WHERE ID = ")
		            .Append(ID);
		        SQLCode = SQL.ToString();
		    }
		
		    try
		    {
		        SQLOperations.ExeCommand(SQLCode);
		    }
		    catch (SqlException exc)
		    {
		        throw new DBSQLException(TABLE_NAME, SQLCode, exc);
		    }
		    catch (Exception exc)
		    {
		        throw new DBSQLException(TABLE_NAME, SQLCode, exc);
		    }
		}
		
		/// <summary>
		/// Metodo heredado para obtener los valores de la clase actual en un arreglo de Objetos
		/// </summary>		
		[DebuggerNonUserCode()]
		public override object[] GetThisAsArray()
		{
			return new object[] {
			    ID, 
			    DCreated, 
			    ID_FasecoldaCambiosGuia, 
			    RowGroup, 
			    Model, 
			    valorModeloId, 
			    codigoId, 
			    modelo, 
			    valor, 
			    estado, 
			    modeloId, 
			    estadoId};
		}
		
		/// <summary>
		/// Método público para asignación masiva de valores a los campos de la clase
		/// </summary>
		/// <param name="Field">Identificador del campo</param>
		/// <param name="Value">Valor a asignar</param>
		public override void SetValue(int Field, object Value)
		{
			SetValue((Fields)Field, Value);
		}

		public void SetValue(Fields Field, object Value)
		{
		    switch (Field)
		    {
		        case Fields.ID:
					// Accepts a boxed value of the exact type, or falls back to a string to parse;
					// any other type throws from the fallback. Setting ID this way also changes
					// which row Save targets.
					try { ID = (System.Int32)Value; EditableFields.Add((int)Fields.ID); }
					catch { ID = System.Int32.Parse((string)Value); EditableFields.Add((int)Fields.ID); }
		            break;
		        case Fields.DCreated:
					try { DCreated = (System.DateTime)Value; EditableFields.Add((int)Fields.DCreated); }
					catch { DCreated = System.DateTime.Parse((string)Value); EditableFields.Add((int)Fields.DCreated); }
		            break;
		        case Fields.ID_FasecoldaCambiosGuia:
					try { ID_FasecoldaCambiosGuia = (System.Int32)Value; EditableFields.Add((int)Fields.ID_FasecoldaCambiosGuia); }
					catch { ID_FasecoldaCambiosGuia = System.Int32.Parse((string)Value); EditableFields.Add((int)Fields.ID_FasecoldaCambiosGuia); }
		            break;
		        case Fields.RowGroup:
					try { RowGroup = (System.String)Value; EditableFields.Add((int)Fields.RowGroup); }
					catch { RowGroup = Value.ToString(); EditableFields.Add((int)Fields.RowGroup); }
		            break;
		        case Fields.Model:
					try { Model = (System.Int32)Value; EditableFields.Add((int)Fields.Model); }
					catch { Model = System.Int32.Parse((string)Value); EditableFields.Add((int)Fields.Model); }
		            break;
		        case Fields.valorModeloId:
					try { valorModeloId = (System.Int64)Value; EditableFields.Add((int)Fields.valorModeloId); }
					catch { valorModeloId = System.Int64.Parse((string)Value); EditableFields.Add((int)Fields.valorModeloId); }
		            break;
		        case Fields.codigoId:
					try { codigoId = (System.Int32)Value; EditableFields.Add((int)Fields.codigoId); }
					catch { codigoId = System.Int32.Parse((string)Value); EditableFields.Add((int)Fields.codigoId); }
		            break;
		        case Fields.modelo:
					try { modelo = (System.String)Value; EditableFields.Add((int)Fields.modelo); }
					catch { modelo = Value.ToString(); EditableFields.Add((int)Fields.modelo); }
		            break;
		        case Fields.valor:
					try { valor = (System.Double)Value; EditableFields.Add((int)Fields.valor); }
					catch { valor = System.Double.Parse((string)Value); EditableFields.Add((int)Fields.valor); }
		            break;
		        case Fields.estado:
					try { estado = (System.String)Value; EditableFields.Add((int)Fields.estado); }
					catch { estado = Value.ToString(); EditableFields.Add((int)Fields.estado); }
		            break;
		        case Fields.modeloId:
					try { modeloId = (System.Int32)Value; EditableFields.Add((int)Fields.modeloId); }
					catch { modeloId = System.Int32.Parse((string)Value); EditableFields.Add((int)Fields.modeloId); }
		            break;
		        case Fields.estadoId:
					try { estadoId = (System.Int32)Value; EditableFields.Add((int)Fields.estadoId); }
					catch { estadoId = System.Int32.Parse((string)Value); EditableFields.Add((int)Fields.estadoId); }
		            break;
		    }
		}

		protected void ForceUpdateField(Fields field)
		{
			int f = (int)field;
			// Marks a field for the selective UPDATE without changing its value. Fields already
			// marked pass even on partial objects.
			if (EditableFields.Contains(f)) return;
			if (PartialContent) throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME, string.Empty);
			EditableFields.Add(f);
		}
		
		
		/// <summary>
		/// Método que busca el siguiente ID libre en la tabla y reinicia la secuencia en ese valor
		/// </summary>
		private static void FindNextIDAvailable()
		{
			// Starts from the sequence's current value and walks upward to the first integer that
			// no row uses, then restarts the sequence there. For example, if current_value is 10
			// and rows 10, 11 and 13 exist, the first gap is 12 and the sequence restarts at 12.
			int ID = (int)SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'FasecoldaCambiosGuiaModelo_ID'");
			int[] nextIDs;

			//* Código para evitar ciclo infinito en caso de no encontrar
			//* números disponibles
			int attempts = 0;
			while (true)
			{ 
				//* Extrae los ids a partir de la posición indicada
				nextIDs = SQLOperations.GetIntArray(string.Format("SELECT TOP 1000 FasecoldaCambiosGuiaModelo.ID FROM FasecoldaCambiosGuiaModelo WHERE FasecoldaCambiosGuiaModelo.ID >= {0} ORDER BY FasecoldaCambiosGuiaModelo.ID", ID));
				// ID advances together with i, so a mismatch means ID is missing from the sorted
				// list and is free. A page of fewer than 1000 IDs holds the last rows, so past its
				// end ID is free too.
				for (int i = 0, l = nextIDs.Length; i < l || l < 1000; i++, ID++)
				{ 
					if (i < l && nextIDs[i] == ID) continue;
					// NO CACHE makes the restart take effect on the next NEXT VALUE FOR without a
					// cached range being handed out first.
					SQLOperations.ExeCommand(
						string.Format("ALTER SEQUENCE FasecoldaCambiosGuiaModelo_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", ID, int.MaxValue)
					);
					return; 
				}
				// When all 1000 fetched IDs are contiguous, ID has already moved past them, so the
				// next query continues from there. After a dozen full pages the method returns
				// without touching the sequence, and SaveNew then throws.
				if (attempts++ > 10) return;
			}
		}		
		
		#endregion
		#region Clases privadas

		private class iTableFasecoldaCambiosGuiaModelo : TableFasecoldaCambiosGuiaModelo
		{
			public iTableFasecoldaCambiosGuiaModelo() : base() {	}
			public iTableFasecoldaCambiosGuiaModelo(int _ID) : base(_ID) {	}
		}

		/// <summary>[Enum] Lista de campos de la clase</summary>
		public enum Fields : int
		{
			/// <summary>
			/// The order must match the column positions read by index and the entries in
			/// FullFieldNames.
			/// </summary>
			ID, 
			DCreated, 
			ID_FasecoldaCambiosGuia, 
			RowGroup, 
			Model, 
			valorModeloId, 
			codigoId, 
			modelo, 
			valor, 
			estado, 
			modeloId, 
			estadoId
		}
		
		#endregion
		#region Logica de campos

		/// <summary>Método interno para escapar las comillas simples de un texto</summary>
		[DebuggerNonUserCode()]
		private string Value(string val) { return string.IsNullOrEmpty(val) ? val : val.Replace ("'", "''"); }
		#endregion
	}
}
