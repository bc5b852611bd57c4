/*
 * Form container whose helpers set the action, autocomplete, method and target attributes and
 * return form for chaining; content is added through htmlBaseContainer.Inner.
 */
namespace AppEngine.Web.HTML.tags
{
    public class form : htmlBaseContainer
    {
        public enum method_type
        {
            POST, GET
        }

        public enum target
        {
            _self,
            _blank,
            _parent,
            _top
        }


        public form() : base("form") { }
        public form(string id) : base("form")
        {
            Attr("id", id);
        }
        public form Action(string action)
        {
            Attr("action", action);
            return this;
        }

        public form AutoComplete(bool value)
        {
            // true renders autocomplete="on", false renders "off".
            Attr("autocomplete", value ? "on" : "off");
            return this;
        }

        /// <summary>
        /// Defines the method type of the form: POST or GET
        /// </summary>
        public form Method(method_type type)
        {
            // The enum name is lowered, so method_type.POST renders method="post".
            Attr("method", type.ToString().ToLower());
            return this;
        }

        public form Target(target target)
        {
            // The enum names already carry the underscore, e.g. target._blank renders
            // target="_blank".
            Attr("target", target.ToString().ToLower());
            return this;
        }

    }
}
