using System;
using System.Collections.Generic;
using System.Text;
namespace Galterex.Process.Data.Dao
{

    /// <summary>
    /// This code was generated using Galterex.Process third party source data.
    /// Your changes to this file may cause incorrect behavior and will be lost if
    /// the code is regenerated.
    /// </summary>
    /// <summary>
    /// Represents the class Table AppUserConfiguration
    /// </summary>
    public abstract class TableAppUserConfiguration : AppEngine.Data.Dao.dbengine.TableBase
    {
        #region Class constants
        /// <summary>
        /// Name of the table in database used for the class
        /// </summary>
        public const string TABLE_NAME = "AppUserConfiguration";
        private const string FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION =
            "Field not available in partial content object";
        #endregion

        #region Constants for field names
        /// <summary>
        /// Array of field names with full qualified name
        /// </summary>
        static readonly string[] FullFieldNames = {"AppUserConfiguration.ID","AppUserConfiguration.ID_AppUser","AppUserConfiguration.CName","AppUserConfiguration.CValue"};

        /// <summary>
        /// Depending on value, returns full qualified field name
        /// </summary>
        /// <param name="Field">Field on Table</param>
        /// <returns>Full qualified string with the name of the field on database</returns>
        [System.Diagnostics.DebuggerNonUserCode]
        public static string FieldName ( Fields Field )
        {
            // The enum value is used as the index, so Fields and FullFieldNames must stay in the
            // same order.
            return FullFieldNames[(int)Field]; //returns string, no need to write by hand any value
        }
        #endregion

        #region Enums
        /// <summary>
        /// Identifies the fields available in Table
        /// </summary>
        public enum Fields
        {
            /// <summary>
            /// ID Field
            /// </summary>
            ID = 0,
            /// <summary>
            /// ID_AppUser Field
            /// </summary>
            ID_AppUser = 1,
            /// <summary>
            /// CName Field
            /// </summary>
            CName = 2,
            /// <summary>
            /// CValue Field
            /// </summary>
            CValue = 3,

        }
        /// <summary>
        /// Returns the maximum length for defined enum field
        /// </summary>
        /// <param name="Field">Determines the field name to look up</param>
        /// <returns>The field value max length or -1 if undefined or unlimited charcount</returns>
        public static int GetMaxLength ( Fields Field )
        {
            switch ( Field )
            {
                case Fields.CName:
                    // The limit is 256 characters, measured in characters, not bytes.
                    return 256;

                case Fields.CValue:
                    return -1;

            }
            return -1; //Undefined
        }
        #endregion


        /// <summary>
        /// Build TableAppUserConfiguration Class Object
        /// </summary>
        public TableAppUserConfiguration () : base( "AppUserConfiguration" )
        {
            ID = 0;
        }
        /// <summary>
        /// Build TableAppUserConfiguration Class Object
        /// </summary>
        /// <param name="_ID">Specifies the value for the row ID</param>
        public TableAppUserConfiguration ( int _ID )
        : this()
        {
            this.GetByID( _ID );
        }
        /// <summary>
        /// Build TableAppUserConfiguration Class Object
        /// </summary>
        /// <param name="e">Object reference of the same type of class, will copy all the values to current class object</param>
        public TableAppUserConfiguration ( TableAppUserConfiguration e )
        : this()
        {
            ID = e.ID;
            ID_AppUser = e.ID_AppUser;
            CName = e.CName;
            CValue = e.CValue;
        }
        /// <summary>
        /// Data Stored on AppUserConfiguration.ID
        /// </summary>
        private int ID;
        /// <summary>
        /// Data Stored on AppUserConfiguration.ID_AppUser
        /// </summary>
        private int ID_AppUser;
        /// <summary>
        /// Data Stored on AppUserConfiguration.CName
        /// </summary>
        private string CName;
        /// <summary>
        /// Data Stored on AppUserConfiguration.CValue
        /// </summary>
        private string CValue;

        #region EditableFields-Partial Objects

        private bool PartialContent = false;
        private List<int> EditableFields = new List<int>( 4 );

        #endregion

        /// <summary>
        /// Data of _ID related to Field ID from AppUserConfiguration
        /// </summary>
        public virtual int _ID { get {
                // On a partial object, reading a field that was not loaded throws instead of
                // returning a default value.
                if (
                PartialContent
&& !EditableFields.Contains( 0 ) ) throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ID;
            }}


        /// <summary>
        /// Data of _ID_AppUser related to Field ID_AppUser from AppUserConfiguration
        /// </summary>
        public virtual int _ID_AppUser { get {
                if (
                PartialContent
&& !EditableFields.Contains( 1 ) ) throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return ID_AppUser;
            }set{
                ID_AppUser = value;
                // A setter only adds the field number. Repeated sets add duplicates, which
                // Contains ignores.
                EditableFields.Add(1);
            }}


        /// <summary>
        /// Data of _CName related to Field CName from AppUserConfiguration
        /// </summary>
        public virtual string _CName { get {
                if (
                PartialContent
&& !EditableFields.Contains( 2 ) ) throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return CName;
            }set{
                CName = value;
                EditableFields.Add(2);
            }}


        /// <summary>
        /// Data of _CValue related to Field CValue from AppUserConfiguration
        /// </summary>
        public virtual string _CValue { get {
                if (
                PartialContent
&& !EditableFields.Contains( 3 ) ) throw new AppEngine.AppException.QueryException(FIELD_NOT_AVAILABLE_EXCEPTION_DESCRIPTION, TABLE_NAME);
                return CValue;
            }set{
                CValue = value;
                EditableFields.Add(3);
            }}


        private StringBuilder SQL = null;

        #region TableInfo Definition
        /// <summary>
        /// Returns information about the table for query
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static AppEngine.Data.TableInfo TableInformation => new AppEngine.Data.TableInfo( TABLE_NAME );

        #endregion

        /// <summary>
        /// Gets an instance of this class
        /// </summary>
        /// <returns>Returns an instance of this class</returns>
        public static TableAppUserConfiguration GetInstance () =>
          new TableAppUserConfiguration.iTableAppUserConfiguration();

        /// <summary>
        /// Gets an instance of this class using a ID
        /// </summary>
        /// <param name="ID">Specifies the value for the row ID</param>
        /// <returns>Returns an instance of this class</returns>
        public static TableAppUserConfiguration GetInstance ( int ID ) =>
            new TableAppUserConfiguration.iTableAppUserConfiguration( ID );

        /// <summary>
        /// Gets an array of this type of class depending on query
        /// </summary>
        /// <param name="query">Query to initialize parameters</param>
        /// <returns>An array of instances or null</returns>
        protected static TableInherited[] _GetArray<TableInherited> ( AppEngine.Data.QueryBuilder query ) where TableInherited : TableAppUserConfiguration
        {
            return _GetArray<TableInherited>( query.GetDataTable() );
        }

        /// <summary>
        /// Gets an array of this type of class, filling columns into the rows
        /// </summary>
        /// <param name="T">table to initialize</param>
        /// <returns>An array of instances or null</returns>
        protected static TableInherited[] _GetArray<TableInherited> ( System.Data.DataTable T ) where TableInherited : TableAppUserConfiguration
        {
            int Rows = T.Rows.Count;
            if ( Rows <= 0 ) return new TableInherited[0];

            TableAppUserConfiguration tableRow = null;
            int limit = 0;
            TableInherited[] result = new TableInherited[Rows];
            TableAppUserConfiguration prototype = (TableAppUserConfiguration)Activator.CreateInstance(typeof(TableInherited));

            // A "partial" extended property marks a result set that holds only some columns. The
            // "fields" property then lists the Fields values that were loaded.
            bool hasPartial = T.ExtendedProperties.Contains( "partial" );
            int[] partial;
            if ( !hasPartial ) partial = new int[0];
            else
            {
                var _f = (Enum[])T.ExtendedProperties["fields"];
                limit = _f.Length;
                partial = new int[limit];
                for ( ; limit-- > 0;)
                {
                    // GetHashCode on an int-based enum returns its underlying value, so these
                    // entries line up with the numbers used in EditableFields.
                    partial[limit] = _f[limit].GetHashCode();
                }
                limit = 0;
            }

            foreach ( System.Data.DataRow r in T.Rows )
            {
                // Each row is a shallow clone of one prototype. The clone shares the prototype's
                // EditableFields list and SQL builder unless those are replaced, which is why
                // partial rows get a new list below.
                tableRow = (TableAppUserConfiguration)prototype.MemberwiseClone();
                // Columns are read by position in the order ID, ID_AppUser, CName, CValue, so the
                // query must return them in that order. A DBNull value makes the cast throw.
                tableRow.ID = (int)r[0];
                tableRow.ID_AppUser = (int)r[1];
                tableRow.CName = (string)r[2];
                tableRow.CValue = (string)r[3];

                tableRow.PartialContent = hasPartial;
                if ( hasPartial )
                {
                    tableRow.EditableFields = new List<int>();
                    tableRow.EditableFields.AddRange( partial );
                }
                result[limit++] = (TableInherited)(object)tableRow;
            }
            // The table is disposed here, so callers must not use it after this call.
            T.Dispose(); //Clear
            return result;
        }

        /// <summary>
        /// Gets a single instance for this type of class, filling columns into the first row
        /// </summary>
        /// <param name="T">Table to initialize</param>
        /// <returns>An instance or null</returns>
        protected static TableInherited _GetFirst<TableInherited> ( System.Data.DataTable T ) where TableInherited : TableAppUserConfiguration
        {
            TableAppUserConfiguration result = (TableAppUserConfiguration)Activator.CreateInstance(typeof(TableInherited));
            // An empty table yields a new default instance with ID 0, not null.
            if ( !( T.Rows.Count > 0 ) ) return (TableInherited)(object)result;

            var r = T.Rows[0];
            result.ID = (int)r[0];
            result.ID_AppUser = (int)r[1];
            result.CName = (string)r[2];
            result.CValue = (string)r[3];


            result.PartialContent = T.ExtendedProperties.Contains( "partial" );
            if ( result.PartialContent )
            {
                var fields = (Enum[])T.ExtendedProperties["fields"];
                result.EditableFields = new List<int>();

                foreach ( System.Enum field in fields ) result.EditableFields.Add( field.GetHashCode() );
            }

            T.Dispose(); //Clear
            return (TableInherited)(object)result;
        }

        /// <summary>
        /// Query to update an object that already exists into the database
        /// </summary>
        protected override string Update_Query ()
        {
            if ( SQL == null ) SQL = new StringBuilder();
            var str = string.Empty;
            // SQL is shared across the query builders of this instance. The lock keeps one builder
            // from clearing it while another is still using it.
            lock ( SQL )
            {
                SQL.Clear();
                SQL.Append( "UPDATE AppUserConfiguration SET " );
                // Only fields recorded in EditableFields are written. A partial object with no
                // edited fields would produce "SET  WHERE", which is invalid SQL.
                if ( PartialContent || EditableFields.Count > 0 )
                {
                    var p = 0;
                    if ( EditableFields.Contains( 1 ) )
                        SQL.Append( p++ > 0 ? ", " : string.Empty ).Append( "AppUserConfiguration.ID_AppUser = " ).Append( ID_AppUser );
                    if ( EditableFields.Contains( 2 ) )
                        SQL.Append( p++ > 0 ? ", " : string.Empty ).Append( "AppUserConfiguration.CName = '" ).Append( Value( CName ) ).Append( "'" );
                    if ( EditableFields.Contains( 3 ) )
                        SQL.Append( p++ > 0 ? ", " : string.Empty ).Append( "AppUserConfiguration.CValue = '" ).Append( Value( CValue ) ).Append( "'" );
                }
                else
                {
                    // With no tracked edits on a fully loaded object, every column except ID is
                    // rewritten.
                    SQL.Append( "AppUserConfiguration.ID_AppUser = " ).Append( ID_AppUser ).Append( "," );
                    SQL.Append( "AppUserConfiguration.CName = '" ).Append( Value( CName ) ).Append( "'," );
                    SQL.Append( "AppUserConfiguration.CValue = '" ).Append( Value( CValue ) ).Append( "'" ).Append( " " );
                }
                // The row is matched on the private ID field, so this works even on a partial
                // object whose ID field was not loaded.
                SQL.Append( " WHERE ID = " ).Append( this.ID ).Append( ";" );
                str = SQL.ToString();
            }
            return str;
        }

        /// <summary>
        /// Saves the data from current instance. If instance exists, it will save current row data in database, else will call SaveNew() method
        /// </summary>
        public override void Save ()
        {
            // An ID of zero or less means the row was never stored, so saving inserts it instead
            // of updating.
            if ( ID <= 0 ) { SaveNew(); return; }
            var query = this.Update_Query();
            try
            {
                AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand( query );
            }
            catch ( System.Data.SqlClient.SqlException m )
            {
                throw new AppEngine.AppException.DBSQLException( TABLE_NAME, query, m );
            }
            catch ( Exception exc )
            {
                throw new AppEngine.AppException.DBSQLException( TABLE_NAME, query, exc );
            }
        }

        /// <summary>
        /// Defines the query to save a new row into the database
        /// </summary>
        /// <param name="OmitDeclareStatements">If <b>true</b> no initializations are required to SQL DECLARE var</param>
        protected override string SaveNew_Query ( bool OmitDeclareStatements )
        {
            if ( SQL == null ) SQL = new StringBuilder();
            var str = string.Empty;
            lock ( SQL )
            {
                SQL.Clear();
                // The DECLARE is left out when OmitDeclareStatements is true, so @ID must already
                // be declared in the surrounding batch. The ID always comes from the
                // AppUserConfiguration_ID sequence, never from this.ID.
                SQL.Append( OmitDeclareStatements ? string.Empty : "DECLARE @ID INT;" ).Append( "SELECT @ID = NEXT VALUE FOR AppUserConfiguration_ID; INSERT INTO AppUserConfiguration " ).Append( "(AppUserConfiguration.ID, AppUserConfiguration.ID_AppUser, AppUserConfiguration.CName, AppUserConfiguration.CValue) VALUES(" ).Append( "@ID" ).Append( "," ).Append( this.ID_AppUser ).Append( "," ).Append( "'" ).Append( Value( this.CName ) ).Append( "'" ).Append( "," ).Append( "'" ).Append( Value( this.CValue ) ).Append( "'" ).Append( ");" );
                str = SQL.ToString();
            }
            return str;
        }

        /// <summary>
        /// Saves current element as a new element into the database
        /// </summary>
        public override void SaveNew ()
        {
            // A partial object may hold column values that were never loaded. Inserting those
            // would write defaults, so creating a row from one is refused.
            if ( PartialContent ) throw new AppEngine.AppException.QueryException(TABLE_NAME, "Data object contains partial data and is not fully qualified to create data row on database");
            // SELECT @ID returns the value drawn from the sequence, so the instance gets its new
            // ID from the same batch that inserted it.
            var query = SaveNew_Query( false ) + "SELECT @ID;";
            bool tryReorder = false;
        QInsert:
            try
            {
                this.ID = (int)AppEngine.Data.Dao.dbengine.SQLOperations.GetUniqueValue( query );
            }
            catch ( System.Data.SqlClient.SqlException m )
            {
                // Only one re-alignment and retry is allowed. tryReorder is set before the goto,
                // so a second failure, primary key or not, is wrapped and rethrown instead of
                // looping.
                if ( !tryReorder ) {
                    tryReorder = true;
                    System.Exception e = m;
                    while ( e != null ) {
                        // The collision is found by searching the message text for "PRIMARY KEY"
                        // through the chain of inner exceptions, so it depends on the server's
                        // message wording.
                        if ( e.Message.Contains( "PRIMARY KEY" ) ) { FindNextIDAvailable(); goto QInsert; }
                        e = e.InnerException;
                    }
                }
                throw new AppEngine.AppException.DBSQLException( TABLE_NAME, query, m );
            }
            catch ( Exception exc )
            {
                if ( !tryReorder ) {
                    tryReorder = true;
                    System.Exception e = exc;
                    while ( e != null ) {
                        if ( e.Message.Contains( "PRIMARY KEY" ) ) { FindNextIDAvailable(); goto QInsert; }
                        e = e.InnerException;
                    }
                }
                throw new AppEngine.AppException.DBSQLException( TABLE_NAME, query, exc );
            }
        }

        /// <summary>
        /// Delete current element from database (not dispose).
        /// </summary>
        public override void DeleteThis ()
        {
            // Nothing is deleted for an ID of zero or less.
            if ( ID <= 0 ) return; //This element does not exists
            if ( SQL == null ) SQL = new StringBuilder();
            var str = string.Empty;
            lock ( SQL ) { SQL.Clear().Append( "DELETE FROM AppUserConfiguration WHERE ID = " ).Append( ID ); str = SQL.ToString(); }
            try
            {
                AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand( str );
            }
            catch ( System.Data.SqlClient.SqlException m ) { throw new AppEngine.AppException.DBSQLException( TABLE_NAME, str, m ); }
            catch ( Exception exc ) { throw new AppEngine.AppException.DBSQLException( TABLE_NAME, str, exc ); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override object[] GetThisAsArray () =>
            new object[]
            {this.ID,this.ID_AppUser,this.CName,this.CValue,};

        /// <summary>
        /// Loads the row data stored on database for the specified ID
        /// </summary>
        /// <param name="_ID">Specifies the value for the row ID</param>
        public override void GetByID ( int _ID )
        {
            // ID is set before the lookup. When no row is found it is reset to 0, so a failed load
            // leaves the object new.
            ID = _ID;
            // A zero or negative ID loads nothing and does not throw.
            if ( ID <= 0 ) return;
            if ( SQL == null ) SQL = new StringBuilder();
            string str = string.Empty;
            lock ( SQL ) { SQL.Clear().Append( "SELECT * FROM AppUserConfiguration WHERE ID = " ).Append( _ID ); str = SQL.ToString(); }
            using ( var T = AppEngine.Data.Dao.dbengine.SQLOperations.GetData( str ) )
            {
                if ( T.Rows.Count > 0 )
                {
                    var r = T.Rows[0];
                    ID_AppUser = (int)r[1];
                    CName = (string)r[2];
                    CValue = (string)r[3];
                }
                else
                {
                    ID = 0;
                    throw new AppEngine.AppException.DBNotFoundException( "No existe un elemento TableAppUserConfiguration con ID: " + _ID, TABLE_NAME );
                }
            }
        }
        /// <summary>
        /// Method to set value for data row using columns in a switch depending on enum
        /// </summary>
        /// <param name="Field">Field on Table</param>
        /// <param name="Value">Value to set on column specified by enum</param>
        public override void SetValue ( int Field, object Value )
        {
            SetValue( (Fields)Field, Value );
        }
        /// <summary>
        /// Method to set value for data row using columns in a switch depending on enum
        /// </summary>
        /// <param name="Field">Field on Table</param>
        /// <param name="Value">Value to set on column specified by enum</param>
        public void SetValue ( Fields Field, object Value )
        {
            switch ( Field )
            {
                case Fields.ID:
                    // A value that is not a boxed int is parsed as a string. Any other type fails
                    // on that cast as well and throws.
                    try { ID = (int)Value; EditableFields.Add( 0 ); } catch { ID = int.Parse( (string)Value ); EditableFields.Add( 0 ); }
                    break;

                case Fields.ID_AppUser:
                    try { ID_AppUser = (int)Value; EditableFields.Add( 1 ); } catch { ID_AppUser = int.Parse( (string)Value ); EditableFields.Add( 1 ); }
                    break;

                case Fields.CName:
                    try { CName = (string)Value; EditableFields.Add( 2 ); } catch { CName = Value.ToString(); EditableFields.Add( 2 ); }
                    break;

                case Fields.CValue:
                    try { CValue = (string)Value; EditableFields.Add( 3 ); } catch { CValue = Value.ToString(); EditableFields.Add( 3 ); }
                    break;
            }
        }

        protected void ForceUpdateField ( Fields field )
        {
            var f = (int)field;
            // A field that is already tracked is accepted even on a partial object. Only adding a
            // new one is refused there.
            if ( EditableFields.Contains( f ) ) return;
            if ( PartialContent ) throw new AppEngine.AppException.QueryException( "ForceUpdateField is not available on PartialContent object", TABLE_NAME );
            EditableFields.Add( f );
        }

        static void FindNextIDAvailable ()
        {
            // Re-aligns the ID sequence after a primary key collision. It starts at the sequence's
            // current value and walks existing IDs in ascending order, 1000 at a time, until it
            // finds the first value with no row. Example: current value 10 and rows 10, 11, 13
            // give a mismatch at 12, so the sequence restarts at 12.
            var _c = (int)AppEngine.Data.Dao.dbengine.SQLOperations.GetUniqueValue( "SELECT current_value FROM sys.sequences WHERE name like 'AppUserConfiguration_ID'" );
            int[] list;
            int attempts = 0;
            while ( true )
            {
                list = AppEngine.Data.Dao.dbengine.SQLOperations.GetIntArray( string.Format( "SELECT TOP 1000 AppUserConfiguration.ID FROM AppUserConfiguration WHERE AppUserConfiguration.ID >= {0} ORDER BY AppUserConfiguration.ID", _c ) );
                // _c advances in step with i, so the first position where list[i] differs from _c
                // marks a gap in the IDs, and _c is then the first free ID. A batch of fewer than
                // 1000 IDs holds the last rows, so past its end _c is free too.
                for ( int i = 0, l = list.Length; i < l || l < 1000; i++, _c++ )
                    if ( i == l || list[i] != _c ) {
                        // RESTART WITH sets the value the next NEXT VALUE FOR returns, so the
                        // retried insert in SaveNew takes _c. MAXVALUE is int.MaxValue because the
                        // inserted ID is read back as an int.
                        AppEngine.Data.Dao.dbengine.SQLOperations.ExeCommand( string.Format( "ALTER SEQUENCE AppUserConfiguration_ID RESTART WITH {0} INCREMENT BY 1 MINVALUE -2147483648 MAXVALUE {1} NO CYCLE NO CACHE", _c, int.MaxValue ) );
                        return;
                    }
                // If no gap is found in about a dozen full batches, the sequence is left unchanged
                // and the retried insert may collide again.
                if ( attempts++ > 10 ) return;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        string Value ( string val )
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal. Null or
            // empty values are returned unchanged.
            return !string.IsNullOrEmpty( val ) ? val.Replace( "'", "''" ) : val;
        }

        class iTableAppUserConfiguration : TableAppUserConfiguration
        {
            public iTableAppUserConfiguration () { }
            public iTableAppUserConfiguration ( int _ID ) : base( _ID ) { }
        }
    }
}
