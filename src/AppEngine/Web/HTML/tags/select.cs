/*
 * Builds an HTML select element by appending option child elements in the order addOption is
 * called. The int, long, bool and float overloads turn the value into text with ToString and pass
 * it to the string overload, which makes and attaches the option.
 */
namespace AppEngine.Web.HTML.tags
{
    public class select : htmlElement
    {
        public select():base("select")
        {
                        
        }

        public select addOption(string text,int value,bool selected = false,bool disabled = false)
        {
            return addOption(text, value.ToString(), selected, disabled);
        }

        public select addOption(string text,long value,bool selected = false, bool disabled = false)
        {
            return addOption(text, value.ToString(), selected, disabled);
        }

        public select addOption(string text,bool value,bool selected = false, bool disabled = false)
        {
            return addOption(text, value.ToString(), selected, disabled);
        }

        public select addOption(string text, float value, bool selected = false, bool disabled = false)
        {
            return addOption(text, value.ToString(), selected, disabled);
        }

        /// <summary>
        /// A null or empty value falls back to the text, so addOption("Red") yields an option with
        /// value "Red"; selected and disabled are added only when true.
        /// </summary>
        public select addOption(string text, string value = null, bool selected = false, bool disabled = false)
        {
            htmlElement tag = new htmlElement("option");
            if (string.IsNullOrEmpty(value)) tag.Inner(text).Attr("value", text);
            else tag.Inner(text).Attr("value", value);

            if (selected) tag.Attr("selected", "selected");
            if (disabled) tag.Attr("disabled", "disabled");

            Inner(tag);

            return this;
        }
    }
}
