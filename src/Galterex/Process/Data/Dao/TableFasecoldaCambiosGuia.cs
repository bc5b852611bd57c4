/*
 * Maps rows of the FasecoldaCambiosGuia table, 81 columns keyed by an integer ID, to objects and
 * writes them back as SQL text run through SQLOperations. Objects are filled by GetByID or from a
 * DataTable whose columns follow the Fields enum order, and a table marked "partial" yields
 * objects that may read only the listed fields. Setters and SetValue record field numbers in
 * EditableFields, which Update_Query turns into the SET list. Save updates when ID is positive;
 * otherwise SaveNew takes an id from a sequence, stores it, and after a first primary-key
 * collision resyncs the sequence and retries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Data.SqlClient;
using AppEngine.Data.Dao.dbengine;
using AppEngine.AppException;
using AppEngine.Data;

namespace Galterex.Process.Data.Dao {
    /// <summary>
    /// Class TableFasecoldaCambiosGuia
    /// This class contains TableFasecoldaCambiosGuia methods and properties
    ///
    /// Use:
    /// TableFasecoldaCambiosGuia.GetInstance().Save();
    /// </summary>
    public abstract class TableFasecoldaCambiosGuia : TableBase {
        
        /// <summary>
        /// Passed to the base constructor and to TableInfo, and carried by every DBSQLException and
        /// QueryException raised here. The SQL strings in this class spell the table name out on
        /// their own, so renaming the table means editing them as well as this constant.
        /// </summary>
        public const string TABLE_NAME = "FasecoldaCambiosGuia";
        /// <summary>
        /// Message shared by all 81 getters when a partial object is asked for a field it neither
        /// loaded nor had set.
        /// </summary>
        private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
        /// <summary>
        /// True when the object was loaded from a result set marked "partial". Its getters then
        /// throw for fields not listed in EditableFields, and SaveNew refuses it.
        /// </summary>
        private bool PartialContent = false;
        /// <summary>
        /// Field numbers, as in the Fields enum, that are known or have been changed. For a partial
        /// object they are the loaded fields. For a full object they are the fields that
        /// Update_Query writes. Entries may repeat, since only Contains is checked.
        /// </summary>
        private List<int> EditableFields = new List<int>(81);
        /// <summary>
        /// Created on first use and reused by every query builder in this instance. It also serves
        /// as the lock object.
        /// </summary>
        private StringBuilder SQL = null;
        /// <summary>
        /// Constructor
        /// </summary>
        public TableFasecoldaCambiosGuia() : base (TABLE_NAME) {
            // A fresh object starts with ID 0, which Save treats as not yet stored and routes to
            // SaveNew. All other fields keep their CLR defaults, so every string column is null
            // until it is loaded or set.
            ID = 0;
        }
        /// <summary>
        /// Loads the row at once. It throws DBNotFoundException when a positive id has no row.
        /// </summary>
        public TableFasecoldaCambiosGuia(int _ID) : this() {
            // Because this() runs first, EditableFields is empty and PartialContent is false at
            // this point. The loaded object is therefore full, and a later Save without edits
            // rewrites all columns.
            GetByID(_ID);
        }
        /// <summary>
        /// Copies every column value including ID. PartialContent and EditableFields are not
        /// copied, so the copy starts as a full object with no tracked edits, and Save on it
        /// rewrites every column.
        /// </summary>
        public TableFasecoldaCambiosGuia(TableFasecoldaCambiosGuia e) : this() {
            // Because ID is copied as well, Save on a copy of a stored row updates that same row
            // instead of inserting a new one. To insert the values as a new row, ID has to be set
            // to 0 first, for example through SetValue.
            ID = e.ID;
            // String fields are copied as references. Strings are immutable, so a later change to
            // either object replaces its own reference and does not show in the other.
            RowGroup = e.RowGroup;
            ID_FasecoldaSchedule = e.ID_FasecoldaSchedule;
            ProcState = e.ProcState;
            // DateTime is a value type, so the copy gets its own value. A source that was never
            // loaded or set passes DateTime.MinValue here.
            DCreated = e.DCreated;
            Field_id = e.Field_id;
            Field_ejes = e.Field_ejes;
            Field_consecutivo = e.Field_consecutivo;
            Field_codigo = e.Field_codigo;
            Field_cilindraje = e.Field_cilindraje;
            Field_importadoMostrar = e.Field_importadoMostrar;
            Field_peso = e.Field_peso;
            Field_pesoCategoria = e.Field_pesoCategoria;
            Field_potencia = e.Field_potencia;
            Field_capacidadPasajeros = e.Field_capacidadPasajeros;
            Field_capacidadCarga = e.Field_capacidadCarga;
            Field_puertas = e.Field_puertas;
            Field_aireAcondicionadoMostrar = e.Field_aireAcondicionadoMostrar;
            Field_tipoAireAcondicionado = e.Field_tipoAireAcondicionado;
            Field_novedad = e.Field_novedad;
            Field_observacion = e.Field_observacion;
            Field_bcpp = e.Field_bcpp;
            Field_camaraReversaMostrar = e.Field_camaraReversaMostrar;
            Field_exploradorasMostrar = e.Field_exploradorasMostrar;
            Field_sensoresMostrar = e.Field_sensoresMostrar;
            Field_sistemaAlimentacion = e.Field_sistemaAlimentacion;
            Field_sunroofMostrar = e.Field_sunroofMostrar;
            Field_suspensiontrasera = e.Field_suspensiontrasera;
            Field_tacometro = e.Field_tacometro;
            Field_tipoDireccion = e.Field_tipoDireccion;
            Field_tipoFaros = e.Field_tipoFaros;
            Field_traccion = e.Field_traccion;
            Field_absMostrar = e.Field_absMostrar;
            Field_sillasElectricas = e.Field_sillasElectricas;
            Field_vidriosElectricos = e.Field_vidriosElectricos;
            Field_airbags = e.Field_airbags;
            Field_espejosElectricos = e.Field_espejosElectricos;
            Field_tapiceriaCueroMostrar = e.Field_tapiceriaCueroMostrar;
            Field_largo = e.Field_largo;
            Field_segmentoTamaño = e.Field_segmentoTamaño;
            Field_segmentoCilindraje = e.Field_segmentoCilindraje;
            Field_grupoActualizacion = e.Field_grupoActualizacion;
            Field_homoloCodigo = e.Field_homoloCodigo;
            Field_um = e.Field_um;
            Field_marca = e.Field_marca;
            Field_clase = e.Field_clase;
            Field_referenciaUno = e.Field_referenciaUno;
            Field_referenciaDos = e.Field_referenciaDos;
            Field_referenciaTres = e.Field_referenciaTres;
            Field_nacionalidad = e.Field_nacionalidad;
            Field_servicio = e.Field_servicio;
            Field_combustible = e.Field_combustible;
            Field_tipoCaja = e.Field_tipoCaja;
            Field_transmision = e.Field_transmision;
            Field_frenos = e.Field_frenos;
            Field_categoria = e.Field_categoria;
            Field_tipologia = e.Field_tipologia;
            Field_valor = e.Field_valor;
            Field_modelo = e.Field_modelo;
            Field_modeloId = e.Field_modeloId;
            Field_estadoVehiculo = e.Field_estadoVehiculo;
            Field_codigoFoto = e.Field_codigoFoto;
            Field_referenciaUnoId = e.Field_referenciaUnoId;
            Field_referenciaDosId = e.Field_referenciaDosId;
            Field_referenciaTresId = e.Field_referenciaTresId;
            Field_marcaId = e.Field_marcaId;
            Field_claseId = e.Field_claseId;
            Field_combustibleId = e.Field_combustibleId;
            Field_nacionalidadId = e.Field_nacionalidadId;
            Field_categoriaId = e.Field_categoriaId;
            Field_servicioId = e.Field_servicioId;
            Field_frenosId = e.Field_frenosId;
            Field_tipoCajaId = e.Field_tipoCajaId;
            Field_tipologiaId = e.Field_tipologiaId;
            Field_transmisionId = e.Field_transmisionId;
            Field_fechaModificacion = e.Field_fechaModificacion;
            Field_fechaRegistro = e.Field_fechaRegistro;
            Field_usuarioCreacion = e.Field_usuarioCreacion;
            Field_usuarioModificacion = e.Field_usuarioModificacion;
            Field_estadoId = e.Field_estadoId;
            // The copy's SQL builder is null from its own field initializer. It therefore builds
            // its queries in a separate StringBuilder and takes a separate lock from the source.
            Field_valorUM = e.Field_valorUM;
        }
        
        #region "SP calls"
        #endregion
        #region "Class methods"
        #region "Static methods"
        
        /// <summary>
        /// The cast indexes FullFieldNames directly, so FieldName(Fields.ProcState) returns
        /// "FasecoldaCambiosGuia.ProcState". A value cast from an integer outside 0 to 80 throws
        /// IndexOutOfRangeException.
        /// </summary>
        [DebuggerNonUserCode]
        public static string FieldName(Fields Field) { return FullFieldNames[(int)Field]; }
        
        /// <summary>
        /// Returns a new TableInfo on each access.
        /// </summary>
        [DebuggerNonUserCode]
        public static TableInfo TableInformation { get { return new TableInfo(TABLE_NAME); } }
        
        /// <summary>
        /// Returns an instance of class
        /// </summary>
        /// <returns>TableFasecoldaCambiosGuia</returns>
        public static TableFasecoldaCambiosGuia GetInstance() { return new iTableFasecoldaCambiosGuia(); }
        /// <summary>
        /// Returns an instance of the record with the given ID
        /// Throws an exception if no record is found
        /// </summary>
        /// <param name="ID">int</param>
        /// <returns>TableFasecoldaCambiosGuia</returns>
        public static TableFasecoldaCambiosGuia GetInstance(int ID) { return new iTableFasecoldaCambiosGuia(ID); }
        
        /// <summary>
        /// Returns an array of items
        /// </summary>
        /// <param name="query">QueryBuilder</param>
        /// <returns>TableInherited[]</returns>
        protected static TableInherited[] _GetArray<TableInherited>(QueryBuilder query) where TableInherited : TableFasecoldaCambiosGuia { return _GetArray<TableInherited>(query.GetDataTable()); }
        /// <summary>
        /// Returns an array of items
        /// </summary>
        /// <param name="T" type="DataTable">DataTable</param>
        /// <returns>TableInherited[]</returns>
        protected static TableInherited[] _GetArray<TableInherited>(DataTable T) where TableInherited : TableFasecoldaCambiosGuia {
            // l first holds the row count and sizes the result array. Further down it is reused
            // for the length of the partial field list.
            int l = T.Rows.Count;
            // An empty table gives a zero-length array, never null. That table is returned without
            // Dispose, unlike the non-empty path.
            if (l <= 0) return new TableInherited[0];
            else {
                // c holds each clone while its column values are assigned.
                TableFasecoldaCambiosGuia c;
                // j is the write position in v. It is first borrowed as the loop index over the
                // field list, then reset to 0 before the rows are read.
                int j = 0;
                // v has exactly one slot per row, so once the loop ends no slot is left null.
                TableInherited[] v = new TableInherited[l];
                // One prototype is created through reflection, since TableInherited is only known
                // to have a public parameterless constructor. Each row then clones it with
                // MemberwiseClone instead of running the constructor again.
                TableFasecoldaCambiosGuia prototype = (TableFasecoldaCambiosGuia)Activator.CreateInstance(typeof(TableInherited));
                // The "partial" extended property marks a result set with only some columns
                // selected. Its "fields" property must then hold the selected Fields values as an
                // Enum array.
                bool partial = T.ExtendedProperties.Contains("partial");
                // fields holds the field numbers copied into each partial object. For a full
                // result it stays empty and is never read.
                int[] fields;
                if (!partial) fields = new int[0];
                else {
                    // The cast throws InvalidCastException if "fields" holds anything but an Enum
                    // array. A missing entry gives null from the property collection, and e.Length
                    // on that throws NullReferenceException.
                    Enum[] e = (Enum[])T.ExtendedProperties["fields"];
                    // From here l is the number of listed fields, not the row count. The rows are
                    // walked by foreach, so the row loop does not depend on l.
                    l = e.Length;
                    fields = new int[l];
                    j = 0;
                    while (j < l) {
                        // GetHashCode on an int-backed enum returns its underlying value, so each
                        // entry becomes the Fields number used by EditableFields.
                        fields[j] = e[j].GetHashCode();
                        j++;
                    }
                    // j must be back at 0 here, because it now becomes the write index into v.
                    j = 0;
                }
                // Rows are read in table order, so v keeps the order in which the query returned
                // them.
                foreach (DataRow a in T.Rows) {
                    // Columns are read by position 0 to 80, so T must carry all 81 columns in enum
                    // order even for a partial result. A DBNull in any column makes its cast
                    // throw.
                    c = (TableFasecoldaCambiosGuia)prototype.MemberwiseClone(); c.ID = (int)a[0];
                    c.RowGroup = (string)a[1];
                    c.ID_FasecoldaSchedule = (int)a[2];
                    c.ProcState = (int)a[3];
                    // The cast needs the column to arrive as DateTime. In ADO.NET the SQL Server
                    // datetime, datetime2, date and smalldatetime types do.
                    c.DCreated = (DateTime)a[4];
                    // Field_id, at column 5, is an ordinary data column and is separate from the
                    // key at column 0.
                    c.Field_id = (int)a[5];
                    c.Field_ejes = (int)a[6];
                    c.Field_consecutivo = (string)a[7];
                    c.Field_codigo = (string)a[8];
                    c.Field_cilindraje = (int)a[9];
                    c.Field_importadoMostrar = (string)a[10];
                    c.Field_peso = (int)a[11];
                    c.Field_pesoCategoria = (int)a[12];
                    c.Field_potencia = (int)a[13];
                    c.Field_capacidadPasajeros = (int)a[14];
                    c.Field_capacidadCarga = (int)a[15];
                    c.Field_puertas = (int)a[16];
                    c.Field_aireAcondicionadoMostrar = (string)a[17];
                    c.Field_tipoAireAcondicionado = (string)a[18];
                    c.Field_novedad = (string)a[19];
                    c.Field_observacion = (string)a[20];
                    c.Field_bcpp = (int)a[21];
                    c.Field_camaraReversaMostrar = (string)a[22];
                    c.Field_exploradorasMostrar = (string)a[23];
                    c.Field_sensoresMostrar = (string)a[24];
                    c.Field_sistemaAlimentacion = (string)a[25];
                    c.Field_sunroofMostrar = (string)a[26];
                    c.Field_suspensiontrasera = (string)a[27];
                    c.Field_tacometro = (string)a[28];
                    c.Field_tipoDireccion = (string)a[29];
                    c.Field_tipoFaros = (string)a[30];
                    c.Field_traccion = (string)a[31];
                    c.Field_absMostrar = (string)a[32];
                    c.Field_sillasElectricas = (string)a[33];
                    c.Field_vidriosElectricos = (string)a[34];
                    c.Field_airbags = (int)a[35];
                    c.Field_espejosElectricos = (string)a[36];
                    c.Field_tapiceriaCueroMostrar = (string)a[37];
                    c.Field_largo = (int)a[38];
                    c.Field_segmentoTamaño = (string)a[39];
                    c.Field_segmentoCilindraje = (string)a[40];
                    c.Field_grupoActualizacion = (int)a[41];
                    c.Field_homoloCodigo = (string)a[42];
                    // The bool unbox needs a bit column. An int column holding 0 or 1 arrives as
                    // Int32 and fails this cast.
                    c.Field_um = (bool)a[43];
                    c.Field_marca = (string)a[44];
                    c.Field_clase = (string)a[45];
                    c.Field_referenciaUno = (string)a[46];
                    c.Field_referenciaDos = (string)a[47];
                    c.Field_referenciaTres = (string)a[48];
                    c.Field_nacionalidad = (string)a[49];
                    c.Field_servicio = (string)a[50];
                    c.Field_combustible = (string)a[51];
                    c.Field_tipoCaja = (string)a[52];
                    c.Field_transmision = (string)a[53];
                    c.Field_frenos = (string)a[54];
                    c.Field_categoria = (string)a[55];
                    c.Field_tipologia = (string)a[56];
                    // A double unbox needs a SQL Server float column. A real column arrives as
                    // Single and a decimal column as Decimal, and either makes the cast throw.
                    c.Field_valor = (double)a[57];
                    c.Field_modelo = (string)a[58];
                    c.Field_modeloId = (int)a[59];
                    c.Field_estadoVehiculo = (string)a[60];
                    c.Field_codigoFoto = (string)a[61];
                    c.Field_referenciaUnoId = (int)a[62];
                    c.Field_referenciaDosId = (int)a[63];
                    c.Field_referenciaTresId = (int)a[64];
                    c.Field_marcaId = (int)a[65];
                    c.Field_claseId = (int)a[66];
                    c.Field_combustibleId = (int)a[67];
                    c.Field_nacionalidadId = (int)a[68];
                    c.Field_categoriaId = (int)a[69];
                    c.Field_servicioId = (int)a[70];
                    c.Field_frenosId = (int)a[71];
                    c.Field_tipoCajaId = (int)a[72];
                    c.Field_tipologiaId = (int)a[73];
                    c.Field_transmisionId = (int)a[74];
                    c.Field_fechaModificacion = (string)a[75];
                    c.Field_fechaRegistro = (string)a[76];
                    c.Field_usuarioCreacion = (string)a[77];
                    c.Field_usuarioModificacion = (string)a[78];
                    c.Field_estadoId = (int)a[79];
                    c.Field_valorUM = (double)a[80];
                    // Set on every clone, so a full result ends with PartialContent false whatever
                    // the prototype held.
                    c.PartialContent = partial;
                    if (partial) {
                        // Each partial clone gets its own list, so an edit to one object does not
                        // show up in the others.
                        c.EditableFields = new List<int>();
                        // AddRange copies the numbers, so later Add calls on this list leave the
                        // shared fields array unchanged.
                        c.EditableFields.AddRange(fields);
                    }
                    // The double cast through object is what C# needs to convert the base type to
                    // the generic parameter.
                    v[j++] = (TableInherited)(object)c;
                }
                // The table is disposed once the last row is read, so the caller must not use T
                // afterwards. The objects hold copied values and do not depend on it.
                T.Dispose();
                return v;
            }
        }
        
        /// <summary>
        /// Returns an instance of the first element
        /// </summary>
        /// <param name="T" type="DataTable">DataTable</param>
        /// <returns>TableFasecoldaCambiosGuia</returns>
        protected static TableInherited _GetFirst<TableInherited>(DataTable T) where TableInherited : TableFasecoldaCambiosGuia {
            // The instance is built before the row check. An empty table therefore still yields an
            // object of the requested type, with ID 0 and default values.
            TableFasecoldaCambiosGuia c = (TableFasecoldaCambiosGuia)Activator.CreateInstance(typeof(TableInherited));
            // On no match this returns a blank object, not null. Its ID of 0 is what tells it
            // apart from a loaded row, and Save on it goes to SaveNew.
            if (T.Rows.Count <= 0) return (TableInherited)(object)c;
            else {
                // Only the first row is read and any further rows are ignored, so the row order of
                // T decides which record comes back.
                DataRow a = T.Rows[0];
                // These are the same positional reads as in _GetArray, columns 0 to 80 in Fields
                // order, under the same DBNull and type rules.
                c.ID = (int)a[0]; c.RowGroup = (string)a[1]; c.ID_FasecoldaSchedule = (int)a[2]; c.ProcState = (int)a[3]; c.DCreated = (DateTime)a[4]; c.Field_id = (int)a[5]; c.Field_ejes = (int)a[6]; c.Field_consecutivo = (string)a[7]; c.Field_codigo = (string)a[8]; c.Field_cilindraje = (int)a[9]; c.Field_importadoMostrar = (string)a[10]; c.Field_peso = (int)a[11]; c.Field_pesoCategoria = (int)a[12]; c.Field_potencia = (int)a[13]; c.Field_capacidadPasajeros = (int)a[14]; c.Field_capacidadCarga = (int)a[15]; c.Field_puertas = (int)a[16]; c.Field_aireAcondicionadoMostrar = (string)a[17]; c.Field_tipoAireAcondicionado = (string)a[18]; c.Field_novedad = (string)a[19]; c.Field_observacion = (string)a[20]; c.Field_bcpp = (int)a[21]; c.Field_camaraReversaMostrar = (string)a[22]; c.Field_exploradorasMostrar = (string)a[23]; c.Field_sensoresMostrar = (string)a[24]; c.Field_sistemaAlimentacion = (string)a[25]; c.Field_sunroofMostrar = (string)a[26]; c.Field_suspensiontrasera = (string)a[27]; c.Field_tacometro = (string)a[28]; c.Field_tipoDireccion = (string)a[29]; c.Field_tipoFaros = (string)a[30]; c.Field_traccion = (string)a[31]; c.Field_absMostrar = (string)a[32]; c.Field_sillasElectricas = (string)a[33]; c.Field_vidriosElectricos = (string)a[34]; c.Field_airbags = (int)a[35]; c.Field_espejosElectricos = (string)a[36]; c.Field_tapiceriaCueroMostrar = (string)a[37]; c.Field_largo = (int)a[38]; c.Field_segmentoTamaño = (string)a[39]; c.Field_segmentoCilindraje = (string)a[40]; c.Field_grupoActualizacion = (int)a[41]; c.Field_homoloCodigo = (string)a[42]; c.Field_um = (bool)a[43]; c.Field_marca = (string)a[44]; c.Field_clase = (string)a[45]; c.Field_referenciaUno = (string)a[46]; c.Field_referenciaDos = (string)a[47]; c.Field_referenciaTres = (string)a[48]; c.Field_nacionalidad = (string)a[49]; c.Field_servicio = (string)a[50]; c.Field_combustible = (string)a[51]; c.Field_tipoCaja = (string)a[52]; c.Field_transmision = (string)a[53]; c.Field_frenos = (string)a[54]; c.Field_categoria = (string)a[55]; c.Field_tipologia = (string)a[56]; c.Field_valor = (double)a[57]; c.Field_modelo = (string)a[58]; c.Field_modeloId = (int)a[59]; c.Field_estadoVehiculo = (string)a[60]; c.Field_codigoFoto = (string)a[61]; c.Field_referenciaUnoId = (int)a[62]; c.Field_referenciaDosId = (int)a[63]; c.Field_referenciaTresId = (int)a[64]; c.Field_marcaId = (int)a[65]; c.Field_claseId = (int)a[66]; c.Field_combustibleId = (int)a[67]; c.Field_nacionalidadId = (int)a[68]; c.Field_categoriaId = (int)a[69]; c.Field_servicioId = (int)a[70]; c.Field_frenosId = (int)a[71]; c.Field_tipoCajaId = (int)a[72]; c.Field_tipologiaId = (int)a[73]; c.Field_transmisionId = (int)a[74]; c.Field_fechaModificacion = (string)a[75]; c.Field_fechaRegistro = (string)a[76]; c.Field_usuarioCreacion = (string)a[77]; c.Field_usuarioModificacion = (string)a[78]; c.Field_estadoId = (int)a[79]; c.Field_valorUM = (double)a[80];
                // Unlike _GetArray, this object comes from its constructor. A full result
                // therefore keeps the object's own EditableFields list from its field initializer.
                c.PartialContent = T.ExtendedProperties.Contains("partial");
                if (c.PartialContent) {
                    // This is the same Enum[] cast as in _GetArray, and a missing or differently
                    // typed "fields" entry fails the same way.
                    Enum[] v = (Enum[])T.ExtendedProperties["fields"];
                    // A new list replaces the constructor's one, so the object tracks exactly the
                    // listed fields.
                    c.EditableFields = new List<int>();
                    foreach (Enum e in v) c.EditableFields.Add(e.GetHashCode());
                }
                // The table is disposed only when it has rows. An empty T is left to the caller.
                T.Dispose();
                return (TableInherited)(object)c;
            }
        }
        #endregion
        
        /// <summary>
        /// Maximum length of each string column. Non-string fields return -1, so callers can tell
        /// them apart from a real limit.
        /// </summary>
        public static Int32 GetMaxLength(Fields Field) {
            // For example, GetMaxLength(Fields.Field_codigo) returns 16 and
            // GetMaxLength(Fields.Field_valor) returns -1. The setters, SetValue and the query
            // builders in this class never consult these limits, so a caller must check lengths
            // itself.
            switch (Field) {
                // RowGroup is the only column outside the Field_ group with a limit, because ID,
                // ID_FasecoldaSchedule, ProcState and DCreated are not strings.
                case Fields.RowGroup: return 32;
                // 10 is the smallest limit here, shared with Field_novedad.
                case Fields.Field_consecutivo: return 10;
                case Fields.Field_codigo: return 16;
                case Fields.Field_importadoMostrar: return 16;
                case Fields.Field_aireAcondicionadoMostrar: return 16;
                case Fields.Field_tipoAireAcondicionado: return 32;
                case Fields.Field_novedad: return 10;
                // 256 is the largest limit here, shared with Field_codigoFoto.
                case Fields.Field_observacion: return 256;
                case Fields.Field_camaraReversaMostrar: return 16;
                case Fields.Field_exploradorasMostrar: return 16;
                case Fields.Field_sensoresMostrar: return 16;
                case Fields.Field_sistemaAlimentacion: return 32;
                case Fields.Field_sunroofMostrar: return 16;
                case Fields.Field_suspensiontrasera: return 32;
                case Fields.Field_tacometro: return 32;
                case Fields.Field_tipoDireccion: return 32;
                case Fields.Field_tipoFaros: return 32;
                case Fields.Field_traccion: return 32;
                case Fields.Field_absMostrar: return 16;
                case Fields.Field_sillasElectricas: return 32;
                case Fields.Field_vidriosElectricos: return 32;
                case Fields.Field_espejosElectricos: return 32;
                case Fields.Field_tapiceriaCueroMostrar: return 16;
                case Fields.Field_segmentoTamaño: return 32;
                case Fields.Field_segmentoCilindraje: return 32;
                case Fields.Field_homoloCodigo: return 32;
                case Fields.Field_marca: return 32;
                case Fields.Field_clase: return 32;
                case Fields.Field_referenciaUno: return 32;
                case Fields.Field_referenciaDos: return 32;
                case Fields.Field_referenciaTres: return 32;
                case Fields.Field_nacionalidad: return 32;
                case Fields.Field_servicio: return 32;
                case Fields.Field_combustible: return 32;
                case Fields.Field_tipoCaja: return 32;
                case Fields.Field_transmision: return 32;
                case Fields.Field_frenos: return 32;
                case Fields.Field_categoria: return 32;
                case Fields.Field_tipologia: return 32;
                case Fields.Field_modelo: return 32;
                case Fields.Field_estadoVehiculo: return 32;
                case Fields.Field_codigoFoto: return 256;
                case Fields.Field_fechaModificacion: return 32;
                case Fields.Field_fechaRegistro: return 32;
                case Fields.Field_usuarioCreacion: return 32;
                case Fields.Field_usuarioModificacion: return 32;
            }
            // Reached for ID, every int, DateTime, bool and double field, and any integer cast to
            // Fields that names no member.
            return -1;
        }
        
        /// <summary>
        /// Read-only, so ID changes only through SetValue, loading, or SaveNew.
        /// </summary>
        public virtual Int32 _ID {
            get {
                // Every getter below follows the same rule. On a partial object, reading a field
                // that was neither selected nor set throws QueryException instead of returning a
                // default that was never loaded.
                if (PartialContent && !EditableFields.Contains(0)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return ID;
            }
        }
        /// <summary>
        /// Each property below pairs the getter check with a tracking setter. The number passed to
        /// Contains and Add is the field's value in the Fields enum, here 1 for RowGroup, and it
        /// must stay in step with that enum.
        /// </summary>
        public virtual String _RowGroup {
            get {
                // On a full object PartialContent is false, so && stops before Contains runs and
                // the getter does no list scan.
                if (PartialContent && !EditableFields.Contains(1)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return RowGroup;
            }
            set {
                // Every setter below stores the value and records the field number. Update_Query
                // then includes that column, and a partial object allows it to be read back.
                RowGroup = value;
                // Add runs on every set, even when the value is unchanged, so repeated sets grow
                // the list with duplicate numbers.
                EditableFields.Add(1);
            }
        }
        /// <summary>
        /// Int setters accept any Int32, including 0 and negative values. No range is checked here.
        /// </summary>
        public virtual Int32 _ID_FasecoldaSchedule {
            get {
                if (PartialContent && !EditableFields.Contains(2)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return ID_FasecoldaSchedule;
            }
            set {
                ID_FasecoldaSchedule = value;
                EditableFields.Add(2);
            }
        }
        /// <summary>
        /// ProcState, number 3, is an int like ID_FasecoldaSchedule. Update_Query writes such
        /// values bare, without quotes.
        /// </summary>
        public virtual Int32 _ProcState {
            get {
                if (PartialContent && !EditableFields.Contains(3)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return ProcState;
            }
            set {
                ProcState = value;
                EditableFields.Add(3);
            }
        }
        /// <summary>
        /// On a new object DCreated stays DateTime.MinValue until set, and SaveNew_Query still
        /// formats that value with setDateTimeFormat and sends it.
        /// </summary>
        public virtual DateTime _DCreated {
            get {
                if (PartialContent && !EditableFields.Contains(4)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return DCreated;
            }
            set {
                DCreated = value;
                EditableFields.Add(4);
            }
        }
        /// <summary>
        /// Field_id is number 5 and a separate column from ID. Setting it does not change which row
        /// Save targets.
        /// </summary>
        public virtual Int32 _Field_id {
            get {
                if (PartialContent && !EditableFields.Contains(5)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_id;
            }
            set {
                Field_id = value;
                EditableFields.Add(5);
            }
        }
        public virtual Int32 _Field_ejes {
            get {
                if (PartialContent && !EditableFields.Contains(6)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_ejes;
            }
            set {
                Field_ejes = value;
                EditableFields.Add(6);
            }
        }
        /// <summary>
        /// String column limited to 10 characters by GetMaxLength. The setter stores longer values
        /// unchanged.
        /// </summary>
        public virtual String _Field_consecutivo {
            get {
                if (PartialContent && !EditableFields.Contains(7)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_consecutivo;
            }
            set {
                Field_consecutivo = value;
                EditableFields.Add(7);
            }
        }
        public virtual String _Field_codigo {
            get {
                if (PartialContent && !EditableFields.Contains(8)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_codigo;
            }
            set {
                Field_codigo = value;
                EditableFields.Add(8);
            }
        }
        public virtual Int32 _Field_cilindraje {
            get {
                if (PartialContent && !EditableFields.Contains(9)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_cilindraje;
            }
            set {
                Field_cilindraje = value;
                EditableFields.Add(9);
            }
        }
        public virtual String _Field_importadoMostrar {
            get {
                if (PartialContent && !EditableFields.Contains(10)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_importadoMostrar;
            }
            set {
                Field_importadoMostrar = value;
                EditableFields.Add(10);
            }
        }
        public virtual Int32 _Field_peso {
            get {
                if (PartialContent && !EditableFields.Contains(11)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_peso;
            }
            set {
                Field_peso = value;
                EditableFields.Add(11);
            }
        }
        public virtual Int32 _Field_pesoCategoria {
            get {
                if (PartialContent && !EditableFields.Contains(12)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_pesoCategoria;
            }
            set {
                Field_pesoCategoria = value;
                EditableFields.Add(12);
            }
        }
        public virtual Int32 _Field_potencia {
            get {
                if (PartialContent && !EditableFields.Contains(13)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_potencia;
            }
            set {
                Field_potencia = value;
                EditableFields.Add(13);
            }
        }
        public virtual Int32 _Field_capacidadPasajeros {
            get {
                if (PartialContent && !EditableFields.Contains(14)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_capacidadPasajeros;
            }
            set {
                Field_capacidadPasajeros = value;
                EditableFields.Add(14);
            }
        }
        public virtual Int32 _Field_capacidadCarga {
            get {
                if (PartialContent && !EditableFields.Contains(15)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_capacidadCarga;
            }
            set {
                Field_capacidadCarga = value;
                EditableFields.Add(15);
            }
        }
        public virtual Int32 _Field_puertas {
            get {
                if (PartialContent && !EditableFields.Contains(16)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_puertas;
            }
            set {
                Field_puertas = value;
                EditableFields.Add(16);
            }
        }
        public virtual String _Field_aireAcondicionadoMostrar {
            get {
                if (PartialContent && !EditableFields.Contains(17)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_aireAcondicionadoMostrar;
            }
            set {
                Field_aireAcondicionadoMostrar = value;
                EditableFields.Add(17);
            }
        }
        public virtual String _Field_tipoAireAcondicionado {
            get {
                if (PartialContent && !EditableFields.Contains(18)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tipoAireAcondicionado;
            }
            set {
                Field_tipoAireAcondicionado = value;
                EditableFields.Add(18);
            }
        }
        public virtual String _Field_novedad {
            get {
                if (PartialContent && !EditableFields.Contains(19)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_novedad;
            }
            set {
                Field_novedad = value;
                EditableFields.Add(19);
            }
        }
        /// <summary>
        /// Field_observacion, number 20, carries the 256-character limit.
        /// </summary>
        public virtual String _Field_observacion {
            get {
                if (PartialContent && !EditableFields.Contains(20)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_observacion;
            }
            set {
                Field_observacion = value;
                EditableFields.Add(20);
            }
        }
        public virtual Int32 _Field_bcpp {
            get {
                if (PartialContent && !EditableFields.Contains(21)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_bcpp;
            }
            set {
                Field_bcpp = value;
                EditableFields.Add(21);
            }
        }
        public virtual String _Field_camaraReversaMostrar {
            get {
                if (PartialContent && !EditableFields.Contains(22)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_camaraReversaMostrar;
            }
            set {
                Field_camaraReversaMostrar = value;
                EditableFields.Add(22);
            }
        }
        public virtual String _Field_exploradorasMostrar {
            get {
                if (PartialContent && !EditableFields.Contains(23)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_exploradorasMostrar;
            }
            set {
                Field_exploradorasMostrar = value;
                EditableFields.Add(23);
            }
        }
        public virtual String _Field_sensoresMostrar {
            get {
                if (PartialContent && !EditableFields.Contains(24)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_sensoresMostrar;
            }
            set {
                Field_sensoresMostrar = value;
                EditableFields.Add(24);
            }
        }
        public virtual String _Field_sistemaAlimentacion {
            get {
                if (PartialContent && !EditableFields.Contains(25)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_sistemaAlimentacion;
            }
            set {
                Field_sistemaAlimentacion = value;
                EditableFields.Add(25);
            }
        }
        public virtual String _Field_sunroofMostrar {
            get {
                if (PartialContent && !EditableFields.Contains(26)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_sunroofMostrar;
            }
            set {
                Field_sunroofMostrar = value;
                EditableFields.Add(26);
            }
        }
        public virtual String _Field_suspensiontrasera {
            get {
                if (PartialContent && !EditableFields.Contains(27)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_suspensiontrasera;
            }
            set {
                Field_suspensiontrasera = value;
                EditableFields.Add(27);
            }
        }
        public virtual String _Field_tacometro {
            get {
                if (PartialContent && !EditableFields.Contains(28)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tacometro;
            }
            set {
                Field_tacometro = value;
                EditableFields.Add(28);
            }
        }
        public virtual String _Field_tipoDireccion {
            get {
                if (PartialContent && !EditableFields.Contains(29)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tipoDireccion;
            }
            set {
                Field_tipoDireccion = value;
                EditableFields.Add(29);
            }
        }
        public virtual String _Field_tipoFaros {
            get {
                if (PartialContent && !EditableFields.Contains(30)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tipoFaros;
            }
            set {
                Field_tipoFaros = value;
                EditableFields.Add(30);
            }
        }
        public virtual String _Field_traccion {
            get {
                if (PartialContent && !EditableFields.Contains(31)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_traccion;
            }
            set {
                Field_traccion = value;
                EditableFields.Add(31);
            }
        }
        public virtual String _Field_absMostrar {
            get {
                if (PartialContent && !EditableFields.Contains(32)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_absMostrar;
            }
            set {
                Field_absMostrar = value;
                EditableFields.Add(32);
            }
        }
        public virtual String _Field_sillasElectricas {
            get {
                if (PartialContent && !EditableFields.Contains(33)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_sillasElectricas;
            }
            set {
                Field_sillasElectricas = value;
                EditableFields.Add(33);
            }
        }
        public virtual String _Field_vidriosElectricos {
            get {
                if (PartialContent && !EditableFields.Contains(34)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_vidriosElectricos;
            }
            set {
                Field_vidriosElectricos = value;
                EditableFields.Add(34);
            }
        }
        public virtual Int32 _Field_airbags {
            get {
                if (PartialContent && !EditableFields.Contains(35)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_airbags;
            }
            set {
                Field_airbags = value;
                EditableFields.Add(35);
            }
        }
        public virtual String _Field_espejosElectricos {
            get {
                if (PartialContent && !EditableFields.Contains(36)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_espejosElectricos;
            }
            set {
                Field_espejosElectricos = value;
                EditableFields.Add(36);
            }
        }
        public virtual String _Field_tapiceriaCueroMostrar {
            get {
                if (PartialContent && !EditableFields.Contains(37)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tapiceriaCueroMostrar;
            }
            set {
                Field_tapiceriaCueroMostrar = value;
                EditableFields.Add(37);
            }
        }
        public virtual Int32 _Field_largo {
            get {
                if (PartialContent && !EditableFields.Contains(38)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_largo;
            }
            set {
                Field_largo = value;
                EditableFields.Add(38);
            }
        }
        /// <summary>
        /// The ñ in this name appears unchanged in FullFieldNames and in the SQL text, so the
        /// database column must carry exactly the same name.
        /// </summary>
        public virtual String _Field_segmentoTamaño {
            get {
                if (PartialContent && !EditableFields.Contains(39)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_segmentoTamaño;
            }
            set {
                Field_segmentoTamaño = value;
                EditableFields.Add(39);
            }
        }
        public virtual String _Field_segmentoCilindraje {
            get {
                if (PartialContent && !EditableFields.Contains(40)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_segmentoCilindraje;
            }
            set {
                Field_segmentoCilindraje = value;
                EditableFields.Add(40);
            }
        }
        public virtual Int32 _Field_grupoActualizacion {
            get {
                if (PartialContent && !EditableFields.Contains(41)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_grupoActualizacion;
            }
            set {
                Field_grupoActualizacion = value;
                EditableFields.Add(41);
            }
        }
        public virtual String _Field_homoloCodigo {
            get {
                if (PartialContent && !EditableFields.Contains(42)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_homoloCodigo;
            }
            set {
                Field_homoloCodigo = value;
                EditableFields.Add(42);
            }
        }
        /// <summary>
        /// The only Boolean property. Update_Query and SaveNew_Query write it as 1 or 0.
        /// </summary>
        public virtual Boolean _Field_um {
            get {
                if (PartialContent && !EditableFields.Contains(43)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_um;
            }
            set {
                Field_um = value;
                EditableFields.Add(43);
            }
        }
        public virtual String _Field_marca {
            get {
                if (PartialContent && !EditableFields.Contains(44)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_marca;
            }
            set {
                Field_marca = value;
                EditableFields.Add(44);
            }
        }
        public virtual String _Field_clase {
            get {
                if (PartialContent && !EditableFields.Contains(45)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_clase;
            }
            set {
                Field_clase = value;
                EditableFields.Add(45);
            }
        }
        public virtual String _Field_referenciaUno {
            get {
                if (PartialContent && !EditableFields.Contains(46)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_referenciaUno;
            }
            set {
                Field_referenciaUno = value;
                EditableFields.Add(46);
            }
        }
        public virtual String _Field_referenciaDos {
            get {
                if (PartialContent && !EditableFields.Contains(47)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_referenciaDos;
            }
            set {
                Field_referenciaDos = value;
                EditableFields.Add(47);
            }
        }
        public virtual String _Field_referenciaTres {
            get {
                if (PartialContent && !EditableFields.Contains(48)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_referenciaTres;
            }
            set {
                Field_referenciaTres = value;
                EditableFields.Add(48);
            }
        }
        public virtual String _Field_nacionalidad {
            get {
                if (PartialContent && !EditableFields.Contains(49)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_nacionalidad;
            }
            set {
                Field_nacionalidad = value;
                EditableFields.Add(49);
            }
        }
        public virtual String _Field_servicio {
            get {
                if (PartialContent && !EditableFields.Contains(50)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_servicio;
            }
            set {
                Field_servicio = value;
                EditableFields.Add(50);
            }
        }
        public virtual String _Field_combustible {
            get {
                if (PartialContent && !EditableFields.Contains(51)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_combustible;
            }
            set {
                Field_combustible = value;
                EditableFields.Add(51);
            }
        }
        public virtual String _Field_tipoCaja {
            get {
                if (PartialContent && !EditableFields.Contains(52)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tipoCaja;
            }
            set {
                Field_tipoCaja = value;
                EditableFields.Add(52);
            }
        }
        public virtual String _Field_transmision {
            get {
                if (PartialContent && !EditableFields.Contains(53)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_transmision;
            }
            set {
                Field_transmision = value;
                EditableFields.Add(53);
            }
        }
        public virtual String _Field_frenos {
            get {
                if (PartialContent && !EditableFields.Contains(54)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_frenos;
            }
            set {
                Field_frenos = value;
                EditableFields.Add(54);
            }
        }
        public virtual String _Field_categoria {
            get {
                if (PartialContent && !EditableFields.Contains(55)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_categoria;
            }
            set {
                Field_categoria = value;
                EditableFields.Add(55);
            }
        }
        public virtual String _Field_tipologia {
            get {
                if (PartialContent && !EditableFields.Contains(56)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tipologia;
            }
            set {
                Field_tipologia = value;
                EditableFields.Add(56);
            }
        }
        /// <summary>
        /// Field_valor, number 57, is one of the two Double properties, with Field_valorUM. Both
        /// are written as fixed-point text built with F50, not through Append(double).
        /// </summary>
        public virtual Double _Field_valor {
            get {
                if (PartialContent && !EditableFields.Contains(57)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_valor;
            }
            set {
                Field_valor = value;
                EditableFields.Add(57);
            }
        }
        public virtual String _Field_modelo {
            get {
                if (PartialContent && !EditableFields.Contains(58)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_modelo;
            }
            set {
                Field_modelo = value;
                EditableFields.Add(58);
            }
        }
        public virtual Int32 _Field_modeloId {
            get {
                if (PartialContent && !EditableFields.Contains(59)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_modeloId;
            }
            set {
                Field_modeloId = value;
                EditableFields.Add(59);
            }
        }
        public virtual String _Field_estadoVehiculo {
            get {
                if (PartialContent && !EditableFields.Contains(60)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_estadoVehiculo;
            }
            set {
                Field_estadoVehiculo = value;
                EditableFields.Add(60);
            }
        }
        /// <summary>
        /// Field_codigoFoto, number 61, shares the 256-character limit with Field_observacion.
        /// </summary>
        public virtual String _Field_codigoFoto {
            get {
                if (PartialContent && !EditableFields.Contains(61)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_codigoFoto;
            }
            set {
                Field_codigoFoto = value;
                EditableFields.Add(61);
            }
        }
        public virtual Int32 _Field_referenciaUnoId {
            get {
                if (PartialContent && !EditableFields.Contains(62)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_referenciaUnoId;
            }
            set {
                Field_referenciaUnoId = value;
                EditableFields.Add(62);
            }
        }
        public virtual Int32 _Field_referenciaDosId {
            get {
                if (PartialContent && !EditableFields.Contains(63)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_referenciaDosId;
            }
            set {
                Field_referenciaDosId = value;
                EditableFields.Add(63);
            }
        }
        public virtual Int32 _Field_referenciaTresId {
            get {
                if (PartialContent && !EditableFields.Contains(64)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_referenciaTresId;
            }
            set {
                Field_referenciaTresId = value;
                EditableFields.Add(64);
            }
        }
        public virtual Int32 _Field_marcaId {
            get {
                if (PartialContent && !EditableFields.Contains(65)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_marcaId;
            }
            set {
                Field_marcaId = value;
                EditableFields.Add(65);
            }
        }
        public virtual Int32 _Field_claseId {
            get {
                if (PartialContent && !EditableFields.Contains(66)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_claseId;
            }
            set {
                Field_claseId = value;
                EditableFields.Add(66);
            }
        }
        public virtual Int32 _Field_combustibleId {
            get {
                if (PartialContent && !EditableFields.Contains(67)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_combustibleId;
            }
            set {
                Field_combustibleId = value;
                EditableFields.Add(67);
            }
        }
        public virtual Int32 _Field_nacionalidadId {
            get {
                if (PartialContent && !EditableFields.Contains(68)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_nacionalidadId;
            }
            set {
                Field_nacionalidadId = value;
                EditableFields.Add(68);
            }
        }
        public virtual Int32 _Field_categoriaId {
            get {
                if (PartialContent && !EditableFields.Contains(69)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_categoriaId;
            }
            set {
                Field_categoriaId = value;
                EditableFields.Add(69);
            }
        }
        public virtual Int32 _Field_servicioId {
            get {
                if (PartialContent && !EditableFields.Contains(70)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_servicioId;
            }
            set {
                Field_servicioId = value;
                EditableFields.Add(70);
            }
        }
        public virtual Int32 _Field_frenosId {
            get {
                if (PartialContent && !EditableFields.Contains(71)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_frenosId;
            }
            set {
                Field_frenosId = value;
                EditableFields.Add(71);
            }
        }
        public virtual Int32 _Field_tipoCajaId {
            get {
                if (PartialContent && !EditableFields.Contains(72)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tipoCajaId;
            }
            set {
                Field_tipoCajaId = value;
                EditableFields.Add(72);
            }
        }
        public virtual Int32 _Field_tipologiaId {
            get {
                if (PartialContent && !EditableFields.Contains(73)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_tipologiaId;
            }
            set {
                Field_tipologiaId = value;
                EditableFields.Add(73);
            }
        }
        public virtual Int32 _Field_transmisionId {
            get {
                if (PartialContent && !EditableFields.Contains(74)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_transmisionId;
            }
            set {
                Field_transmisionId = value;
                EditableFields.Add(74);
            }
        }
        /// <summary>
        /// Field_fechaModificacion is held and written as a string, not a DateTime. It is quoted
        /// like text and never goes through setDateTimeFormat.
        /// </summary>
        public virtual String _Field_fechaModificacion {
            get {
                if (PartialContent && !EditableFields.Contains(75)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_fechaModificacion;
            }
            set {
                Field_fechaModificacion = value;
                EditableFields.Add(75);
            }
        }
        /// <summary>
        /// Same string handling as Field_fechaModificacion. The value is stored and written exactly
        /// as set.
        /// </summary>
        public virtual String _Field_fechaRegistro {
            get {
                if (PartialContent && !EditableFields.Contains(76)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_fechaRegistro;
            }
            set {
                Field_fechaRegistro = value;
                EditableFields.Add(76);
            }
        }
        public virtual String _Field_usuarioCreacion {
            get {
                if (PartialContent && !EditableFields.Contains(77)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_usuarioCreacion;
            }
            set {
                Field_usuarioCreacion = value;
                EditableFields.Add(77);
            }
        }
        public virtual String _Field_usuarioModificacion {
            get {
                if (PartialContent && !EditableFields.Contains(78)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_usuarioModificacion;
            }
            set {
                Field_usuarioModificacion = value;
                EditableFields.Add(78);
            }
        }
        public virtual Int32 _Field_estadoId {
            get {
                if (PartialContent && !EditableFields.Contains(79)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_estadoId;
            }
            set {
                Field_estadoId = value;
                EditableFields.Add(79);
            }
        }
        /// <summary>
        /// The last enum number, 80. It is also the last column read by position and the last value
        /// in the INSERT.
        /// </summary>
        public virtual Double _Field_valorUM {
            get {
                if (PartialContent && !EditableFields.Contains(80)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME, string.Empty);
                return Field_valorUM;
            }
            set {
                Field_valorUM = value;
                EditableFields.Add(80);
            }
        }
        
        /// <summary>
        /// Indexed by (int)Fields, so its order must match the enum exactly. FieldName depends on
        /// that.
        /// </summary>
        private static readonly string[] FullFieldNames = new string[] {"FasecoldaCambiosGuia.ID", "FasecoldaCambiosGuia.RowGroup", "FasecoldaCambiosGuia.ID_FasecoldaSchedule", "FasecoldaCambiosGuia.ProcState", "FasecoldaCambiosGuia.DCreated", "FasecoldaCambiosGuia.Field_id", "FasecoldaCambiosGuia.Field_ejes", "FasecoldaCambiosGuia.Field_consecutivo", "FasecoldaCambiosGuia.Field_codigo", "FasecoldaCambiosGuia.Field_cilindraje", "FasecoldaCambiosGuia.Field_importadoMostrar", "FasecoldaCambiosGuia.Field_peso", "FasecoldaCambiosGuia.Field_pesoCategoria", "FasecoldaCambiosGuia.Field_potencia", "FasecoldaCambiosGuia.Field_capacidadPasajeros", "FasecoldaCambiosGuia.Field_capacidadCarga", "FasecoldaCambiosGuia.Field_puertas", "FasecoldaCambiosGuia.Field_aireAcondicionadoMostrar", "FasecoldaCambiosGuia.Field_tipoAireAcondicionado", "FasecoldaCambiosGuia.Field_novedad", "FasecoldaCambiosGuia.Field_observacion", "FasecoldaCambiosGuia.Field_bcpp", "FasecoldaCambiosGuia.Field_camaraReversaMostrar", "FasecoldaCambiosGuia.Field_exploradorasMostrar", "FasecoldaCambiosGuia.Field_sensoresMostrar", "FasecoldaCambiosGuia.Field_sistemaAlimentacion", "FasecoldaCambiosGuia.Field_sunroofMostrar", "FasecoldaCambiosGuia.Field_suspensiontrasera", "FasecoldaCambiosGuia.Field_tacometro", "FasecoldaCambiosGuia.Field_tipoDireccion", "FasecoldaCambiosGuia.Field_tipoFaros", "FasecoldaCambiosGuia.Field_traccion", "FasecoldaCambiosGuia.Field_absMostrar", "FasecoldaCambiosGuia.Field_sillasElectricas", "FasecoldaCambiosGuia.Field_vidriosElectricos", "FasecoldaCambiosGuia.Field_airbags", "FasecoldaCambiosGuia.Field_espejosElectricos", "FasecoldaCambiosGuia.Field_tapiceriaCueroMostrar", "FasecoldaCambiosGuia.Field_largo", "FasecoldaCambiosGuia.Field_segmentoTamaño", "FasecoldaCambiosGuia.Field_segmentoCilindraje", "FasecoldaCambiosGuia.Field_grupoActualizacion", "FasecoldaCambiosGuia.Field_homoloCodigo", "FasecoldaCambiosGuia.Field_um", "FasecoldaCambiosGuia.Field_marca", "FasecoldaCambiosGuia.Field_clase", "FasecoldaCambiosGuia.Field_referenciaUno", "FasecoldaCambiosGuia.Field_referenciaDos", "FasecoldaCambiosGuia.Field_referenciaTres", "FasecoldaCambiosGuia.Field_nacionalidad", "FasecoldaCambiosGuia.Field_servicio", "FasecoldaCambiosGuia.Field_combustible", "FasecoldaCambiosGuia.Field_tipoCaja", "FasecoldaCambiosGuia.Field_transmision", "FasecoldaCambiosGuia.Field_frenos", "FasecoldaCambiosGuia.Field_categoria", "FasecoldaCambiosGuia.Field_tipologia", "FasecoldaCambiosGuia.Field_valor", "FasecoldaCambiosGuia.Field_modelo", "FasecoldaCambiosGuia.Field_modeloId", "FasecoldaCambiosGuia.Field_estadoVehiculo", "FasecoldaCambiosGuia.Field_codigoFoto", "FasecoldaCambiosGuia.Field_referenciaUnoId", "FasecoldaCambiosGuia.Field_referenciaDosId", "FasecoldaCambiosGuia.Field_referenciaTresId", "FasecoldaCambiosGuia.Field_marcaId", "FasecoldaCambiosGuia.Field_claseId", "FasecoldaCambiosGuia.Field_combustibleId", "FasecoldaCambiosGuia.Field_nacionalidadId", "FasecoldaCambiosGuia.Field_categoriaId", "FasecoldaCambiosGuia.Field_servicioId", "FasecoldaCambiosGuia.Field_frenosId", "FasecoldaCambiosGuia.Field_tipoCajaId", "FasecoldaCambiosGuia.Field_tipologiaId", "FasecoldaCambiosGuia.Field_transmisionId", "FasecoldaCambiosGuia.Field_fechaModificacion", "FasecoldaCambiosGuia.Field_fechaRegistro", "FasecoldaCambiosGuia.Field_usuarioCreacion", "FasecoldaCambiosGuia.Field_usuarioModificacion", "FasecoldaCambiosGuia.Field_estadoId", "FasecoldaCambiosGuia.Field_valorUM"};
        /// <summary>
        /// Row values. Their order matches the Fields enum, the column positions read from DataRow
        /// and FullFieldNames.
        /// </summary>
        private Int32 ID;
        /// <summary>
        /// Null until loaded or set, like every String field here.
        /// </summary>
        private String RowGroup;
        private Int32 ID_FasecoldaSchedule;
        private Int32 ProcState;
        /// <summary>
        /// Holds DateTime.MinValue until loaded or set.
        /// </summary>
        private DateTime DCreated;
        private Int32 Field_id;
        private Int32 Field_ejes;
        private String Field_consecutivo;
        private String Field_codigo;
        private Int32 Field_cilindraje;
        private String Field_importadoMostrar;
        private Int32 Field_peso;
        private Int32 Field_pesoCategoria;
        private Int32 Field_potencia;
        private Int32 Field_capacidadPasajeros;
        private Int32 Field_capacidadCarga;
        private Int32 Field_puertas;
        private String Field_aireAcondicionadoMostrar;
        private String Field_tipoAireAcondicionado;
        private String Field_novedad;
        private String Field_observacion;
        private Int32 Field_bcpp;
        private String Field_camaraReversaMostrar;
        private String Field_exploradorasMostrar;
        private String Field_sensoresMostrar;
        private String Field_sistemaAlimentacion;
        private String Field_sunroofMostrar;
        private String Field_suspensiontrasera;
        private String Field_tacometro;
        private String Field_tipoDireccion;
        private String Field_tipoFaros;
        private String Field_traccion;
        private String Field_absMostrar;
        private String Field_sillasElectricas;
        private String Field_vidriosElectricos;
        private Int32 Field_airbags;
        private String Field_espejosElectricos;
        private String Field_tapiceriaCueroMostrar;
        private Int32 Field_largo;
        private String Field_segmentoTamaño;
        private String Field_segmentoCilindraje;
        private Int32 Field_grupoActualizacion;
        private String Field_homoloCodigo;
        /// <summary>
        /// Holds false until loaded or set.
        /// </summary>
        private Boolean Field_um;
        private String Field_marca;
        private String Field_clase;
        private String Field_referenciaUno;
        private String Field_referenciaDos;
        private String Field_referenciaTres;
        private String Field_nacionalidad;
        private String Field_servicio;
        private String Field_combustible;
        private String Field_tipoCaja;
        private String Field_transmision;
        private String Field_frenos;
        private String Field_categoria;
        private String Field_tipologia;
        /// <summary>
        /// Holds 0 until loaded or set, which the query builders write as "0.".
        /// </summary>
        private Double Field_valor;
        private String Field_modelo;
        private Int32 Field_modeloId;
        private String Field_estadoVehiculo;
        private String Field_codigoFoto;
        private Int32 Field_referenciaUnoId;
        private Int32 Field_referenciaDosId;
        private Int32 Field_referenciaTresId;
        private Int32 Field_marcaId;
        private Int32 Field_claseId;
        private Int32 Field_combustibleId;
        private Int32 Field_nacionalidadId;
        private Int32 Field_categoriaId;
        private Int32 Field_servicioId;
        private Int32 Field_frenosId;
        private Int32 Field_tipoCajaId;
        private Int32 Field_tipologiaId;
        private Int32 Field_transmisionId;
        private String Field_fechaModificacion;
        private String Field_fechaRegistro;
        private String Field_usuarioCreacion;
        private String Field_usuarioModificacion;
        private Int32 Field_estadoId;
        private Double Field_valorUM;
        /// <summary>
        /// Private concrete subclass, because the outer class is abstract. GetInstance uses it to
        /// hand out plain instances.
        /// </summary>
        private class iTableFasecoldaCambiosGuia : TableFasecoldaCambiosGuia {
            /// <summary>
            /// Runs only the base parameterless constructor, so ID is 0 and nothing is loaded.
            /// </summary>
            public iTableFasecoldaCambiosGuia() : base () { }
            /// <summary>
            /// Passes through to the loading constructor, so GetInstance(ID) throws
            /// DBNotFoundException when a positive id has no row.
            /// </summary>
            public iTableFasecoldaCambiosGuia(int _ID) : base (_ID) { }
        }
        /// <summary>
        /// Each value is at the same time the column position in SELECT *, the index into
        /// FullFieldNames and the number kept in EditableFields. Inserting or reordering a member
        /// breaks all four unless they are changed together.
        /// </summary>
        public enum Fields : int {
            /// <summary>
            /// Member names match FullFieldNames with the table prefix removed. ID, value 0, is
            /// skipped by Update_Query's SET list, so a 0 in EditableFields matters only to the
            /// partial getter check.
            /// </summary>
            ID = 0,
            RowGroup = 1,
            ID_FasecoldaSchedule = 2,
            ProcState = 3,
            DCreated = 4,
            Field_id = 5,
            Field_ejes = 6,
            Field_consecutivo = 7,
            Field_codigo = 8,
            Field_cilindraje = 9,
            Field_importadoMostrar = 10,
            Field_peso = 11,
            Field_pesoCategoria = 12,
            Field_potencia = 13,
            Field_capacidadPasajeros = 14,
            Field_capacidadCarga = 15,
            Field_puertas = 16,
            Field_aireAcondicionadoMostrar = 17,
            Field_tipoAireAcondicionado = 18,
            Field_novedad = 19,
            Field_observacion = 20,
            Field_bcpp = 21,
            Field_camaraReversaMostrar = 22,
            Field_exploradorasMostrar = 23,
            Field_sensoresMostrar = 24,
            Field_sistemaAlimentacion = 25,
            Field_sunroofMostrar = 26,
            Field_suspensiontrasera = 27,
            Field_tacometro = 28,
            Field_tipoDireccion = 29,
            Field_tipoFaros = 30,
            Field_traccion = 31,
            Field_absMostrar = 32,
            Field_sillasElectricas = 33,
            Field_vidriosElectricos = 34,
            Field_airbags = 35,
            Field_espejosElectricos = 36,
            Field_tapiceriaCueroMostrar = 37,
            Field_largo = 38,
            Field_segmentoTamaño = 39,
            Field_segmentoCilindraje = 40,
            Field_grupoActualizacion = 41,
            Field_homoloCodigo = 42,
            Field_um = 43,
            Field_marca = 44,
            Field_clase = 45,
            Field_referenciaUno = 46,
            Field_referenciaDos = 47,
            Field_referenciaTres = 48,
            Field_nacionalidad = 49,
            Field_servicio = 50,
            Field_combustible = 51,
            Field_tipoCaja = 52,
            Field_transmision = 53,
            Field_frenos = 54,
            Field_categoria = 55,
            Field_tipologia = 56,
            Field_valor = 57,
            Field_modelo = 58,
            Field_modeloId = 59,
            Field_estadoVehiculo = 60,
            Field_codigoFoto = 61,
            Field_referenciaUnoId = 62,
            Field_referenciaDosId = 63,
            Field_referenciaTresId = 64,
            Field_marcaId = 65,
            Field_claseId = 66,
            Field_combustibleId = 67,
            Field_nacionalidadId = 68,
            Field_categoriaId = 69,
            Field_servicioId = 70,
            Field_frenosId = 71,
            Field_tipoCajaId = 72,
            Field_tipologiaId = 73,
            Field_transmisionId = 74,
            Field_fechaModificacion = 75,
            Field_fechaRegistro = 76,
            Field_usuarioCreacion = 77,
            Field_usuarioModificacion = 78,
            Field_estadoId = 79,
            /// <summary>
            /// The comma after the last member is allowed in C# and adds nothing.
            /// </summary>
            Field_valorUM = 80,
        }
        #endregion
        #region "Instance methods"
        /// <summary>
        /// Fills all the fields with information on database using a primary key
        /// </summary>
        /// <param name="_ID">Unique ID</param>
        public override void GetByID(int _ID) {
            // ID is set before the check, so a non-positive id leaves the object with that id and
            // all other fields unchanged, and no query runs.
            ID = _ID;
            if (ID > 0) {
            	// The builder is created on first use by whichever query method runs first, and
            	// reused afterwards.
            	if (SQL == null) SQL = new StringBuilder();
            	// sql receives the finished text inside the lock and is used after it. The
            	// database call therefore runs without holding the builder, and other calls on
            	// this instance can reuse it meanwhile.
            	string sql = string.Empty;
                lock (SQL) {
                	// _ID is an int, so appending it gives only digits to the statement.
                	SQL.Clear().Append("SELECT * FROM FasecoldaCambiosGuia WHERE ID = ").Append(_ID);
                	// ToString produces a new string, so later reuse of the builder does not alter
                	// this text.
                	sql = SQL.ToString();
                }
                // using disposes T when the block ends, including when the not-found exception is
                // thrown.
                using (DataTable T = AppEngine.Data.Dao.dbengine.SQLOperations.GetData(sql)) {
                    // On a hit, all 80 non-key fields are overwritten. PartialContent and
                    // EditableFields are left as they were, so a partial object stays partial and
                    // earlier edits stay tracked for the next Update_Query.
                    if (T.Rows.Count > 0) {
                        // If more than one row matched, only the first would be used.
                        DataRow R = T.Rows[0];
                        // Columns are read by position, from 1 to 80, which assumes SELECT *
                        // returns them in the same order as the Fields enum. A DBNull in any
                        // column makes its cast throw.
                        RowGroup = (String)R[1];
                        ID_FasecoldaSchedule = (Int32)R[2];
                        ProcState = (Int32)R[3];
                        DCreated = (DateTime)R[4];
                        Field_id = (Int32)R[5];
                        Field_ejes = (Int32)R[6];
                        Field_consecutivo = (String)R[7];
                        Field_codigo = (String)R[8];
                        Field_cilindraje = (Int32)R[9];
                        Field_importadoMostrar = (String)R[10];
                        Field_peso = (Int32)R[11];
                        Field_pesoCategoria = (Int32)R[12];
                        Field_potencia = (Int32)R[13];
                        Field_capacidadPasajeros = (Int32)R[14];
                        Field_capacidadCarga = (Int32)R[15];
                        Field_puertas = (Int32)R[16];
                        Field_aireAcondicionadoMostrar = (String)R[17];
                        Field_tipoAireAcondicionado = (String)R[18];
                        Field_novedad = (String)R[19];
                        Field_observacion = (String)R[20];
                        Field_bcpp = (Int32)R[21];
                        Field_camaraReversaMostrar = (String)R[22];
                        Field_exploradorasMostrar = (String)R[23];
                        Field_sensoresMostrar = (String)R[24];
                        Field_sistemaAlimentacion = (String)R[25];
                        Field_sunroofMostrar = (String)R[26];
                        Field_suspensiontrasera = (String)R[27];
                        Field_tacometro = (String)R[28];
                        Field_tipoDireccion = (String)R[29];
                        Field_tipoFaros = (String)R[30];
                        Field_traccion = (String)R[31];
                        Field_absMostrar = (String)R[32];
                        Field_sillasElectricas = (String)R[33];
                        Field_vidriosElectricos = (String)R[34];
                        Field_airbags = (Int32)R[35];
                        Field_espejosElectricos = (String)R[36];
                        Field_tapiceriaCueroMostrar = (String)R[37];
                        Field_largo = (Int32)R[38];
                        Field_segmentoTamaño = (String)R[39];
                        Field_segmentoCilindraje = (String)R[40];
                        Field_grupoActualizacion = (Int32)R[41];
                        Field_homoloCodigo = (String)R[42];
                        Field_um = (Boolean)R[43];
                        Field_marca = (String)R[44];
                        Field_clase = (String)R[45];
                        Field_referenciaUno = (String)R[46];
                        Field_referenciaDos = (String)R[47];
                        Field_referenciaTres = (String)R[48];
                        Field_nacionalidad = (String)R[49];
                        Field_servicio = (String)R[50];
                        Field_combustible = (String)R[51];
                        Field_tipoCaja = (String)R[52];
                        Field_transmision = (String)R[53];
                        Field_frenos = (String)R[54];
                        Field_categoria = (String)R[55];
                        Field_tipologia = (String)R[56];
                        Field_valor = (Double)R[57];
                        Field_modelo = (String)R[58];
                        Field_modeloId = (Int32)R[59];
                        Field_estadoVehiculo = (String)R[60];
                        Field_codigoFoto = (String)R[61];
                        Field_referenciaUnoId = (Int32)R[62];
                        Field_referenciaDosId = (Int32)R[63];
                        Field_referenciaTresId = (Int32)R[64];
                        Field_marcaId = (Int32)R[65];
                        Field_claseId = (Int32)R[66];
                        Field_combustibleId = (Int32)R[67];
                        Field_nacionalidadId = (Int32)R[68];
                        Field_categoriaId = (Int32)R[69];
                        Field_servicioId = (Int32)R[70];
                        Field_frenosId = (Int32)R[71];
                        Field_tipoCajaId = (Int32)R[72];
                        Field_tipologiaId = (Int32)R[73];
                        Field_transmisionId = (Int32)R[74];
                        Field_fechaModificacion = (String)R[75];
                        Field_fechaRegistro = (String)R[76];
                        Field_usuarioCreacion = (String)R[77];
                        Field_usuarioModificacion = (String)R[78];
                        Field_estadoId = (Int32)R[79];
                        Field_valorUM = (Double)R[80];
                    }
                    else {
                        // ID is reset to 0 before throwing, so a caller that catches the exception
                        // holds an object that Save would insert as a new row.
                        ID = 0;
                        // The message carries the requested id, and TABLE_NAME identifies the
                        // table to whoever handles the exception.
                        throw new DBNotFoundException("No existe un elemento TableFasecoldaCambiosGuia con ID: " + _ID, TABLE_NAME);
                    }
                }
            }
        }
        #region "UpdateThis"
        /// <summary>
        /// Builds the UPDATE for the row whose key is ID. It writes only the tracked fields when
        /// the object is partial or any field has been set, and writes every column otherwise.
        /// </summary>
        protected override String Update_Query() {
            // Shares the instance builder with GetByID, SaveNew_Query and DeleteThis.
            if (SQL == null) SQL = new StringBuilder();
            string sql = string.Empty;
            // The lock spans clearing, appending and ToString, so the text returned belongs to
            // this call only.
            lock (SQL) {
                // Clear drops any text left in the builder by an earlier query on this instance.
                SQL.Clear();
            	// Column names are written table-qualified as FasecoldaCambiosGuia.Column,
            	// matching FullFieldNames.
            	SQL.Append("UPDATE FasecoldaCambiosGuia SET ");
                // A non-empty EditableFields means a setter, SetValue or ForceUpdateField has run.
                // Only those columns are written, so columns the object never loaded or touched
                // keep their stored values.
                if (PartialContent || EditableFields.Count > 0) {
                    // Only the edited fields are written
                    int F = 0;
                    // Index 0, the ID, is never written. The key only appears in the WHERE clause.
                    if (EditableFields.Contains(1)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.RowGroup = '").Append(RowGroup.Replace("'", "''")).Append("'");
                    // F++ > 0 puts ", " before every assignment except the first. Example: with 2
                    // and 5 tracked and values 7 and 9, the list reads
                    // "FasecoldaCambiosGuia.ID_FasecoldaSchedule = 7,
                    // FasecoldaCambiosGuia.Field_id = 9".
                    if (EditableFields.Contains(2)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.ID_FasecoldaSchedule = ").Append(ID_FasecoldaSchedule);
                    if (EditableFields.Contains(3)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.ProcState = ").Append(ProcState);
                    // DCreated is formatted with setDateTimeFormat from the base class and quoted
                    // as a string literal.
                    if (EditableFields.Contains(4)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.DCreated = '").Append(DCreated.ToString(setDateTimeFormat)).Append("'");
                    // Columns are emitted in enum order, not in the order the setters ran, so any
                    // order of the same edits gives the same SET list.
                    if (EditableFields.Contains(5)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_id = ").Append(Field_id);
                    if (EditableFields.Contains(6)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_ejes = ").Append(Field_ejes);
                    // String values are quoted with single quotes doubled. Replace is called
                    // directly here, so the string field must not be null when it is written.
                    if (EditableFields.Contains(7)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_consecutivo = '").Append(Field_consecutivo.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(8)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_codigo = '").Append(Field_codigo.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(9)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_cilindraje = ").Append(Field_cilindraje);
                    if (EditableFields.Contains(10)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_importadoMostrar = '").Append(Field_importadoMostrar.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(11)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_peso = ").Append(Field_peso);
                    if (EditableFields.Contains(12)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_pesoCategoria = ").Append(Field_pesoCategoria);
                    if (EditableFields.Contains(13)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_potencia = ").Append(Field_potencia);
                    if (EditableFields.Contains(14)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_capacidadPasajeros = ").Append(Field_capacidadPasajeros);
                    if (EditableFields.Contains(15)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_capacidadCarga = ").Append(Field_capacidadCarga);
                    if (EditableFields.Contains(16)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_puertas = ").Append(Field_puertas);
                    if (EditableFields.Contains(17)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_aireAcondicionadoMostrar = '").Append(Field_aireAcondicionadoMostrar.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(18)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tipoAireAcondicionado = '").Append(Field_tipoAireAcondicionado.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(19)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_novedad = '").Append(Field_novedad.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(20)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_observacion = '").Append(Field_observacion.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(21)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_bcpp = ").Append(Field_bcpp);
                    if (EditableFields.Contains(22)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_camaraReversaMostrar = '").Append(Field_camaraReversaMostrar.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(23)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_exploradorasMostrar = '").Append(Field_exploradorasMostrar.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(24)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_sensoresMostrar = '").Append(Field_sensoresMostrar.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(25)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_sistemaAlimentacion = '").Append(Field_sistemaAlimentacion.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(26)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_sunroofMostrar = '").Append(Field_sunroofMostrar.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(27)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_suspensiontrasera = '").Append(Field_suspensiontrasera.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(28)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tacometro = '").Append(Field_tacometro.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(29)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tipoDireccion = '").Append(Field_tipoDireccion.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(30)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tipoFaros = '").Append(Field_tipoFaros.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(31)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_traccion = '").Append(Field_traccion.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(32)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_absMostrar = '").Append(Field_absMostrar.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(33)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_sillasElectricas = '").Append(Field_sillasElectricas.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(34)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_vidriosElectricos = '").Append(Field_vidriosElectricos.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(35)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_airbags = ").Append(Field_airbags);
                    if (EditableFields.Contains(36)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_espejosElectricos = '").Append(Field_espejosElectricos.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(37)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tapiceriaCueroMostrar = '").Append(Field_tapiceriaCueroMostrar.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(38)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_largo = ").Append(Field_largo);
                    if (EditableFields.Contains(39)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_segmentoTamaño = '").Append(Field_segmentoTamaño.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(40)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_segmentoCilindraje = '").Append(Field_segmentoCilindraje.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(41)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_grupoActualizacion = ").Append(Field_grupoActualizacion);
                    if (EditableFields.Contains(42)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_homoloCodigo = '").Append(Field_homoloCodigo.Replace("'", "''")).Append("'");
                    // Booleans are written as 1 or 0, which SQL Server converts for a bit column.
                    if (EditableFields.Contains(43)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_um = ").Append(Field_um ? 1 : 0);
                    if (EditableFields.Contains(44)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_marca = '").Append(Field_marca.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(45)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_clase = '").Append(Field_clase.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(46)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_referenciaUno = '").Append(Field_referenciaUno.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(47)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_referenciaDos = '").Append(Field_referenciaDos.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(48)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_referenciaTres = '").Append(Field_referenciaTres.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(49)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_nacionalidad = '").Append(Field_nacionalidad.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(50)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_servicio = '").Append(Field_servicio.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(51)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_combustible = '").Append(Field_combustible.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(52)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tipoCaja = '").Append(Field_tipoCaja.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(53)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_transmision = '").Append(Field_transmision.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(54)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_frenos = '").Append(Field_frenos.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(55)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_categoria = '").Append(Field_categoria.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(56)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tipologia = '").Append(Field_tipologia.Replace("'", "''")).Append("'");
                    // F50 followed by trimming the zeros avoids exponent notation. For example
                    // 1E-05 becomes "0.00001" and 250000 becomes "250000.". Once trimmed, a whole
                    // number keeps its trailing point, which SQL Server still reads as a number.
                    if (EditableFields.Contains(57)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_valor = ").Append(Field_valor.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] { '0' }));
                    if (EditableFields.Contains(58)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_modelo = '").Append(Field_modelo.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(59)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_modeloId = ").Append(Field_modeloId);
                    if (EditableFields.Contains(60)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_estadoVehiculo = '").Append(Field_estadoVehiculo.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(61)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_codigoFoto = '").Append(Field_codigoFoto.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(62)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_referenciaUnoId = ").Append(Field_referenciaUnoId);
                    if (EditableFields.Contains(63)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_referenciaDosId = ").Append(Field_referenciaDosId);
                    if (EditableFields.Contains(64)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_referenciaTresId = ").Append(Field_referenciaTresId);
                    if (EditableFields.Contains(65)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_marcaId = ").Append(Field_marcaId);
                    if (EditableFields.Contains(66)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_claseId = ").Append(Field_claseId);
                    if (EditableFields.Contains(67)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_combustibleId = ").Append(Field_combustibleId);
                    if (EditableFields.Contains(68)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_nacionalidadId = ").Append(Field_nacionalidadId);
                    if (EditableFields.Contains(69)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_categoriaId = ").Append(Field_categoriaId);
                    if (EditableFields.Contains(70)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_servicioId = ").Append(Field_servicioId);
                    if (EditableFields.Contains(71)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_frenosId = ").Append(Field_frenosId);
                    if (EditableFields.Contains(72)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tipoCajaId = ").Append(Field_tipoCajaId);
                    if (EditableFields.Contains(73)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_tipologiaId = ").Append(Field_tipologiaId);
                    if (EditableFields.Contains(74)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_transmisionId = ").Append(Field_transmisionId);
                    if (EditableFields.Contains(75)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_fechaModificacion = '").Append(Field_fechaModificacion.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(76)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_fechaRegistro = '").Append(Field_fechaRegistro.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(77)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_usuarioCreacion = '").Append(Field_usuarioCreacion.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(78)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_usuarioModificacion = '").Append(Field_usuarioModificacion.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(79)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_estadoId = ").Append(Field_estadoId);
                    // The last tracked column, number 80, is formatted the same way as
                    // Field_valor.
                    if (EditableFields.Contains(80)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append("FasecoldaCambiosGuia.Field_valorUM = ").Append(Field_valorUM.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] { '0' }));
                }
                else {
                    // All fields are editable
                    SQL.Append("FasecoldaCambiosGuia.RowGroup = '").Append(RowGroup.Replace("'", "''")).Append("',");
                    // Int entries get their comma from a separate Append, while string entries
                    // carry it inside the closing "',".
                    SQL.Append("FasecoldaCambiosGuia.ID_FasecoldaSchedule = ").Append(ID_FasecoldaSchedule).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.ProcState = ").Append(ProcState).Append(",");
                    // Same DCreated formatting as in the tracked branch.
                    SQL.Append("FasecoldaCambiosGuia.DCreated = '").Append(DCreated.ToString(setDateTimeFormat)).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_id = ").Append(Field_id).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_ejes = ").Append(Field_ejes).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_consecutivo = '").Append(Field_consecutivo.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_codigo = '").Append(Field_codigo.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_cilindraje = ").Append(Field_cilindraje).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_importadoMostrar = '").Append(Field_importadoMostrar.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_peso = ").Append(Field_peso).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_pesoCategoria = ").Append(Field_pesoCategoria).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_potencia = ").Append(Field_potencia).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_capacidadPasajeros = ").Append(Field_capacidadPasajeros).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_capacidadCarga = ").Append(Field_capacidadCarga).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_puertas = ").Append(Field_puertas).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_aireAcondicionadoMostrar = '").Append(Field_aireAcondicionadoMostrar.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_tipoAireAcondicionado = '").Append(Field_tipoAireAcondicionado.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_novedad = '").Append(Field_novedad.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_observacion = '").Append(Field_observacion.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_bcpp = ").Append(Field_bcpp).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_camaraReversaMostrar = '").Append(Field_camaraReversaMostrar.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_exploradorasMostrar = '").Append(Field_exploradorasMostrar.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_sensoresMostrar = '").Append(Field_sensoresMostrar.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_sistemaAlimentacion = '").Append(Field_sistemaAlimentacion.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_sunroofMostrar = '").Append(Field_sunroofMostrar.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_suspensiontrasera = '").Append(Field_suspensiontrasera.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_tacometro = '").Append(Field_tacometro.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_tipoDireccion = '").Append(Field_tipoDireccion.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_tipoFaros = '").Append(Field_tipoFaros.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_traccion = '").Append(Field_traccion.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_absMostrar = '").Append(Field_absMostrar.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_sillasElectricas = '").Append(Field_sillasElectricas.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_vidriosElectricos = '").Append(Field_vidriosElectricos.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_airbags = ").Append(Field_airbags).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_espejosElectricos = '").Append(Field_espejosElectricos.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_tapiceriaCueroMostrar = '").Append(Field_tapiceriaCueroMostrar.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_largo = ").Append(Field_largo).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_segmentoTamaño = '").Append(Field_segmentoTamaño.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_segmentoCilindraje = '").Append(Field_segmentoCilindraje.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_grupoActualizacion = ").Append(Field_grupoActualizacion).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_homoloCodigo = '").Append(Field_homoloCodigo.Replace("'", "''")).Append("',");
                    // The bool is written as 1 or 0, as in the tracked branch.
                    SQL.Append("FasecoldaCambiosGuia.Field_um = ").Append(Field_um ? 1 : 0).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_marca = '").Append(Field_marca.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_clase = '").Append(Field_clase.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_referenciaUno = '").Append(Field_referenciaUno.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_referenciaDos = '").Append(Field_referenciaDos.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_referenciaTres = '").Append(Field_referenciaTres.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_nacionalidad = '").Append(Field_nacionalidad.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_servicio = '").Append(Field_servicio.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_combustible = '").Append(Field_combustible.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_tipoCaja = '").Append(Field_tipoCaja.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_transmision = '").Append(Field_transmision.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_frenos = '").Append(Field_frenos.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_categoria = '").Append(Field_categoria.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_tipologia = '").Append(Field_tipologia.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_valor = ").Append(Field_valor.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] { '0' })).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_modelo = '").Append(Field_modelo.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_modeloId = ").Append(Field_modeloId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_estadoVehiculo = '").Append(Field_estadoVehiculo.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_codigoFoto = '").Append(Field_codigoFoto.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_referenciaUnoId = ").Append(Field_referenciaUnoId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_referenciaDosId = ").Append(Field_referenciaDosId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_referenciaTresId = ").Append(Field_referenciaTresId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_marcaId = ").Append(Field_marcaId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_claseId = ").Append(Field_claseId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_combustibleId = ").Append(Field_combustibleId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_nacionalidadId = ").Append(Field_nacionalidadId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_categoriaId = ").Append(Field_categoriaId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_servicioId = ").Append(Field_servicioId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_frenosId = ").Append(Field_frenosId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_tipoCajaId = ").Append(Field_tipoCajaId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_tipologiaId = ").Append(Field_tipologiaId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_transmisionId = ").Append(Field_transmisionId).Append(",");
                    SQL.Append("FasecoldaCambiosGuia.Field_fechaModificacion = '").Append(Field_fechaModificacion.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_fechaRegistro = '").Append(Field_fechaRegistro.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_usuarioCreacion = '").Append(Field_usuarioCreacion.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_usuarioModificacion = '").Append(Field_usuarioModificacion.Replace("'", "''")).Append("',");
                    SQL.Append("FasecoldaCambiosGuia.Field_estadoId = ").Append(Field_estadoId).Append(",");
                    // Field_valorUM ends with a space instead of a comma, which closes the SET
                    // list before " WHERE".
                    SQL.Append("FasecoldaCambiosGuia.Field_valorUM = ").Append(Field_valorUM.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] { '0' })).Append(" ");
                }
                // The WHERE clause uses the in-memory ID, so the update reaches the row loaded or
                // inserted under that id, and no row if ID does not exist.
                SQL.Append(" WHERE ID = ").Append(ID).Append(";");
                // The statement ends with a semicolon, for example "... WHERE ID = 15;".
                sql = SQL.ToString();
            }
            // The returned string is separate from the builder, so a later query on this instance
            // cannot change what the caller received.
            return sql;
        }
        /// <summary>
        /// Saves current table record. If ID is 0, executes SaveNew
        /// </summary>
        public override void Save() {
            // ID above 0 means the row exists as far as this object knows, and 0 or a negative id
            // goes to SaveNew. EditableFields is not cleared after a successful update, so the
            // next Update_Query writes the same columns again along with any new ones.
            if (ID > 0) {
                // Update_Query runs outside the try. An error while building the text, such as a
                // null string reaching Replace, therefore comes out as is rather than wrapped in
                // DBSQLException.
                string sql = Update_Query();
                // Execution failures are rethrown as DBSQLException carrying the table name and
                // the exact SQL text, which is kept for diagnosis.
                try { AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand(sql); }
                catch (SqlException SqlEx) { throw new DBSQLException(TABLE_NAME, sql, SqlEx); }
                catch (Exception Ex) { throw new DBSQLException(TABLE_NAME, sql, Ex); }
            }
            else SaveNew();
        }
        #endregion
        #region "SaveNew"
        protected override string SaveNew_Query(bool OmitDeclareStatements) {
            // Created lazily as in the other builders. From then on the builder lives as long as
            // the object.
            if (SQL == null) SQL = new StringBuilder();
			string sql = string.Empty;
			// One StringBuilder per instance is reused for every query. The lock keeps Clear,
			// Append and ToString on it from interleaving between threads that share the instance.
			lock (SQL) {
            	// OmitDeclareStatements lets a caller join several inserts in one batch that
            	// declares @ID only once. The column list and the VALUES list must keep the same
            	// order as the Fields enum.
            	SQL.Clear();
                    // Fields on table
	                SQL.Append(OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;").Append("SELECT @ID = NEXT VALUE FOR FasecoldaCambiosGuia_ID; INSERT INTO FasecoldaCambiosGuia ").Append("(FasecoldaCambiosGuia.ID, FasecoldaCambiosGuia.RowGroup, FasecoldaCambiosGuia.ID_FasecoldaSchedule, FasecoldaCambiosGuia.ProcState, FasecoldaCambiosGuia.DCreated, FasecoldaCambiosGuia.Field_id, FasecoldaCambiosGuia.Field_ejes, FasecoldaCambiosGuia.Field_consecutivo, FasecoldaCambiosGuia.Field_codigo, FasecoldaCambiosGuia.Field_cilindraje, FasecoldaCambiosGuia.Field_importadoMostrar, FasecoldaCambiosGuia.Field_peso, FasecoldaCambiosGuia.Field_pesoCategoria, FasecoldaCambiosGuia.Field_potencia, FasecoldaCambiosGuia.Field_capacidadPasajeros, FasecoldaCambiosGuia.Field_capacidadCarga, FasecoldaCambiosGuia.Field_puertas, FasecoldaCambiosGuia.Field_aireAcondicionadoMostrar, FasecoldaCambiosGuia.Field_tipoAireAcondicionado, FasecoldaCambiosGuia.Field_novedad, FasecoldaCambiosGuia.Field_observacion, FasecoldaCambiosGuia.Field_bcpp, FasecoldaCambiosGuia.Field_camaraReversaMostrar, FasecoldaCambiosGuia.Field_exploradorasMostrar, FasecoldaCambiosGuia.Field_sensoresMostrar, FasecoldaCambiosGuia.Field_sistemaAlimentacion, FasecoldaCambiosGuia.Field_sunroofMostrar, FasecoldaCambiosGuia.Field_suspensiontrasera, FasecoldaCambiosGuia.Field_tacometro, FasecoldaCambiosGuia.Field_tipoDireccion, FasecoldaCambiosGuia.Field_tipoFaros, FasecoldaCambiosGuia.Field_traccion, FasecoldaCambiosGuia.Field_absMostrar, FasecoldaCambiosGuia.Field_sillasElectricas, FasecoldaCambiosGuia.Field_vidriosElectricos, FasecoldaCambiosGuia.Field_airbags, FasecoldaCambiosGuia.Field_espejosElectricos, FasecoldaCambiosGuia.Field_tapiceriaCueroMostrar, FasecoldaCambiosGuia.Field_largo, FasecoldaCambiosGuia.Field_segmentoTamaño, FasecoldaCambiosGuia.Field_segmentoCilindraje, FasecoldaCambiosGuia.Field_grupoActualizacion, FasecoldaCambiosGuia.Field_homoloCodigo, FasecoldaCambiosGuia.Field_um, FasecoldaCambiosGuia.Field_marca, FasecoldaCambiosGuia.Field_clase, FasecoldaCambiosGuia.Field_referenciaUno, FasecoldaCambiosGuia.Field_referenciaDos, FasecoldaCambiosGuia.Field_referenciaTres, FasecoldaCambiosGuia.Field_nacionalidad, FasecoldaCambiosGuia.Field_servicio, FasecoldaCambiosGuia.Field_combustible, FasecoldaCambiosGuia.Field_tipoCaja, FasecoldaCambiosGuia.Field_transmision, FasecoldaCambiosGuia.Field_frenos, FasecoldaCambiosGuia.Field_categoria, FasecoldaCambiosGuia.Field_tipologia, FasecoldaCambiosGuia.Field_valor, FasecoldaCambiosGuia.Field_modelo, FasecoldaCambiosGuia.Field_modeloId, FasecoldaCambiosGuia.Field_estadoVehiculo, FasecoldaCambiosGuia.Field_codigoFoto, FasecoldaCambiosGuia.Field_referenciaUnoId, FasecoldaCambiosGuia.Field_referenciaDosId, FasecoldaCambiosGuia.Field_referenciaTresId, FasecoldaCambiosGuia.Field_marcaId, FasecoldaCambiosGuia.Field_claseId, FasecoldaCambiosGuia.Field_combustibleId, FasecoldaCambiosGuia.Field_nacionalidadId, FasecoldaCambiosGuia.Field_categoriaId, FasecoldaCambiosGuia.Field_servicioId, FasecoldaCambiosGuia.Field_frenosId, FasecoldaCambiosGuia.Field_tipoCajaId, FasecoldaCambiosGuia.Field_tipologiaId, FasecoldaCambiosGuia.Field_transmisionId, FasecoldaCambiosGuia.Field_fechaModificacion, FasecoldaCambiosGuia.Field_fechaRegistro, FasecoldaCambiosGuia.Field_usuarioCreacion, FasecoldaCambiosGuia.Field_usuarioModificacion, FasecoldaCambiosGuia.Field_estadoId, FasecoldaCambiosGuia.Field_valorUM) VALUES(").Append("@ID").Append(",").Append("'").Append(Value(RowGroup)).Append("'").Append(",").Append(ID_FasecoldaSchedule).Append(",").Append(ProcState).Append(",").Append("'").Append(DCreated.ToString(setDateTimeFormat)).Append("'").Append(",").Append(Field_id).Append(",").Append(Field_ejes).Append(",").Append("'").Append(Value(Field_consecutivo)).Append("'").Append(",").Append("'").Append(Value(Field_codigo)).Append("'").Append(",").Append(Field_cilindraje).Append(",").Append("'").Append(Value(Field_importadoMostrar)).Append("'").Append(",").Append(Field_peso).Append(",").Append(Field_pesoCategoria).Append(",").Append(Field_potencia).Append(",").Append(Field_capacidadPasajeros).Append(",").Append(Field_capacidadCarga).Append(",").Append(Field_puertas).Append(",").Append("'").Append(Value(Field_aireAcondicionadoMostrar)).Append("'").Append(",").Append("'").Append(Value(Field_tipoAireAcondicionado)).Append("'").Append(",").Append("'").Append(Value(Field_novedad)).Append("'").Append(",").Append("'").Append(Value(Field_observacion)).Append("'").Append(",").Append(Field_bcpp).Append(",").Append("'").Append(Value(Field_camaraReversaMostrar)).Append("'").Append(",").Append("'").Append(Value(Field_exploradorasMostrar)).Append("'").Append(",").Append("'").Append(Value(Field_sensoresMostrar)).Append("'").Append(",").Append("'").Append(Value(Field_sistemaAlimentacion)).Append("'").Append(",").Append("'").Append(Value(Field_sunroofMostrar)).Append("'").Append(",").Append("'").Append(Value(Field_suspensiontrasera)).Append("'").Append(",").Append("'").Append(Value(Field_tacometro)).Append("'").Append(",").Append("'").Append(Value(Field_tipoDireccion)).Append("'").Append(",").Append("'").Append(Value(Field_tipoFaros)).Append("'").Append(",").Append("'").Append(Value(Field_traccion)).Append("'").Append(",").Append("'").Append(Value(Field_absMostrar)).Append("'").Append(",").Append("'").Append(Value(Field_sillasElectricas)).Append("'").Append(",").Append("'").Append(Value(Field_vidriosElectricos)).Append("'").Append(",").Append(Field_airbags).Append(",").Append("'").Append(Value(Field_espejosElectricos)).Append("'").Append(",").Append("'").Append(Value(Field_tapiceriaCueroMostrar)).Append("'").Append(",").Append(Field_largo).Append(",").Append("'").Append(Value(Field_segmentoTamaño)).Append("'").Append(",").Append("'").Append(Value(Field_segmentoCilindraje)).Append("'").Append(",").Append(Field_grupoActualizacion).Append(",").Append("'").Append(Value(Field_homoloCodigo)).Append("'").Append(",").Append(Field_um ? 1 : 0).Append(",").Append("'").Append(Value(Field_marca)).Append("'").Append(",").Append("'").Append(Value(Field_clase)).Append("'").Append(",").Append("'").Append(Value(Field_referenciaUno)).Append("'").Append(",").Append("'").Append(Value(Field_referenciaDos)).Append("'").Append(",").Append("'").Append(Value(Field_referenciaTres)).Append("'").Append(",").Append("'").Append(Value(Field_nacionalidad)).Append("'").Append(",").Append("'").Append(Value(Field_servicio)).Append("'").Append(",").Append("'").Append(Value(Field_combustible)).Append("'").Append(",").Append("'").Append(Value(Field_tipoCaja)).Append("'").Append(",").Append("'").Append(Value(Field_transmision)).Append("'").Append(",").Append("'").Append(Value(Field_frenos)).Append("'").Append(",").Append("'").Append(Value(Field_categoria)).Append("'").Append(",").Append("'").Append(Value(Field_tipologia)).Append("'").Append(",").Append(Field_valor.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] { '0' })).Append(",").Append("'").Append(Value(Field_modelo)).Append("'").Append(",").Append(Field_modeloId).Append(",").Append("'").Append(Value(Field_estadoVehiculo)).Append("'").Append(",").Append("'").Append(Value(Field_codigoFoto)).Append("'").Append(",").Append(Field_referenciaUnoId).Append(",").Append(Field_referenciaDosId).Append(",").Append(Field_referenciaTresId).Append(",").Append(Field_marcaId).Append(",").Append(Field_claseId).Append(",").Append(Field_combustibleId).Append(",").Append(Field_nacionalidadId).Append(",").Append(Field_categoriaId).Append(",").Append(Field_servicioId).Append(",").Append(Field_frenosId).Append(",").Append(Field_tipoCajaId).Append(",").Append(Field_tipologiaId).Append(",").Append(Field_transmisionId).Append(",").Append("'").Append(Value(Field_fechaModificacion)).Append("'").Append(",").Append("'").Append(Value(Field_fechaRegistro)).Append("'").Append(",").Append("'").Append(Value(Field_usuarioCreacion)).Append("'").Append(",").Append("'").Append(Value(Field_usuarioModificacion)).Append("'").Append(",").Append(Field_estadoId).Append(",").Append(Field_valorUM.ToString("F50", System.Globalization.CultureInfo.InvariantCulture).TrimEnd(new char[] { '0' })).Append(");");
                // String values pass through Value(), which doubles single quotes, for example
                // O'Neil becomes O''Neil. A null string appends nothing, so the column receives
                // ''. Doubles use F50 with trailing zeros trimmed, for example 12.5 becomes "12.5"
                // and 3.0 becomes "3.". Booleans are written as 1 or 0.
                sql = SQL.ToString();
            }
            // The returned text does not end in SELECT @ID, since SaveNew appends that. A caller
            // that passes OmitDeclareStatements true must declare @ID itself before the first
            // insert in its batch.
            return sql;
        }
        /// <summary>
        /// Saves the current table information to database
        /// </summary>
        public override void SaveNew() {
            // A partial object may hold default values in fields that were never loaded, so it is
            // refused before any SQL is built.
            if (PartialContent) throw new QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database", string.Empty);
            // false keeps the DECLARE @ID so that the batch runs on its own.
            string sql = SaveNew_Query(false);
            // The trailing SELECT @ID makes the batch return the id that was just inserted, which
            // GetUniqueValue reads as a single value.
            sql += "SELECT @ID;";
            // failureInspected records whether a failure has already been inspected. Only the first failure can
            // set retry, so at most one retry follows a resync; any second failure is rethrown.
            bool failureInspected = false;
            // The loop ends either by return on success or by a throw. A pass reaches the bottom
            // only when retry was set.
            while (true) {
                // Declared inside the loop so that a value from the previous pass never carries
                // over.
                bool retry = false;
                try {
                    // On success the new id is stored, and the object then counts as an existing
                    // row for Save.
                    ID = (int)AppEngine.Data.Dao.dbengine.SQLOperations.GetUniqueValue(sql);
                    // Leaves both the loop and the method at once. Apart from ID, the object's
                    // tracking state is left as it was.
                    return;
                }
                catch (SqlException SqlEx) {
                    // The flag is set before the message scan, so a first failure that is not a
                    // collision still uses up the single inspection.
                    if (!failureInspected) {
                        failureInspected = true;
                        // The walk starts from the outer exception itself, so a message carried
                        // directly by SqlEx counts.
                        Exception ex = SqlEx;
                        // Walks the InnerException chain because the duplicate-key text may sit on
                        // a wrapped exception rather than the outer one. Only messages containing
                        // "PRIMARY KEY" lead to a retry.
                        while (ex != null && !retry) { if (ex.Message.Contains("PRIMARY KEY")) retry = true; else ex = ex.InnerException; }
                    }
                    // Any failure other than a first-time primary-key collision is wrapped with
                    // the table name and the SQL text.
                    if (!retry) throw new DBSQLException(TABLE_NAME, sql, SqlEx);
                }
                catch (Exception Ex) {
                    // C# takes the first matching catch, so a SqlException is handled only by the
                    // block above and never reaches this one. Exceptions from the (int) cast of
                    // the returned id also land here.
                    if (!failureInspected) {
                        failureInspected = true;
                        Exception ex = Ex;
                        // Same check as above for exceptions that are not SqlException, such as
                        // wrappers thrown by the data layer.
                        while (ex != null && !retry) { if (ex.Message.Contains("PRIMARY KEY")) retry = true; else ex = ex.InnerException; }
                    }
                    // Wrapped the same way as the SqlException branch, with the table name and the
                    // full batch text.
                    if (!retry) throw new DBSQLException(TABLE_NAME, sql, Ex);
                }
                // Runs only when retry is true. It moves the sequence to a free id before the same
                // SQL text, which still calls NEXT VALUE FOR, is executed again.
                FindNextIDAvailable();
            }
        }
        #endregion
        #region "DeleteThis"
        /// <summary>
        /// Executes the deletion of the current record on the database
        /// </summary>
        public override void DeleteThis() {
            // An unsaved object, with ID 0 or less, has no row, so nothing is deleted and no error
            // is raised. ID is not reset after a delete.
            if (ID > 0) {
                // Created lazily as in the other builders.
                if (SQL == null) SQL = new StringBuilder();
            	string sql = string.Empty;
                // Same lock use as Update_Query. The command runs after the lock is released.
                lock (SQL) {
			    	// ID is positive inside this branch, so only digits follow "ID = ", for
			    	// example "DELETE FROM FasecoldaCambiosGuia WHERE ID = 42".
			    	SQL.Clear().Append("DELETE FROM FasecoldaCambiosGuia WHERE ID = ").Append(ID);
                	sql = SQL.ToString();
                }
                // Failures are wrapped the same way as in Save, with the table name and the exact
                // statement.
                try { AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand(sql); }
                catch (SqlException SqlEx) { throw new DBSQLException(TABLE_NAME, sql, SqlEx); }
                catch (Exception Ex) { throw new DBSQLException(TABLE_NAME, sql, Ex); }
            }
        }
        #endregion
        #region "Set & Get"
        /// <summary>
        /// Returns the 81 values boxed in Fields order, so element (int)Fields.X holds field X.
        /// PartialContent is not checked, so a partial object returns defaults for fields it never
        /// loaded.
        /// </summary>
        [DebuggerNonUserCode]
        public override object[] GetThisAsArray() { return new object[] {ID, RowGroup, ID_FasecoldaSchedule, ProcState, DCreated, Field_id, Field_ejes, Field_consecutivo, Field_codigo, Field_cilindraje, Field_importadoMostrar, Field_peso, Field_pesoCategoria, Field_potencia, Field_capacidadPasajeros, Field_capacidadCarga, Field_puertas, Field_aireAcondicionadoMostrar, Field_tipoAireAcondicionado, Field_novedad, Field_observacion, Field_bcpp, Field_camaraReversaMostrar, Field_exploradorasMostrar, Field_sensoresMostrar, Field_sistemaAlimentacion, Field_sunroofMostrar, Field_suspensiontrasera, Field_tacometro, Field_tipoDireccion, Field_tipoFaros, Field_traccion, Field_absMostrar, Field_sillasElectricas, Field_vidriosElectricos, Field_airbags, Field_espejosElectricos, Field_tapiceriaCueroMostrar, Field_largo, Field_segmentoTamaño, Field_segmentoCilindraje, Field_grupoActualizacion, Field_homoloCodigo, Field_um, Field_marca, Field_clase, Field_referenciaUno, Field_referenciaDos, Field_referenciaTres, Field_nacionalidad, Field_servicio, Field_combustible, Field_tipoCaja, Field_transmision, Field_frenos, Field_categoria, Field_tipologia, Field_valor, Field_modelo, Field_modeloId, Field_estadoVehiculo, Field_codigoFoto, Field_referenciaUnoId, Field_referenciaDosId, Field_referenciaTresId, Field_marcaId, Field_claseId, Field_combustibleId, Field_nacionalidadId, Field_categoriaId, Field_servicioId, Field_frenosId, Field_tipoCajaId, Field_tipologiaId, Field_transmisionId, Field_fechaModificacion, Field_fechaRegistro, Field_usuarioCreacion, Field_usuarioModificacion, Field_estadoId, Field_valorUM}; }
        
        /// <summary>
        /// Integer entry point for the base class. The number is read as a Fields value, and
        /// numbers outside 0 to 80 match no case and change nothing.
        /// </summary>
        public override void SetValue(int Field, object Value) { SetValue((Fields)Field, Value); }
        
        /// <summary>
        /// Sets a field by enum and marks it as edited. If the direct cast fails, the value is
        /// treated as a string and parsed, for example "42" for an int field or "true" for
        /// Field_um. A value that is neither the field's type nor a parsable string throws from the
        /// catch block.
        /// </summary>
        public void SetValue(Fields Field, object Value) {
            // Each case assigns the field before calling Add. When both the cast and the fallback
            // throw, the field and its tracking therefore stay as they were.
            switch (Field) {
                // Setting ID through here changes which row Save updates. A positive id makes Save
                // update instead of insert.
                case Fields.ID: try { ID = (Int32)Value;  EditableFields.Add(0); } catch { ID = int.Parse((string)Value);  EditableFields.Add(0); } break;
                // For string fields, any non-string value is stored through ToString. A null value
                // throws on that call.
                case Fields.RowGroup: try { RowGroup = (String)Value;  EditableFields.Add(1); } catch { RowGroup = Value.ToString();  EditableFields.Add(1); } break;
                // Example for an int field: a boxed 42 is stored directly, and the string "42"
                // fails the unbox and is parsed to 42. A boxed long 42L fails both the unbox and
                // the string cast, so InvalidCastException comes out of the catch.
                case Fields.ID_FasecoldaSchedule: try { ID_FasecoldaSchedule = (Int32)Value;  EditableFields.Add(2); } catch { ID_FasecoldaSchedule = int.Parse((string)Value);  EditableFields.Add(2); } break;
                // A null Value fails the unbox with NullReferenceException, and in the catch
                // (string)null gives null, so int.Parse throws ArgumentNullException.
                case Fields.ProcState: try { ProcState = (Int32)Value;  EditableFields.Add(3); } catch { ProcState = int.Parse((string)Value);  EditableFields.Add(3); } break;
                // DateTime.Parse uses the current culture, so the same day-and-month text can
                // parse to different dates, or fail, under different culture settings.
                case Fields.DCreated: try { DCreated = (DateTime)Value;  EditableFields.Add(4); } catch { DCreated = DateTime.Parse((string)Value);  EditableFields.Add(4); } break;
                case Fields.Field_id: try { Field_id = (Int32)Value;  EditableFields.Add(5); } catch { Field_id = int.Parse((string)Value);  EditableFields.Add(5); } break;
                case Fields.Field_ejes: try { Field_ejes = (Int32)Value;  EditableFields.Add(6); } catch { Field_ejes = int.Parse((string)Value);  EditableFields.Add(6); } break;
                // For a string field a null Value passes the (String) cast, so null is stored and
                // tracked without entering the catch. A boxed number such as 5 fails the cast and
                // is stored as "5".
                case Fields.Field_consecutivo: try { Field_consecutivo = (String)Value;  EditableFields.Add(7); } catch { Field_consecutivo = Value.ToString();  EditableFields.Add(7); } break;
                case Fields.Field_codigo: try { Field_codigo = (String)Value;  EditableFields.Add(8); } catch { Field_codigo = Value.ToString();  EditableFields.Add(8); } break;
                case Fields.Field_cilindraje: try { Field_cilindraje = (Int32)Value;  EditableFields.Add(9); } catch { Field_cilindraje = int.Parse((string)Value);  EditableFields.Add(9); } break;
                case Fields.Field_importadoMostrar: try { Field_importadoMostrar = (String)Value;  EditableFields.Add(10); } catch { Field_importadoMostrar = Value.ToString();  EditableFields.Add(10); } break;
                case Fields.Field_peso: try { Field_peso = (Int32)Value;  EditableFields.Add(11); } catch { Field_peso = int.Parse((string)Value);  EditableFields.Add(11); } break;
                case Fields.Field_pesoCategoria: try { Field_pesoCategoria = (Int32)Value;  EditableFields.Add(12); } catch { Field_pesoCategoria = int.Parse((string)Value);  EditableFields.Add(12); } break;
                case Fields.Field_potencia: try { Field_potencia = (Int32)Value;  EditableFields.Add(13); } catch { Field_potencia = int.Parse((string)Value);  EditableFields.Add(13); } break;
                case Fields.Field_capacidadPasajeros: try { Field_capacidadPasajeros = (Int32)Value;  EditableFields.Add(14); } catch { Field_capacidadPasajeros = int.Parse((string)Value);  EditableFields.Add(14); } break;
                case Fields.Field_capacidadCarga: try { Field_capacidadCarga = (Int32)Value;  EditableFields.Add(15); } catch { Field_capacidadCarga = int.Parse((string)Value);  EditableFields.Add(15); } break;
                case Fields.Field_puertas: try { Field_puertas = (Int32)Value;  EditableFields.Add(16); } catch { Field_puertas = int.Parse((string)Value);  EditableFields.Add(16); } break;
                case Fields.Field_aireAcondicionadoMostrar: try { Field_aireAcondicionadoMostrar = (String)Value;  EditableFields.Add(17); } catch { Field_aireAcondicionadoMostrar = Value.ToString();  EditableFields.Add(17); } break;
                case Fields.Field_tipoAireAcondicionado: try { Field_tipoAireAcondicionado = (String)Value;  EditableFields.Add(18); } catch { Field_tipoAireAcondicionado = Value.ToString();  EditableFields.Add(18); } break;
                case Fields.Field_novedad: try { Field_novedad = (String)Value;  EditableFields.Add(19); } catch { Field_novedad = Value.ToString();  EditableFields.Add(19); } break;
                case Fields.Field_observacion: try { Field_observacion = (String)Value;  EditableFields.Add(20); } catch { Field_observacion = Value.ToString();  EditableFields.Add(20); } break;
                case Fields.Field_bcpp: try { Field_bcpp = (Int32)Value;  EditableFields.Add(21); } catch { Field_bcpp = int.Parse((string)Value);  EditableFields.Add(21); } break;
                case Fields.Field_camaraReversaMostrar: try { Field_camaraReversaMostrar = (String)Value;  EditableFields.Add(22); } catch { Field_camaraReversaMostrar = Value.ToString();  EditableFields.Add(22); } break;
                case Fields.Field_exploradorasMostrar: try { Field_exploradorasMostrar = (String)Value;  EditableFields.Add(23); } catch { Field_exploradorasMostrar = Value.ToString();  EditableFields.Add(23); } break;
                case Fields.Field_sensoresMostrar: try { Field_sensoresMostrar = (String)Value;  EditableFields.Add(24); } catch { Field_sensoresMostrar = Value.ToString();  EditableFields.Add(24); } break;
                case Fields.Field_sistemaAlimentacion: try { Field_sistemaAlimentacion = (String)Value;  EditableFields.Add(25); } catch { Field_sistemaAlimentacion = Value.ToString();  EditableFields.Add(25); } break;
                case Fields.Field_sunroofMostrar: try { Field_sunroofMostrar = (String)Value;  EditableFields.Add(26); } catch { Field_sunroofMostrar = Value.ToString();  EditableFields.Add(26); } break;
                case Fields.Field_suspensiontrasera: try { Field_suspensiontrasera = (String)Value;  EditableFields.Add(27); } catch { Field_suspensiontrasera = Value.ToString();  EditableFields.Add(27); } break;
                case Fields.Field_tacometro: try { Field_tacometro = (String)Value;  EditableFields.Add(28); } catch { Field_tacometro = Value.ToString();  EditableFields.Add(28); } break;
                case Fields.Field_tipoDireccion: try { Field_tipoDireccion = (String)Value;  EditableFields.Add(29); } catch { Field_tipoDireccion = Value.ToString();  EditableFields.Add(29); } break;
                case Fields.Field_tipoFaros: try { Field_tipoFaros = (String)Value;  EditableFields.Add(30); } catch { Field_tipoFaros = Value.ToString();  EditableFields.Add(30); } break;
                case Fields.Field_traccion: try { Field_traccion = (String)Value;  EditableFields.Add(31); } catch { Field_traccion = Value.ToString();  EditableFields.Add(31); } break;
                case Fields.Field_absMostrar: try { Field_absMostrar = (String)Value;  EditableFields.Add(32); } catch { Field_absMostrar = Value.ToString();  EditableFields.Add(32); } break;
                case Fields.Field_sillasElectricas: try { Field_sillasElectricas = (String)Value;  EditableFields.Add(33); } catch { Field_sillasElectricas = Value.ToString();  EditableFields.Add(33); } break;
                case Fields.Field_vidriosElectricos: try { Field_vidriosElectricos = (String)Value;  EditableFields.Add(34); } catch { Field_vidriosElectricos = Value.ToString();  EditableFields.Add(34); } break;
                case Fields.Field_airbags: try { Field_airbags = (Int32)Value;  EditableFields.Add(35); } catch { Field_airbags = int.Parse((string)Value);  EditableFields.Add(35); } break;
                case Fields.Field_espejosElectricos: try { Field_espejosElectricos = (String)Value;  EditableFields.Add(36); } catch { Field_espejosElectricos = Value.ToString();  EditableFields.Add(36); } break;
                case Fields.Field_tapiceriaCueroMostrar: try { Field_tapiceriaCueroMostrar = (String)Value;  EditableFields.Add(37); } catch { Field_tapiceriaCueroMostrar = Value.ToString();  EditableFields.Add(37); } break;
                case Fields.Field_largo: try { Field_largo = (Int32)Value;  EditableFields.Add(38); } catch { Field_largo = int.Parse((string)Value);  EditableFields.Add(38); } break;
                case Fields.Field_segmentoTamaño: try { Field_segmentoTamaño = (String)Value;  EditableFields.Add(39); } catch { Field_segmentoTamaño = Value.ToString();  EditableFields.Add(39); } break;
                case Fields.Field_segmentoCilindraje: try { Field_segmentoCilindraje = (String)Value;  EditableFields.Add(40); } catch { Field_segmentoCilindraje = Value.ToString();  EditableFields.Add(40); } break;
                case Fields.Field_grupoActualizacion: try { Field_grupoActualizacion = (Int32)Value;  EditableFields.Add(41); } catch { Field_grupoActualizacion = int.Parse((string)Value);  EditableFields.Add(41); } break;
                case Fields.Field_homoloCodigo: try { Field_homoloCodigo = (String)Value;  EditableFields.Add(42); } catch { Field_homoloCodigo = Value.ToString();  EditableFields.Add(42); } break;
                // bool.Parse accepts "True" or "False" in any letter case, with surrounding
                // whitespace, and throws FormatException for "1" or "0".
                case Fields.Field_um: try { Field_um = (Boolean)Value;  EditableFields.Add(43); } catch { Field_um = bool.Parse((string)Value);  EditableFields.Add(43); } break;
                case Fields.Field_marca: try { Field_marca = (String)Value;  EditableFields.Add(44); } catch { Field_marca = Value.ToString();  EditableFields.Add(44); } break;
                case Fields.Field_clase: try { Field_clase = (String)Value;  EditableFields.Add(45); } catch { Field_clase = Value.ToString();  EditableFields.Add(45); } break;
                case Fields.Field_referenciaUno: try { Field_referenciaUno = (String)Value;  EditableFields.Add(46); } catch { Field_referenciaUno = Value.ToString();  EditableFields.Add(46); } break;
                case Fields.Field_referenciaDos: try { Field_referenciaDos = (String)Value;  EditableFields.Add(47); } catch { Field_referenciaDos = Value.ToString();  EditableFields.Add(47); } break;
                case Fields.Field_referenciaTres: try { Field_referenciaTres = (String)Value;  EditableFields.Add(48); } catch { Field_referenciaTres = Value.ToString();  EditableFields.Add(48); } break;
                case Fields.Field_nacionalidad: try { Field_nacionalidad = (String)Value;  EditableFields.Add(49); } catch { Field_nacionalidad = Value.ToString();  EditableFields.Add(49); } break;
                case Fields.Field_servicio: try { Field_servicio = (String)Value;  EditableFields.Add(50); } catch { Field_servicio = Value.ToString();  EditableFields.Add(50); } break;
                case Fields.Field_combustible: try { Field_combustible = (String)Value;  EditableFields.Add(51); } catch { Field_combustible = Value.ToString();  EditableFields.Add(51); } break;
                case Fields.Field_tipoCaja: try { Field_tipoCaja = (String)Value;  EditableFields.Add(52); } catch { Field_tipoCaja = Value.ToString();  EditableFields.Add(52); } break;
                case Fields.Field_transmision: try { Field_transmision = (String)Value;  EditableFields.Add(53); } catch { Field_transmision = Value.ToString();  EditableFields.Add(53); } break;
                case Fields.Field_frenos: try { Field_frenos = (String)Value;  EditableFields.Add(54); } catch { Field_frenos = Value.ToString();  EditableFields.Add(54); } break;
                case Fields.Field_categoria: try { Field_categoria = (String)Value;  EditableFields.Add(55); } catch { Field_categoria = Value.ToString();  EditableFields.Add(55); } break;
                case Fields.Field_tipologia: try { Field_tipologia = (String)Value;  EditableFields.Add(56); } catch { Field_tipologia = Value.ToString();  EditableFields.Add(56); } break;
                // double.Parse uses the current culture, so "12.5" may parse as 125 or fail under
                // a culture whose decimal separator is a comma.
                case Fields.Field_valor: try { Field_valor = (Double)Value;  EditableFields.Add(57); } catch { Field_valor = double.Parse((string)Value);  EditableFields.Add(57); } break;
                case Fields.Field_modelo: try { Field_modelo = (String)Value;  EditableFields.Add(58); } catch { Field_modelo = Value.ToString();  EditableFields.Add(58); } break;
                case Fields.Field_modeloId: try { Field_modeloId = (Int32)Value;  EditableFields.Add(59); } catch { Field_modeloId = int.Parse((string)Value);  EditableFields.Add(59); } break;
                case Fields.Field_estadoVehiculo: try { Field_estadoVehiculo = (String)Value;  EditableFields.Add(60); } catch { Field_estadoVehiculo = Value.ToString();  EditableFields.Add(60); } break;
                case Fields.Field_codigoFoto: try { Field_codigoFoto = (String)Value;  EditableFields.Add(61); } catch { Field_codigoFoto = Value.ToString();  EditableFields.Add(61); } break;
                case Fields.Field_referenciaUnoId: try { Field_referenciaUnoId = (Int32)Value;  EditableFields.Add(62); } catch { Field_referenciaUnoId = int.Parse((string)Value);  EditableFields.Add(62); } break;
                case Fields.Field_referenciaDosId: try { Field_referenciaDosId = (Int32)Value;  EditableFields.Add(63); } catch { Field_referenciaDosId = int.Parse((string)Value);  EditableFields.Add(63); } break;
                case Fields.Field_referenciaTresId: try { Field_referenciaTresId = (Int32)Value;  EditableFields.Add(64); } catch { Field_referenciaTresId = int.Parse((string)Value);  EditableFields.Add(64); } break;
                case Fields.Field_marcaId: try { Field_marcaId = (Int32)Value;  EditableFields.Add(65); } catch { Field_marcaId = int.Parse((string)Value);  EditableFields.Add(65); } break;
                case Fields.Field_claseId: try { Field_claseId = (Int32)Value;  EditableFields.Add(66); } catch { Field_claseId = int.Parse((string)Value);  EditableFields.Add(66); } break;
                case Fields.Field_combustibleId: try { Field_combustibleId = (Int32)Value;  EditableFields.Add(67); } catch { Field_combustibleId = int.Parse((string)Value);  EditableFields.Add(67); } break;
                case Fields.Field_nacionalidadId: try { Field_nacionalidadId = (Int32)Value;  EditableFields.Add(68); } catch { Field_nacionalidadId = int.Parse((string)Value);  EditableFields.Add(68); } break;
                case Fields.Field_categoriaId: try { Field_categoriaId = (Int32)Value;  EditableFields.Add(69); } catch { Field_categoriaId = int.Parse((string)Value);  EditableFields.Add(69); } break;
                case Fields.Field_servicioId: try { Field_servicioId = (Int32)Value;  EditableFields.Add(70); } catch { Field_servicioId = int.Parse((string)Value);  EditableFields.Add(70); } break;
                case Fields.Field_frenosId: try { Field_frenosId = (Int32)Value;  EditableFields.Add(71); } catch { Field_frenosId = int.Parse((string)Value);  EditableFields.Add(71); } break;
                case Fields.Field_tipoCajaId: try { Field_tipoCajaId = (Int32)Value;  EditableFields.Add(72); } catch { Field_tipoCajaId = int.Parse((string)Value);  EditableFields.Add(72); } break;
                case Fields.Field_tipologiaId: try { Field_tipologiaId = (Int32)Value;  EditableFields.Add(73); } catch { Field_tipologiaId = int.Parse((string)Value);  EditableFields.Add(73); } break;
                case Fields.Field_transmisionId: try { Field_transmisionId = (Int32)Value;  EditableFields.Add(74); } catch { Field_transmisionId = int.Parse((string)Value);  EditableFields.Add(74); } break;
                case Fields.Field_fechaModificacion: try { Field_fechaModificacion = (String)Value;  EditableFields.Add(75); } catch { Field_fechaModificacion = Value.ToString();  EditableFields.Add(75); } break;
                case Fields.Field_fechaRegistro: try { Field_fechaRegistro = (String)Value;  EditableFields.Add(76); } catch { Field_fechaRegistro = Value.ToString();  EditableFields.Add(76); } break;
                case Fields.Field_usuarioCreacion: try { Field_usuarioCreacion = (String)Value;  EditableFields.Add(77); } catch { Field_usuarioCreacion = Value.ToString();  EditableFields.Add(77); } break;
                case Fields.Field_usuarioModificacion: try { Field_usuarioModificacion = (String)Value;  EditableFields.Add(78); } catch { Field_usuarioModificacion = Value.ToString();  EditableFields.Add(78); } break;
                case Fields.Field_estadoId: try { Field_estadoId = (Int32)Value;  EditableFields.Add(79); } catch { Field_estadoId = int.Parse((string)Value);  EditableFields.Add(79); } break;
                // The same culture rule as for Field_valor applies here.
                case Fields.Field_valorUM: try { Field_valorUM = (Double)Value;  EditableFields.Add(80); } catch { Field_valorUM = double.Parse((string)Value);  EditableFields.Add(80); } break;
            }
        }
        
        /// <summary>
        /// Makes a full object write this column on the next update even though no setter ran.
        /// Fields already tracked return early, and a partial object cannot use it.
        /// </summary>
        protected void ForceUpdateField(Fields field) {
            // The enum value doubles as the list number; for example, Fields.Field_marca gives 44.
            int I = (int)field;
            // This check runs before the partial check. On a partial object, a field that is
            // already loaded or set therefore returns quietly instead of throwing.
            if (EditableFields.Contains(I)) return;
            if (PartialContent) throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME, string.Empty);
            // Once the list is non-empty, Update_Query takes its tracked branch. Only this field
            // and any others in the list are then written, not every column.
            EditableFields.Add(I);
        }
        /// <summary>
        /// Used only by SaveNew_Query, because Update_Query doubles quotes with its own Replace
        /// calls. Null and empty strings come back unchanged.
        /// </summary>
        [DebuggerNonUserCode]
        private string Value(string val) { return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''"); }
        #endregion
        #region "Finalization"
        /// <summary>
        /// Resyncs the FasecoldaCambiosGuia_ID sequence after an insert hit a duplicate key. It
        /// starts from the sequence's current value and looks for the first id at or above it that
        /// no row uses. It then restarts the sequence there, so the next NEXT VALUE FOR yields a
        /// free id.
        /// </summary>
        private static void FindNextIDAvailable() {
            // Starting point of the scan. The sequence's current_value is the last id it handed
            // out, which is the one that collided.
            int IDIndex = (int)AppEngine.Data.Dao.dbengine.SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'FasecoldaCambiosGuia_ID'");
            int[] IDs; int I;
            // Counts how many 1000-row batches have been scanned. It limits the work to a fixed
            // number of round trips.
            int repeatIndex = 0;
            // Each pass queries one batch starting at IDIndex. The method ends either by
            // restarting the sequence or once the batch limit is reached.
            while (true) {
                // Reads the used ids at or above IDIndex in ascending order, at most 1000 per
                // call. This lets the scan compare each id against a running counter.
                IDs = AppEngine.Data.Dao.dbengine.SQLOperations.GetIntArray(string.Format(
                    "SELECT TOP 1000 FasecoldaCambiosGuia.ID FROM FasecoldaCambiosGuia WHERE FasecoldaCambiosGuia.ID >= {0} ORDER BY FasecoldaCambiosGuia.ID", IDIndex));
                I = 0;
                // j is the batch length. With a full batch of 1000 the loop stops at its end. A
                // shorter batch lets it run past the end, where the first step beyond restarts the
                // sequence. Example: an empty batch, j = 0, restarts the sequence at IDIndex
                // itself.
                for (int j = IDs.Length; I < j || j < 1000; I++, IDIndex++) {
                    // While the stored id equals the expected one, that id is taken and the scan
                    // moves on. Example: with current_value 10 and stored ids 10, 11, 12, 14, the
                    // ids 10 to 12 match and the gap is found at 13. A batch of fewer than 1000
                    // ids holds the last rows, so past its end IDIndex is free.
                    if (I < j && IDs[I] == IDIndex) continue;
                    // Restarts the sequence at the first free id, 13 in the example above, with
                    // step 1 and no cache. Without NO CACHE, preallocated values could be handed
                    // out ahead of the gap.
                    AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand(string.Format(
                        "ALTER SEQUENCE FasecoldaCambiosGuia_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", IDIndex, int.MaxValue));
                    // Only one restart is issued per call. Later collisions are handled by the
                    // next call from SaveNew.
                    return;
                }
                // When a whole batch is consecutive, IDIndex has already moved past it, and the
                // loop queries the next 1000 ids. repeatIndex is tested before it is incremented,
                // so at most 12 full batches are read before the method returns without altering
                // the sequence.
                if (repeatIndex++ > 10) return; // Almost impossible to get here, just a failsafe
            }
        }
        #endregion
        #endregion
    }
}
