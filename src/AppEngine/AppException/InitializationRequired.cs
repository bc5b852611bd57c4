/*
 * Defines an exception carrying a caller-supplied message, deriving directly from
 * System.Exception.
 */
using System;

namespace AppEngine.AppException {

    /// <summary>
    /// InitializationRequired Exception
    /// </summary>
    public class InitializationRequired :System.Exception {
        public InitializationRequired(string message) : base(message) { }
    }
}
