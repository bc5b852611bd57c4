using AppEngine.AppException;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;

namespace Galterex.Process.Data.Dao
{
    // Log de acceso a la app
    public abstract class TableAppLog: TableBase
    {
        const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION = "Field not available in partial content object";
        public enum Fields
        {
            ID = 0, //int NOT NULL
            DCreated = 1, //datetime NOT NULL
            ID_AppUser = 2, //int NOT NULL
            AppComponentName = 3, //varchar(64) NOT NULL
            IPAddress = 4, //varchar(48) NOT NULL
            Browser = 5, //varchar(32) NOT NULL
            ActionName = 6, //varchar(64) NOT NULL
            Description = 7 //text NOT NULL
        }

        /// <summary>field names with table name</summary>
        private static readonly string[] FullFieldNames = { //Preestablecemos el nombre de los campos completos para acceso directo
             "AppLog.ID","AppLog.DCreated","AppLog.ID_AppUser","AppLog.AppComponentName","AppLog.IPAddress","AppLog.Browser","AppLog.ActionName","AppLog.Description"
        };
        [DebuggerNonUserCode]
        public static string FieldName(Fields Field) { return FullFieldNames[(int)Field]; } //retorna un campo en particular


        /// <summary>
        /// field information
        /// </summary>
        [DebuggerNonUserCode]
        public static TableInfo TableInformation { get { return new TableInfo(TABLE_NAME); } }
        public const string TABLE_NAME = "AppLog";


        private int ID;
        private DateTime DCreated;
        private int ID_AppUser;
        /// <summary>
        /// Getters throw only for objects loaded partially whose field was not among the loaded or
        /// set fields. Full objects never throw.
        /// </summary>
        public virtual int _ID { get { if (PartialContent && !EditableFields.Contains(0)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); return ID; } }
        /// <summary>
        /// Setters mark the field as edited, so a later Update_Query writes only the marked fields.
        /// </summary>
        public virtual DateTime _DCreated { get { if (PartialContent && !EditableFields.Contains(1)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); return DCreated; } set { DCreated = value; EditableFields.Add(1); } }
        public virtual int _ID_AppUser { get { if (PartialContent && !EditableFields.Contains(2)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); return ID_AppUser; } set { ID_AppUser = value; EditableFields.Add(2); } }
        private string AppComponentName;
        public virtual string _AppComponentName { get { if (PartialContent && !EditableFields.Contains(3)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); return AppComponentName; } set { AppComponentName = value; EditableFields.Add(3); } }
        private string IPAddress;
        public virtual string _IPAddress { get { if (PartialContent && !EditableFields.Contains(4)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); return IPAddress; } set { IPAddress = value; EditableFields.Add(4); } }
        private string Browser;
        public virtual string _Browser { get { if (PartialContent && !EditableFields.Contains(5)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); return Browser; } set { Browser = value; EditableFields.Add(5); } }
        private string ActionName;
        public virtual string _ActionName { get { if (PartialContent && !EditableFields.Contains(6)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); return ActionName; } set { ActionName = value; EditableFields.Add(6); } }
        private string Description;
        public virtual string _Description { get { if (PartialContent && !EditableFields.Contains(7)) throw new QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME); return Description; } set { Description = value; EditableFields.Add(7); } }

        private bool PartialContent = false;
        /// <summary>
        /// Holds the Fields index of every field that was loaded or set. A field may appear more
        /// than once, which is harmless because only Contains is used.
        /// </summary>
        private List<int> EditableFields = new List<int>(8);
        private StringBuilder SQL = null;


        /// <summary>
        /// get a new TableAppLog type class
        /// </summary>
        /// <returns></returns>
        public static TableAppLog GetInstance() { return new iTableAppLog(); }
        /// <summary>
        /// get a new TableAppLog type class
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static TableAppLog GetInstance(int ID) { return new iTableAppLog(ID); }
        /// <summary>
        /// Abstraction Constructor
        /// </summary>
        public TableAppLog():base(TABLE_NAME) { ID = 0; }
        /// <summary>
        /// Abstraction Constructor
        /// </summary>
        /// <param name="_ID"></param>
        public TableAppLog(int _ID)
            : this() {
            // This throws DBNotFoundException when no row has this ID. An ID of 0 or less leaves a
            // blank object.
            GetByID(_ID);
        }
        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="e"></param>
        public TableAppLog(TableAppLog e)
            : this() {
            // The private fields are copied directly, so PartialContent and EditableFields keep
            // their defaults in the copy.
            ID = e.ID;
            DCreated = e.DCreated;
            ID_AppUser = e.ID_AppUser;
            AppComponentName = e.AppComponentName;
            IPAddress = e.IPAddress;
            Browser = e.Browser;
            ActionName = e.ActionName;
            Description = e.Description;
        }
        /// <summary>
        /// class between inherited instances
        /// </summary>
        private class iTableAppLog: TableAppLog 
        {
            public iTableAppLog() : base() { }
            public iTableAppLog(int _ID) : base(_ID) { }
        }
        /// <summary>
        /// return an array of this type of object
        /// </summary>
        /// <typeparam name="TableInherited"></typeparam>
        /// <param name="query"></param>
        /// <returns></returns>
        protected static TableInherited[] _GetArray<TableInherited>(QueryBuilder query) where TableInherited : TableAppLog
        {
            return _GetArray<TableInherited>(query.GetDataTable());
        }
        /// <summary>
        /// return an array of this type of object
        /// </summary>
        /// <typeparam name="TableInherited"></typeparam>
        /// <param name="T"></param>
        /// <returns></returns>
        protected static TableInherited[] _GetArray<TableInherited>(DataTable T) where TableInherited : TableAppLog
        {
            //Si no hay contenido
            int c = T.Rows.Count;
            if (c <= 0) return new TableInherited[0];

            TableAppLog E;
            int I = 0;

            TableInherited[] L = new TableInherited[c]; //Lista de salida

            //Creador de instancias de los objetos
            TableAppLog firstInstance = (TableAppLog)Activator.CreateInstance(typeof(TableInherited));

            // Partial loads are marked by a "partial" extended property on the DataTable. Its
            // "fields" property must hold an Enum[] of Fields values, whose GetHashCode equals
            // their int value.
            bool FPartial = T.ExtendedProperties.Contains("partial");
            int[] FFields;
            if (FPartial) //Si estamos obteniendo un elemento parcial, campos a editar soportados por este
            {
                Enum[] EnumFields = (Enum[])T.ExtendedProperties["fields"];
                int FFCount = EnumFields.Length;
                FFields = new int[FFCount];
                for (I = 0; I < FFCount; I++) FFields[I] = EnumFields[I].GetHashCode(); I = 0;
            }
            else FFields = new int[0];

            //Por cada item en el datatable
            foreach (DataRow R in T.Rows)
            {
                // MemberwiseClone is shallow, so every clone starts with the prototype's
                // EditableFields list. On partial loads a fresh list is assigned below. Otherwise
                // the rows share one list, and a setter called on one row marks that field on all
                // of them.
                E = (TableAppLog)firstInstance.MemberwiseClone(); //Copiamos la instancia del objeto
                // The columns are read by position, so the query must return them in the order of
                // Fields. A DBNull in any column makes its cast throw.
                E.ID = (int)R[0]; //"ID"
                E.DCreated = (DateTime)R[1]; //"DCreated"
                E.ID_AppUser = (int)R[2]; //"ID_AppUser"
                E.AppComponentName = (string)R[3]; //"AppComponentName"
                E.IPAddress = (string)R[4]; //"IPAddress"
                E.Browser = (string)R[5]; //"Browser"
                E.ActionName = (string)R[6]; //"ActionName"
                E.Description = (string)R[7]; //"Description"

                E.PartialContent = FPartial;
                if (FPartial) //si los campos disponibles son parcialmente visibles
                {
                    E.EditableFields = new List<int>();
                    E.EditableFields.AddRange(FFields);
                }

                L[I++] = (TableInherited)(object)E; //Tomamos el item y lo convertimos a su version de clase inherited
            }

            // The DataTable passed in is disposed here, so callers must not use it after this
            // call.
            T.Dispose();
            return L;
        }
        /// <summary>
        /// return only the first object of the table
        /// </summary>
        /// <typeparam name="TableInherited"></typeparam>
        /// <param name="T"></param>
        /// <returns></returns>
        protected static TableInherited _GetFirst<TableInherited>(DataTable T) where TableInherited : TableAppLog
        {
            TableAppLog E = (TableAppLog)Activator.CreateInstance(typeof(TableInherited));
            // When there are no rows, a new instance with ID 0 is returned instead of null.
            // Callers can test _ID to tell that nothing was found.
            if (T.Rows.Count <= 0) return (TableInherited)(object)E;

            var R = T.Rows[0];

            E.ID = (int)R[0]; //"ID"
            E.DCreated = (DateTime)R[1]; //"DCreated"
            E.ID_AppUser = (int)R[2]; //"ID_AppUser"
            E.AppComponentName = (string)R[3]; //"AppComponentName"
            E.IPAddress = (string)R[4]; //"IPAddress"
            E.Browser = (string)R[5]; //"Browser"
            E.ActionName = (string)R[6]; //"ActionName"
            E.Description = (string)R[7]; //"Description"

            E.PartialContent = T.ExtendedProperties.Contains("partial");
            if (E.PartialContent)
            {
                Enum[] fields = (Enum[])T.ExtendedProperties["fields"];
                E.EditableFields = new List<int>();
                foreach (Enum e in fields)
                    E.EditableFields.Add(e.GetHashCode());
            }

            T.Dispose();
            return (TableInherited)(object)E;
        }
        /// <summary>
        /// return max length in chars for this data type in the database
        /// </summary>
        /// <param name="Field"></param>
        /// <returns></returns>
        public static int GetMaxLength(Fields Field) { switch (Field) { case Fields.AppComponentName:
return 64; case Fields.IPAddress:
return 48; case Fields.Browser:
return 32; case Fields.ActionName:
return 64; case Fields.Description:
return -1; default:
return -1; } }
        /// <summary>
        /// retrieve data from database by its ID
        /// </summary>
        /// <param name="_ID"></param>
        public override void GetByID(int _ID)
        {
            // ID is set before the check, so a call with 0 or a negative value leaves the object
            // as a new, unsaved row.
            ID = _ID;
            if (ID <= 0) return; //if ID is not specified

            // SQL is created without synchronisation. The lock only keeps concurrent builders on
            // this instance from sharing the buffer once it exists.
            if (SQL == null) SQL = new StringBuilder();
            string _SQL = string.Empty;
            lock (SQL)
            {
                SQL.Clear().Append("SELECT * FROM ").Append(TABLE_NAME).Append(" WHERE ").Append(Fields.ID.ToString()).Append(" = ").Append(_ID);
                _SQL = SQL.ToString();
            }

            using (var T = SQLOperations.GetData(_SQL))
            {
                if (T.Rows.Count > 0)
                {
                    DataRow R = T.Rows[0];

                    DCreated = (DateTime)R[1]; //"DCreated"
                    ID_AppUser = (int)R[2]; //"ID_AppUser"
                    AppComponentName = (string)R[3]; //"AppComponentName"
                    IPAddress = (string)R[4]; //"IPAddress"
                    Browser = (string)R[5]; //"Browser"
                    ActionName = (string)R[6]; //"ActionName"
                    Description = (string)R[7]; //"Description"
                }
                else
                {
                    // ID is reset so that a later Save inserts instead of updating a row that does
                    // not exist.
                    ID = 0;
                    throw new DBNotFoundException("No existe un elemento TableAppLog con ID: " + _ID, TABLE_NAME);
                }
            }
        }
        /// <summary>
        /// return UPDATE sql query
        /// </summary>
        /// <returns></returns>
        protected override string Update_Query()
        {
            if (SQL == null) SQL = new StringBuilder();
            string _SQL = string.Empty;
            lock(SQL)
            {
                SQL.Clear();
                SQL.Append("UPDATE ").Append(TABLE_NAME).Append(" SET ");
                // Only fields marked through setters, SetValue, ForceUpdateField or a partial load
                // are written. The SET list is built with a comma before every field except the
                // first.
                if (PartialContent || EditableFields.Count > 0)
                {
                    int F = 0; //0 to determine first value to set then ','
                    if (EditableFields.Contains(1)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append(FullFieldNames[1]).Append(" = '").Append(DCreated.ToString(setDateTimeFormat)).Append("'");
                    if (EditableFields.Contains(2)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append(FullFieldNames[2]).Append(" = ").Append(ID_AppUser);
                    if (EditableFields.Contains(3)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append(FullFieldNames[3]).Append(" = '").Append(AppComponentName.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(4)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append(FullFieldNames[4]).Append(" = '").Append(IPAddress.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(5)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append(FullFieldNames[5]).Append(" = '").Append(Browser.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(6)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append(FullFieldNames[6]).Append(" = '").Append(ActionName.Replace("'", "''")).Append("'");
                    if (EditableFields.Contains(7)) SQL.Append(F++ > 0 ? ", " : string.Empty).Append(FullFieldNames[7]).Append(" = '").Append(Description.Replace("'", "''")).Append("'");
                }
                else
                {
                    SQL.Append(FullFieldNames[1]).Append(" = '").Append(DCreated.ToString(setDateTimeFormat)).Append("',");
                    SQL.Append(FullFieldNames[2]).Append(" = ").Append(ID_AppUser).Append(",");
                    SQL.Append(FullFieldNames[3]).Append(" = '").Append(AppComponentName.Replace("'", "''")).Append("',");
                    SQL.Append(FullFieldNames[4]).Append(" = '").Append(IPAddress.Replace("'", "''")).Append("',");
                    SQL.Append(FullFieldNames[5]).Append(" = '").Append(Browser.Replace("'", "''")).Append("',");
                    SQL.Append(FullFieldNames[6]).Append(" = '").Append(ActionName.Replace("'", "''")).Append("',");
                    SQL.Append(FullFieldNames[7]).Append(" = '").Append(Description.Replace("'", "''")).Append("'").Append(" ");
                }
                // ID is never part of the SET list, so changing ID through SetValue changes which
                // row is updated, not that row's key.
                SQL.Append(" WHERE ").Append(Fields.ID.ToString()).Append(" = ").Append(ID).Append(";");
                _SQL = SQL.ToString();
            }
            return _SQL;
        }
        /// <summary>
        /// Save changes in current instance to database (does an update or create new data depending on existence of primary keys)
        /// </summary>
        public override void Save()
        {
			// An ID of zero or less means the row is not stored yet, so Save inserts instead of
			// updating.
			if(ID <= 0)
			{
				SaveNew();
				return;
			}
			string sql = Update_Query();
			try{
				SQLOperations.ExeCommand(sql);
			}catch(SqlException ex){
				throw new DBSQLException(TABLE_NAME, sql, ex);
			}catch(Exception ex){
				throw new DBSQLException(TABLE_NAME, sql, ex);
			}
		}
        /// <summary>
        /// return INSERT INTO sql query
        /// </summary>
        /// <returns></returns>
        protected override string SaveNew_Query(bool OmitDeclareStatements)
        {
            if (SQL == null) SQL = new StringBuilder();
            string _SQL = string.Empty;
            lock (SQL)
            {
                SQL.Clear();
                // The key comes from the AppLog_ID sequence, not from an identity column. When
                // OmitDeclareStatements is true, the caller must have declared @ID earlier in the
                // same batch.
                SQL.Append(OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;").Append("SELECT @ID = NEXT VALUE FOR AppLog_ID; INSERT INTO ").Append(TABLE_NAME)
                    .Append(" (").Append(FullFieldNames[0]).Append(", ").Append(FullFieldNames[1]).Append(", ").Append(FullFieldNames[2]).Append(", ").Append(FullFieldNames[3]).Append(", ").Append(FullFieldNames[4]).Append(", ").Append(FullFieldNames[5]).Append(", ").Append(FullFieldNames[6]).Append(", ").Append(FullFieldNames[7]).Append(") VALUES(")
                    .Append("@ID").Append(",")
                    .Append("'").Append(DCreated.ToString(setDateTimeFormat)).Append("'").Append(",")
                    .Append(ID_AppUser).Append(",")
                    .Append("'").Append(Value(AppComponentName)).Append("'").Append(",")
                    .Append("'").Append(Value(IPAddress)).Append("'").Append(",")
                    .Append("'").Append(Value(Browser)).Append("'").Append(",")
                    .Append("'").Append(Value(ActionName)).Append("'").Append(",")
                    .Append("'").Append(Value(Description)).Append("'")
                .Append(");");
                _SQL = SQL.ToString();
            }
            return _SQL;
        }
        /// <summary>
        /// Save as new data to database
        /// </summary>
        public override void SaveNew()
        {
            // A partial object is missing some field values, so an INSERT that writes every column
            // would store defaults for them.
            if(PartialContent) throw new QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");
            //build SQL
            string _SQL = SaveNew_Query(false);
            // SaveNew_Query declares @ID because it is called with false. That variable must exist
            // in the same batch for this SELECT to return the new key, which GetUniqueValue reads
            // back into ID.
            _SQL += "SELECT @ID;";

            bool exceptionCount = false;
    // The first exception whose message chain mentions "PRIMARY KEY" moves the sequence past the
    // colliding IDs and runs the insert once more. exceptionCount limits this to one retry, so a
    // second failure of any kind is wrapped and thrown.
    repeatQuery:
            //Execute and retrieve the new id
            try { ID = (int)SQLOperations.GetUniqueValue(_SQL); }
            catch (SqlException e)
            {
                if(!exceptionCount)
                {
               			         exceptionCount = true;
                    // The whole InnerException chain is checked, because the key violation may be
                    // wrapped by SQLOperations.
                    for (Exception i = e; i != null; i = i.InnerException)
                        if (i.Message.Contains("PRIMARY KEY"))
                        { FindNextIDAvailable(); goto repeatQuery; }
                }
                throw new DBSQLException(TABLE_NAME, _SQL, e);
            }
            catch (Exception e)
            {
                if (!exceptionCount)
                {
               			         exceptionCount = true;
                    for (Exception i = e; i != null; i = i.InnerException)
                        if (i.Message.Contains("PRIMARY KEY"))
                        { FindNextIDAvailable(); goto repeatQuery; }
                }
                throw new DBSQLException(TABLE_NAME, _SQL, e);
            }
        }
        /// <summary>
        /// delete this element
        /// </summary>
        public override void DeleteThis()
        {
            if (ID <= 0) return;

            if (SQL == null) SQL = new StringBuilder();
            string _SQL = string.Empty;
            lock (SQL)
            {
                SQL.Clear().Append("DELETE FROM ").Append(TABLE_NAME).Append(" WHERE ").Append(Fields.ID.ToString()).Append(" = ").Append(ID);
                _SQL = SQL.ToString();
            }

            try
            {
                SQLOperations.ExeCommand(_SQL);
            }
            catch (SqlException e)
            {
                throw new DBSQLException(TABLE_NAME, _SQL, e);
            }
            catch (Exception e)
            {
                throw new DBSQLException(TABLE_NAME, _SQL, e);
            }
        }
        /// <summary>
        /// return a new copy of an array containing all current values in this instance of the class
        /// </summary>
        [DebuggerNonUserCode]
        public override object[] GetThisAsArray() { return new object[] { ID, DCreated, ID_AppUser, AppComponentName, IPAddress, Browser, ActionName, Description}; }
        /// <summary>
        /// Set value to a specific field in the class
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="Value"></param>
        public override void SetValue(int Field, object Value) { SetValue((Fields)Field, Value); }
        /// <summary>
        /// Set value to a specific field in the class
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="Value"></param>
        public void SetValue(Fields Field, object Value)
        {
            switch (Field)
            { //Try conversion to support string values (user input)
                case Fields.ID:
                    // Values that are not already of the field's type are parsed from strings. A
                    // value that is neither throws from the catch block.
                    try { ID = (int)Value; EditableFields.Add(0); }
                    catch { ID = int.Parse((string)Value); EditableFields.Add(0); }
                    break;
                case Fields.DCreated:
                    try { DCreated = (DateTime)Value; EditableFields.Add(1); }
                    catch { DCreated = DateTime.Parse((string)Value); EditableFields.Add(1); }
                    break;
                case Fields.ID_AppUser:
                    try { ID_AppUser = (int)Value; EditableFields.Add(2); }
                    catch { ID_AppUser = int.Parse((string)Value); EditableFields.Add(2); }
                    break;
                case Fields.AppComponentName:
                    try { AppComponentName = (string)Value; EditableFields.Add(3); }
                    catch { AppComponentName = Value.ToString(); EditableFields.Add(3); }
                    break;
                case Fields.IPAddress:
                    try { IPAddress = (string)Value; EditableFields.Add(4); }
                    catch { IPAddress = Value.ToString(); EditableFields.Add(4); }
                    break;
                case Fields.Browser:
                    try { Browser = (string)Value; EditableFields.Add(5); }
                    catch { Browser = Value.ToString(); EditableFields.Add(5); }
                    break;
                case Fields.ActionName:
                    try { ActionName = (string)Value; EditableFields.Add(6); }
                    catch { ActionName = Value.ToString(); EditableFields.Add(6); }
                    break;
                case Fields.Description:
                    try { Description = (string)Value; EditableFields.Add(7); }
                    catch { Description = Value.ToString(); EditableFields.Add(7); }
                    break;
            }
        }
        /// <summary>
        /// fuerza la actualizacion de un campo en el sql update;
        /// incluso si el contenido es parcial y el campo no se a especificado como valido para la escritura
        /// puede ocacionar errores de consistencia en la base de datos
        /// </summary>
        /// <param name="field"></param>
        protected void ForceUpdateField(Fields field)
        {
            // An already marked field returns before the partial check, so a partial object
            // accepts fields that were loaded.
            int field_num = (int)field;
            if (EditableFields.Contains(field_num)) return;
            if (PartialContent) throw new QueryException("ForceUpdateField is not available on PartialContent object", TABLE_NAME);
            EditableFields.Add(field_num);
        }
        /// <summary>
        /// busca el proximo ID disponible en el motor de base de datos;
        /// esto se usa cuando se especifica un registro nuevo sin la base de datos tener conocimiento de este,
        /// lo mas normal es que alguien esté usando el mismo modelado de datos para manipular datos en el mismo motor de base de datos,
        /// en caso de error, esto es útil para el seqüenciador
        /// </summary>
        private static void FindNextIDAvailable()
        {
            // The sequence name is read from sys.sequences. If no row matches, the cast of the
            // result to int fails before any ID is scanned.
            int recent = (int)SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'AppLog_ID'");
            int[] AFTER;

            int i, c;
            int attempts = 0;
    // Each pass reads up to 1000 IDs at or above the sequence's current value, in order, and walks
    // them against a counter. The first ID that differs from the counter marks a gap, and the
    // sequence is restarted there. Example: current_value 10 and rows 10, 11, 13 restart the
    // sequence at 12. The counter keeps rising between passes, so a later pass starts past the IDs
    // already checked. A pass of fewer than 1000 IDs reads the last rows, so past its end the
    // counter is free.
    _retry:
            AFTER = SQLOperations.GetIntArray(string.Format("SELECT TOP 1000 {0} FROM {1} WHERE {2} >= {3} ORDER BY {2}", FullFieldNames[0], TABLE_NAME, FullFieldNames[0], recent));
            for (i = 0, c = AFTER.Length; i < c || c < 1000; i++, recent++)
            {
                if (i == c || AFTER[i] != recent)
                {//Si encontramo un hueco, asignamos seq y terminamos
                    SQLOperations.ExeCommand(string.Format("ALTER SEQUENCE AppLog_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", recent, Int32.MaxValue));
                    return;
                }
            }
            // The counter is checked before it is incremented, so up to 12 full passes run.
            // After that the method returns without changing the sequence, and the caller's single
            // retry then fails with the original error.
            if (attempts++ > 10) return;
            goto _retry;
        }

        [DebuggerNonUserCode]
        private string Value(string val)
        {
            // Null and empty strings are passed through unchanged. Other strings have their single
            // quotes doubled, so the value stays inside its SQL literal.
            return string.IsNullOrEmpty(val) ? val : val.Replace("'", "''");
        }
    }
}
