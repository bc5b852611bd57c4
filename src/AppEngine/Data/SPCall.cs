/*
 * Collects a stored procedure name and its arguments, which DBOracle reads back through GetParams.
 * Each AddParam overload records the value with its CLR type and returns the same SPCall, so calls
 * chain: new SPCall("p").AddParam("id", 5).AddParam("name", "x").
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace AppEngine.Data
{
    public class SPCall
    {
        public string Name { get; private set; }
        public class Param
        {
            private string _PName;
            public string Name
            {
                get
                {
                    return _PName;
                }
                set
                {
                    // Adds '@' only when it is missing: "id" becomes "@id" and "@id" stays as it
                    // is. An empty name throws IndexOutOfRangeException on value[0], and null
                    // throws NullReferenceException.
                    _PName = (value[0] == '@') ? value : '@' + value;
                }
            }
            public object Value;
            public System.Type Type;

            [DebuggerNonUserCode]
            public Param(string Name, object Value, System.Type Type)
            {
                this.Name = Name;
                this.Value = Value;
                this.Type = Type;
            }
        }

        private List<Param> sp_params;

        [DebuggerNonUserCode]
        public SPCall(string StoreProcedureName)
        {
            Name = StoreProcedureName;
            sp_params = new List<Param>();
        }

        /// <summary>
        /// Names are not checked for duplicates; each call appends another entry.
        /// </summary>
        [DebuggerNonUserCode]
        public SPCall AddParam(string ParamName, string ParamValue)
        {
            sp_params.Add(
                new Param(ParamName, ParamValue, typeof(string))
            );
            return this;
        }

        [DebuggerNonUserCode]
        public SPCall AddParam(string ParamName, int ParamValue)
        {
            sp_params.Add(
                new Param(ParamName, ParamValue, typeof(int))
            );
            return this;
        }

        [DebuggerNonUserCode]
        public SPCall AddParam(string ParamName, System.DateTime ParamValue)
        {
            sp_params.Add(
                new Param(ParamName, ParamValue, typeof(System.DateTime))
            );
            return this;
        }

        [DebuggerNonUserCode]
        public SPCall AddParam(string ParamName, decimal ParamValue)
        {
            sp_params.Add(
                new Param(ParamName, ParamValue, typeof(decimal))
            );
            return this;
        }

        /// <summary>
        /// Each read returns a new array, so changing it leaves the list unchanged, though the
        /// Param objects themselves are shared.
        /// </summary>
        public Param[] GetParams { get { return sp_params.ToArray(); } }
    }
}
