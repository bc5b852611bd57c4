/*
 * Collects an element's classes, inline styles, named attributes and click script, and renders
 * them as the attribute text of an opening tag. Each collection stays null until its first setter
 * call, so an element with nothing set renders as an empty string. Setters return this for
 * chaining. Add merges another instance through the same setters, so their dedupe and overwrite
 * rules apply. GetHTML writes class, then style, then the named attributes, then OnClick,
 * HTML-encoding every value but not attribute names.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace AppEngine.Web.HTML
{
    public class htmlAttributes
    {
        private const int DEFAULT_CAPACITY_CLASS = 3;
        private const int DEFAULT_CAPACITY_ATTRS = 5;

        /// <summary>
        /// attrNames and attrValues are parallel lists: the value for attrNames[i] is
        /// attrValues[i], so every add or remove touches both at the same index.
        /// </summary>
        List<string> classes, styles, attrNames, attrValues;
        StringBuilder click;
        /// <summary>
        /// Owning element, returned by Element and GetElement; null when built with the
        /// parameterless constructor.
        /// </summary>
        htmlBase element;


        public htmlAttributes()
        {
            this.classes = this.styles = this.attrNames = this.attrValues = null;
            this.click = null;
            this.element = null;
        }

        public htmlAttributes(htmlBase element)
        {
            this.classes = this.styles = this.attrNames = this.attrValues = null;
            this.click = null;
            this.element = element;
        }

        public htmlBase Element { get => element; }


        /// <summary>
        /// Plain cast: returns null when no element is set and throws InvalidCastException when the
        /// element is not a TElement.
        /// </summary>
        public TElement GetElement<TElement>() where TElement : htmlBase
        {
            return (TElement)element;
        }


        /// <summary>
        /// Adds all the attributes, classes and css of Attrs parameter to this object
        /// </summary>
        public htmlAttributes Add(htmlAttributes attrs)
        {
            // Passing null for attrs throws NullReferenceException here. Attributes merged by name
            // overwrite existing values, and click code is appended after any code already
            // present.
            if (attrs.classes != null)
                foreach (var c in attrs.classes) Class(c);

            if (attrs.styles != null)
                foreach (var c in attrs.styles) Style(c);

            if (attrs.click != null) OnClick(attrs.click.ToString());

            if (attrs.attrNames != null)
                for (int i = 0, j = attrs.attrNames.Count; i < j; i++) Attr(attrs.attrNames[i], attrs.attrValues[i]);
            return this;
        }


        /// <summary>
        /// Adds a class to the tag
        /// </summary>
        public htmlAttributes Class(string clss)
        {
            if (string.IsNullOrEmpty(clss))
                return this;

            if (classes == null) classes = new List<string>(DEFAULT_CAPACITY_CLASS);
            // A value with an inner space is split into words so each becomes its own class, e.g.
            // "btn primary" adds "btn" and "primary"; a class already in the list is skipped.
            var classList = clss.IndexOf(' ') > 1 ? clss.Split(' ') : new string[] { clss };

            foreach (var c in classList)
                if (!classes.Contains(c))
                    classes.Add(c);

            return this;
        }


        /// <summary>
        /// Adds a css declaration to the style attribute of the tag.
        /// If the CSS contains an ; separator it will be registered as a sepparate css line.
        /// </summary>
        public htmlAttributes Style(string style)
        {
            if (string.IsNullOrEmpty(style))
                return this;

            if (styles == null) styles = new List<string>(DEFAULT_CAPACITY_CLASS);

            // The duplicate check compares the whole argument, before any splitting on ';'.
            if (styles.Contains(style)) return this;

            if (style.IndexOf(';') >= 0)
            {
                styles.AddRange(style.Split(';'));
                return this;
            }

            styles.Add(style);

            return this;
        }



        /// <summary>
        /// Adds an attribute to the tag
        /// </summary>
        public htmlAttributes Attr(string name, string value)
        {
            if (attrNames == null)
            {
                attrNames = new List<string>(DEFAULT_CAPACITY_ATTRS);
                attrValues = new List<string>(DEFAULT_CAPACITY_ATTRS);
            }

            // Setting an existing name replaces its value in place, so each name appears once and
            // keeps its first position.
            int idx = attrNames.IndexOf(name);
            if (idx < 0)
            {
                attrNames.Add(name);
                attrValues.Add(value);
                return this;
            }

            attrValues[idx] = value;
            return this;
        }
        public htmlAttributes Attr(string name) => Attr(name, string.Empty);
        public htmlAttributes Attr(string name, int value) => Attr(name, value.ToString());
        /// <summary>
        /// Booleans are lowered to "true" or "false".
        /// </summary>
        public htmlAttributes Attr(string name, bool value) => Attr(name, value.ToString().ToLower());
        public htmlAttributes Attr(string name, long value) => Attr(name, value.ToString());
        public htmlAttributes Attr(string name, float value) => Attr(name, value.ToString());
        /// <summary>
        /// The '/' and ':' in this custom format are replaced by the current culture's date and
        /// time separators.
        /// </summary>
        public htmlAttributes Attr(string name, System.DateTime value) => Attr(name, value.ToString("yyyy/MM/dd HH:mm"));
        public htmlAttributes Attr(string name, byte value) => Attr(name, value.ToString());
        public htmlAttributes Attr(string name, double value) => Attr(name, value.ToString());

        /// <summary>
        /// Removes an attribute from this htmlBuilder
        /// </summary>
        public htmlAttributes ClearAttr(string name)
        {
            if (attrNames == null) return this;

            int idx = attrNames.IndexOf(name);
            if (idx < 0) return this;

            attrNames.RemoveAt(idx);
            attrValues.RemoveAt(idx);

            return this;
        }


        public htmlAttributes OnClick(string javascriptCode)
        {
            // The first call creates the builder; later calls insert ';' before the new code, so
            // OnClick("a()") then OnClick("b()") yields "a();b()".
            if (click == null) click = new StringBuilder();
            else click.Append(";");
            click.Append(javascriptCode);
            return this;
        }




        /// <summary>
        /// Returns a string representing all the general attribute transformed in string attribute
        /// </summary>
        public StringBuilder GetHTML()
        {
            StringBuilder html = new StringBuilder();

            //Building the Class and Style
            StringBuilder tmp = new StringBuilder();
            if (classes != null && classes.Count > 0)
            {
                foreach (var cls in classes) tmp.Append(" ").Append(cls.Trim());
                // Each class is prefixed with a space and Substring(1) drops the leading one:
                // ["btn","primary"] gives class="btn primary".
                html.Append(" class=\"").Append(WebUtility.HtmlEncode(tmp.ToString().Substring(1))).Append("\"");
            }

            if (styles != null && styles.Count > 0)
            {
                tmp.Clear();
                foreach (var style in styles) tmp.Append(";").Append(style.Trim());
                // Same join with ';': ["color:red","margin:0"] gives style="color:red;margin:0".
                html.Append(" style=\"").Append(WebUtility.HtmlEncode(tmp.ToString().Substring(1))).Append("\"");
            }

            if (attrNames != null)
                for (int i = 0, j = attrNames.Count; i < j; i++)
                {
                    html.Append(" ").Append(attrNames[i]);
                    // An empty or null value renders the bare name, e.g. Attr("disabled") gives "
                    // disabled".
                    if (!string.IsNullOrEmpty(attrValues[i])) html.Append("=\"").Append(WebUtility.HtmlEncode(attrValues[i])).Append("\" ");
                }

            if (this.click != null) html.Append(" OnClick=\"").Append(WebUtility.HtmlEncode(click.ToString())).Append("\" ");

            return html;
        }

        /// <summary>
        /// Returns a string representing all the general attribute
        /// </summary>
        public override string ToString()
        {
            return GetHTML().ToString();
        }
    }
}
