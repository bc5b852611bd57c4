/*
 * Defines the column layout of the Oracle target table and turns one record into PL/SQL assignment
 * text. CreateBaseStructure builds a static column list from fixed attribute columns plus one
 * column per model year, and recent years get an extra _Nuevo column. CreateTableFields turns that
 * list into a CREATE TABLE column clause. v_record walks the same list to emit one assignment per
 * column, so the list must be built before it runs; while the list is empty, v_record returns an
 * empty string. Instances only collect field values as text.
 */
using AppEngine.Data;
using Galterex.Process.Data;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Galterex.Process.Data.Dao;
using System.ServiceProcess;
using System.Configuration.Install;
using AppEngine.Lib;
using AppEngine.Settings;
using System.Linq;
using System.Text;

namespace ConsultaFasecolda
{
    public class OsirisRecord
    {
        /// <summary>
        /// Shared by all records and rewritten on each CreateBaseStructure call.
        /// </summary>
        private static int DOUBLE_START_YEAR = 0;
        private static int CURRENT_MAX_YEAR = 0;

        /// <summary>
        /// Crea las estructuras con los campos basicos de Fasecolda. 
        /// Los años son dinámicos y se generan de acuerdo a max_year
        /// </summary>
        /// <param name="max_year"></param>
        public static void CreateBaseStructure(int max_year)
        {
            DateTime now = DateTime.UtcNow;
            var fields = new List<string>();
            // First year that also gets a _Nuevo column. With the default separation of 2 and
            // current year Y, every year from Y-2 up to max_year gets both f_year and
            // f_year_Nuevo.
            DOUBLE_START_YEAR = now.Year - MainController.SEPARATE_VALUE_YEAR_FROM_LAST;
            // max_year is raised to at least next year, so year columns always reach Y+1.
            // CURRENT_MAX_YEAR then holds the raised value, so a caller passing a lower max_year
            // makes CreateTableFields rebuild on every call.
            if(max_year < (now.Year + 1))
            {
                MainController.WriteLog("FasecoldaInfo.CreateBaseStructure()", string.Format("MaxYear Recibido: {0}. Se corrige a {1}",max_year,now.Year+1));
                max_year = now.Year + 1;
            }
            CURRENT_MAX_YEAR = max_year;


            var names_database = new List<string>();

            fields.Add("registro");
            fields.Add("parcial");
            fields.Add("novedad");
            fields.Add("marca");
            fields.Add("clase");
            fields.Add("codigo");
            fields.Add("homolocodigo");
            fields.Add("referencia1");
            fields.Add("referencia2");
            fields.Add("referencia3");
            fields.Add("peso");
            fields.Add("idservicio");
            fields.Add("servicio");
            fields.Add("bcpp");
            fields.Add("importado");
            fields.Add("potencia");
            fields.Add("tipocaja");
            fields.Add("cilindraje");
            fields.Add("nacionalidad");
            fields.Add("capacidadpasajeros");
            fields.Add("capacidadcarga");
            fields.Add("puertas");
            fields.Add("aireacondicionado");
            fields.Add("ejes");
            fields.Add("estado");
            fields.Add("combustible");
            fields.Add("transmision");
            //nulos
            fields.Add("um");
            fields.Add("pesocategoria");


            foreach (var field in fields)
            {
                names_database.Add("f_" + field);
            }

            // Year columns start at 1970. Years before DOUBLE_START_YEAR add only f_year; later
            // years add f_year followed at once by f_year_Nuevo.
            for (int i = 1970; i <= max_year; i++)
            {
                names_database.Add(string.Format("f_{0}", i));
                if (i >= DOUBLE_START_YEAR)
                {
                    names_database.Add(string.Format("f_{0}_Nuevo", i));
                }
            }

            MainController.WriteLog("FasecoldaInfo.CreateBaseStructure()", "Lista de Campos Oracle en nueva estructura", false, new Dictionary<string, string>()
            {
                { "Fields", string.Join(" | ", names_database.ToArray()) }
            });

            ListTableFields = names_database.ToArray();
        }

        public static string[] ListTableFields { get; private set; } = new string[0];

        /// <summary>
        /// Crea una cadena de texto con la lista de campos y tipos de campo para SQL CREATE TABLE. Si no se ha establecido la lista llamara a CreateBaseStructure()
        /// </summary>
        /// <param name="max_year"></param>
        /// <returns></returns>
        public static string CreateTableFields(int max_year)
        {
            // Rebuilds the column list when it was never built or was built for a different
            // max_year.
            if(ListTableFields.Length == 0 || CURRENT_MAX_YEAR != max_year)
            {
                MainController.WriteLog("FasecoldaInfo.CreateTableFields()", string.Format("ListTableFields Lenght: {0}. Current_Max_Year: {1}. MaxYear: {2}", 
                    ListTableFields.Length,
                    CURRENT_MAX_YEAR,
                    max_year));
                CreateBaseStructure(max_year);
            }
            var values = new Dictionary<string, int>();
            var items = new List<string>();

            foreach(var field in ListTableFields)
            {
                // Every column starts at VARCHAR2(16), and the assignments below widen the text
                // columns; the year columns keep 16. Add would throw on a duplicate name, but the
                // generated list holds none.
                values.Add(field, 16);
            }

            values["f_registro"] = 24;
            values["f_marca"] = 64;
            values["f_clase"] = 64;
            values["f_referencia1"] = 256;
            values["f_referencia2"] = 256;
            values["f_referencia3"] = 256;
            values["f_servicio"] = 64;
            values["f_tipocaja"] = 64;
            values["f_nacionalidad"] = 64;
            values["f_aireacondicionado"] = 64;
            values["f_estado"] = 64;
            values["f_combustible"] = 64;
            values["f_transmision"] = 64;

            // Produces text such as f_registro VARCHAR2(24), f_parcial VARCHAR2(16), joined by a
            // comma and a space, without enclosing parentheses.
            foreach(var key in values.Keys)
            {
                items.Add(string.Format("{0} VARCHAR2({1})", key, values[key]));
            }

            return string.Join(", ", items.ToArray());
        }

        #region Properties

        /// <summary>
        /// Maps a column name to its value as text. A later Field call for the same name overwrites
        /// the earlier value.
        /// </summary>
        Dictionary<string, string> field_value;
        #endregion

        #region Construction

        public OsirisRecord()
        {
            field_value = new Dictionary<string, string>();
        }
        #endregion

        #region Methods

        public void Field(string field_name, string value)
        {
            field_value[field_name] = value;
        }

        public void Field(string field_name, int value)
        {
            Field(field_name, value.ToString());
        }

        public void Field(string field_name, bool value)
        {
            // Booleans are stored as 1 or 0 through the int overload.
            Field(field_name, value?1:0);
        }

        public void Model(string name, double value)
        {
            // The number is stored as text in the current culture's format.
            Field(name, value.ToString());
        }

        public bool Exist(string name)
        {
            return field_value.ContainsKey(name);
        }

        /// <summary>
        /// Convierte el objeto record en una sección para procesamiento en batch de PL/SQL de Oracle
        /// </summary>
        /// <param name="index">Posición actual del registro</param>
        /// <returns>Sección para ser procesada por un batch PLSQL</returns>
        public string v_record(int index)
        {
            // For index 3 and a stored f_marca of AB'C, this emits v_records(3).f_marca :=
            // 'AB''C'; the doubled quote keeps the value a single PL/SQL literal. A listed column
            // with no stored value gets NULL. Only columns in ListTableFields are emitted, in list
            // order, and other stored names are ignored.
            var code = new StringBuilder();
            // The trace setting is read on every call. When it is non-empty, a record whose
            // f_homolocodigo equals it has its generated block written to the log.
            string trace_homologocodigo = ConfigurationManager.GetString("trace_homologocodigo", string.Empty);
            bool trace = !string.IsNullOrEmpty(trace_homologocodigo);
            bool trace_homologocodigo_match = false;

            foreach (var key in ListTableFields)
            {
                code.Append(string.Format("\nv_records({0}).{1} := ",index,key)).Append(field_value.ContainsKey(key) ? "'" + field_value[key].Replace("'", "''") + "';" : "NULL;");

                if (trace)
                {
                    if (key == "f_homolocodigo")
                    {
                        if (field_value[key] == trace_homologocodigo)
                        {
                            trace_homologocodigo_match = true;
                        }
                    }
                }
            }

            if (trace_homologocodigo_match)
            {
                MainController.WriteLog("ConsultaFasecolda::OsirisRecord::v_record", "Rastreo de código", false, new Dictionary<string, string>()
                {
                    { "v_record", code.ToString() }
                });
            }

            return code.ToString();
        }

        #endregion
    }
}
