using System;
using System.Linq;
using System.Text;
using System.Diagnostics;

namespace AppEngine.Data.Dao.dbengine
{
    /// <summary>
    /// Clase principal a implementar por cada definición de tabla.
    /// </summary>
    public abstract class TableBase
    {
        /// <summary>
        /// Campo privado que almacena el nombre de la tabla.
        /// </summary>
        protected string table_name;
        #region abstract methods

        /// <summary>
        /// Método que debe declararse para poder estableces los campos de la tabla con un array de objetos.
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="Value"></param>
        public abstract void SetValue(int Field, object Value);

        /// <summary>
        /// <para>Método que debe declararse para poder ejecutar la orden DELETE sobre la tabla.</para>
        /// <para>Por lo general, se codificará utilizando el método SQLOperations.ExeCommand(query).</para>
        /// </summary>
        public abstract void DeleteThis();

        /// <summary>
        /// <para>Método que debe declararse para actualizar el registro de la tabla definido por el campo ID.</para>
        /// <para>Por lo general, se codificará utilizando el método SQLOperations.ExeCommand(query).</para>
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// <para>Método que debe declararse para añadir un nuevo registro a la tabla.</para>
        /// <para>Por lo general, se codificará utilizando el método SQLOperations.ExeCommand(query).</para>
        /// </summary>
        public abstract void SaveNew();

        /// <summary>
        /// Builds the INSERT text for this record. When OmitDeclareStatements is true, it is
        /// appended after an earlier record's text in the same batch, so it must leave out the
        /// declarations that text already made.
        /// </summary>
        protected abstract string SaveNew_Query(bool OmitDeclareStatements);

        /// <summary>
        /// Genera la sentencia UPDATE que actualiza el registro de la tabla.
        /// </summary>
        /// <returns>Retorna la cadena con la sentencia.</returns>
        protected abstract string Update_Query();

        /// <summary>
        /// <para>Método que debe declararse para capturar un registro de la tabla concreto definido por su ID.</para>
        /// <para>Por lo general, se codificará utilizando el método SQLOperations.GetArrayFromBD_1R(string query).</para>
        /// </summary>
        /// <param name="ID">El valor del campo ID de la tabla.</param>
        public abstract void GetByID(int ID);

        /// <summary>
        /// Retorna array de objetos que contiene todos los campos de la instancia.
        /// </summary>
        /// <returns></returns>
        public abstract object[] GetThisAsArray();

        #endregion
        #region constructors and operators

        /// <summary>
        /// Constructor que establece el nombre de la tabla.
        /// </summary>
        /// <param name="TableName"></param>
        [DebuggerNonUserCode]
        public TableBase(string TableName)
        {
            table_name = TableName;
        }

        /// <summary>
        /// Sobrecarga para permitir la comparación por el CONTENIDO de los campos de la clase y no de
        /// la clase en sí misma. Con el operador original el resultado es true/false en función de si las
        /// referencias apuntan al mismo elemento.
        /// </summary>
        /// <param name="a">Objeto a de comparación.</param>
        /// <param name="b">Objeto b de comparación.</param>
        /// <returns>Retorna true/false en función de si las referencias apuntan al mismo elemento.</returns>
        [DebuggerNonUserCode]
        public static Boolean operator ==(TableBase a, TableBase b)
        { return check_equal(a, b); }

        /// <summary>
        /// Sobrecarga para permitir la comparación por el CONTENIDO de los campos de la clase y no de
        /// la clase en sí misma. Con el operador original el resultado es true/false en función de si las
        /// referencias apuntan al mismo elemento.
        /// </summary>
        /// <param name="a">Objeto a de comparación.</param>
        /// <param name="b">Objeto b de comparación.</param>
        /// <returns>Retorna true/false en función de si las referencias NO apuntan al mismo elemento.</returns>
        [DebuggerNonUserCode]
        public static Boolean operator !=(TableBase a, TableBase b)
        {
            if ((Object)a == (Object)b) return false;
            if ((Object)a == null || (Object)b == null) return true;
            try
            {
                // Equality uses only element 0 of GetThisAsArray, taken as the ID. If that cast
                // fails, for example because the ID is not an int, both IDs are compared as
                // strings.
                int a_ID = (int)a.GetThisAsArray()[0];
                int b_ID = (int)b.GetThisAsArray()[0];
                return (a_ID != b_ID);
            }
            catch
            {
                // This throws if element 0 is null, because ToString is called on it.
                String a_ID = a.GetThisAsArray()[0].ToString();
                String b_ID = b.GetThisAsArray()[0].ToString();
                return (a_ID != b_ID);
            }
        }

        /// <summary>
        /// Taken from the ID as text, as equality compares it, so records with the same ID share a
        /// hash-based collection's bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return Convert.ToString(GetThisAsArray()[0]).GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            // The direct cast throws InvalidCastException when obj is not null and not a
            // TableBase.
            return TableBase.check_equal(this, (TableBase)obj);
        }

        private static Boolean check_equal(TableBase a, TableBase b)
        {
            // The casts to Object make these reference checks. Using == on TableBase here would
            // call this operator again and recurse without end.
            if ((Object)a == (Object)b) return true;
            if ((Object)a == null || (Object)b == null) return false;
            try
            {
                int aID = (int)a.GetThisAsArray()[0];
                int bID = (int)b.GetThisAsArray()[0];
                return (aID == bID);
            }
            catch
            {
                // Used when element 0 is not an int. Both values are compared as text, so an int 5
                // and a string "5" count as equal.
                String a_ID = a.GetThisAsArray()[0].ToString();
                String b_ID = b.GetThisAsArray()[0].ToString();
                return (a_ID == b_ID);
            }
        }
        #endregion
        #region Members, delegates and static fields
        /// <summary>
        /// These are shared mutable formats. Changing one affects every record type. The set
        /// formats have no separators (20240131), while the get formats use dashes.
        /// </summary>
        public static String setDateFormat = "yyyyMMdd";
        public static String setDateTimeFormat = "yyyyMMdd HH:mm:ss";
        public static String getDateFormat = "yyyy-MM-dd";
        public static String getDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        #endregion

        /// <summary>
        /// Retorna el nombre de la tabla.
        /// </summary>
        public String TableName
        {
            get { return table_name; }
        }
        /// <summary>
        /// Retorna array de objetos con todos los campos de las fichas de la lista.
        /// </summary>
        /// <typeparam name="FieldType">Los campos lógicos retornan 1/0, no "1"/"0".</typeparam>
        /// <param name="list">Lista a procesar.</param>
        /// <param name="Field">Campo a extraer de cada ficha.</param>
        /// <returns>Retorna array de objetos con todos los campos de las fichas de la lista.</returns>
        public static FieldType[] GetFieldArray<FieldType>(TableBase[] list, Enum Field)
        {
            int size = list.Length;
            // An empty list returns an empty array, but a null list throws on Length.
            if (size == 0) return new FieldType[0];
            FieldType[] result = new FieldType[size];
            // The cast throws when the stored type differs from FieldType. Logical fields need an
            // int FieldType, because they hold 1/0 and not "1"/"0".
            for (int i = 0; i < size; i++) result[i] = (FieldType)list[i].GetValue(Field);
            return result;
        }
        /// <summary>
        /// Inserts the rows in batches and returns the total number of affected rows reported by
        /// each ExeCommand call.
        /// </summary>
        public static int SaveNew_Massive(TableBase[] Data)
        {
            StringBuilder qCreate = new StringBuilder();
            int cont = 0;
            int EFRows = 0;
            Boolean OmitDeclareStatements = false;
            foreach (TableBase ceRow in Data)
            {
                // Only the first query in each batch keeps its declarations. Later queries in the
                // same batch reuse them.
                qCreate.Append(ceRow.SaveNew_Query(OmitDeclareStatements));
                OmitDeclareStatements = true;
                // cont is incremented after it is tested, so the first batch holds only row 0.
                // After that, a batch runs after each row whose index is 30, 60 and so on, giving
                // batches of 30. With 61 rows the batches are 1, 30 and 30.
                if ((cont++ % 30) == 0)
                {
                    EFRows += SQLOperations.ExeCommand(qCreate.ToString());
                    qCreate.Clear();
                    // The next batch is a separate command, so its first query must declare again.
                    OmitDeclareStatements = false;
                }
            }
            // Sends whatever is left after the last full batch. An empty Data array sends nothing
            // and returns 0.
            if (qCreate.Length > 0) EFRows += SQLOperations.ExeCommand(qCreate.ToString());
            return EFRows;
        }

        public static Int32 Update_Massive(TableBase[] Data)
        {
            StringBuilder qSentence = new StringBuilder();
            Int32 cont = 0;
            Int32 EFRows = 0;
            foreach (TableBase row in Data)
            {
                qSentence.Append(row.Update_Query());
                // Uses the same batching as SaveNew_Massive: row 0 alone, then groups of 30.
                if ((cont++ % 30) == 0)
                {
                    EFRows += SQLOperations.ExeCommand(qSentence.ToString());
                    qSentence.Clear();
                }
            }
            if (qSentence.Length > 0) EFRows += SQLOperations.ExeCommand(qSentence.ToString());
            return EFRows;
        }

        #region General

        /// <summary>
        /// Retorna el valor de un campo concreto de la ficha.
        /// </summary>
        /// <param name="Field">Campo a consultar.</param>
        /// <returns>Retorna el valor de un campo concreto de la ficha.</returns>
        public virtual object GetValue(Enum Field)
        {
            // The enum's hash code is its underlying value, so the enum member's numeric value
            // must equal the field's position in GetThisAsArray.
            return GetThisAsArray()[Field.GetHashCode()];
        }

        /// <summary>
        /// Retorna el valor de un campo concreto de la ficha.
        /// </summary>
        /// <param name="Field">Campo a consultar.</param>
        /// <returns>Retorna el valor de un campo concreto de la ficha.</returns>
        public virtual object GetValue(int Field)
        {
            return GetThisAsArray()[Field];
        }

        /// <summary>
        /// Establece todos los campos de la instancia tomando como referencia al array dado.
        /// </summary>
        /// <param name="Values">Array de valores.</param>
        public virtual void SetValues(object[] Values)
        {
            // Values[i] is applied to field i, so the array must follow field order. A null array
            // throws here.
            for (int i = 0; i < Values.Length; i++)
            {
                try
                {
                    SetValue(i, Values[i]);
                }
                catch (Exception x)
                {
                    // Wraps the failure with its index and value and keeps the original exception
                    // as the inner exception.
                    throw new Exception("SetValues: Index: " + i + ". Value: " + Values[i] + ". Description: " + x.Message, x);
                }
            }
        }
        #endregion
        /// <summary>
        /// Retorna string FieldName de la forma " Alias.Campo " para usar en queries.
        /// </summary>
        /// <param name="TableAlias"></param>
        /// <param name="Field"></param>
        [DebuggerNonUserCode]
        public static string FieldName(String TableAlias, Enum Field)
        { return " " + TableAlias + "." + Field.ToString() + " "; }
    }
}
