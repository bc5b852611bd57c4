/*
 * Exception raised by the HTML builders, carrying the element whose operation failed.
 */
using System;

namespace AppEngine.Web.HTML
{
    public class HTMLException : Exception
    {
        private htmlBase Element { get; }

        public HTMLException(htmlBase element, string message) : base(message)
        {
            Element = element;
        }
    }
}
