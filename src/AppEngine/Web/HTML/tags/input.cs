/*
 * Builds single input elements: the base input class renders a self-closing <input /> and offers
 * chaining setters for common attributes, and each subclass sets its type attribute in its
 * constructor. Every setter writes through htmlAttributes, so setting the same attribute twice
 * keeps one entry with the latest value. The "new" overloads re-declare inherited setters to
 * return the subclass type, which keeps a chain such as new
 * inputCheckbox(true).id("x").disabled(true) typed as inputCheckbox. Flag attributes such as
 * disabled and checked are added as name="name" or removed outright.
 */
namespace AppEngine.Web.HTML.tags
{
    public class input : htmlTag
    {
        /// <summary>
        /// Subclass constructors run this first, so every input renders self-closing.
        /// </summary>
        public input() : base("input") { isContainer = false; }

        public virtual input id(string ID)
        {
            this.Attr("id", ID);
            return this;
        }
        public virtual input value(string Value)
        {
            this.Attr("value", Value);
            return this;
        }
        public virtual input value(int Value)
        {
            this.Attr("value", Value);
            return this;
        }
        /// <summary>
        /// Float and long go through ToString, so the float text follows the current culture's
        /// decimal separator.
        /// </summary>
        public virtual input value(float Value)
        {
            this.Attr("value", Value.ToString());
            return this;
        }
        /// <summary>
        /// Routes to the bool Attr overload, which lowers the text to "true" or "false".
        /// </summary>
        public virtual input value(bool Value)
        {
            this.Attr("value", Value);
            return this;
        }
        public virtual input value(long Value)
        {
            this.Attr("value", Value.ToString());
            return this;
        }
        /// <summary>
        /// Attrs creates the attribute set on demand, so ClearAttr is reachable even before any
        /// attribute exists; clearing an absent attribute does nothing.
        /// </summary>
        public virtual input disabled(bool isDisabled)
        {
            if (isDisabled)
                Attr("disabled", "disabled");
            else
                Attrs.ClearAttr("disabled");
            return this;

        }
        public virtual input maxlength(int maxlength)
        {
            Attr("maxlength", maxlength);
            return this;
        }
        public virtual input placeholder(string text)
        {
            Attr("placeholder", text);
            return this;
        }


        //Propertis from htmlTag
        public virtual input type(string type)
        {
            Attr("type", type);
            return this;
        }

        /// <summary>
        /// Forwards to htmlTag and returns input so chains stay on the input type.
        /// </summary>
        public virtual new input Attr(string name, bool value)
        {
            base.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a Int Attribute Property to the tag
        /// </summary>
        public virtual new input Attr(string name, int value)
        {
            base.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a Attribute Property to the tag
        /// </summary>
        public virtual new input Attr(string name, string value)
        {
            base.Attr(name, value);
            return this;
        }


        /// <summary>
        /// Add a class attribute to the tag.
        /// </summary>
        public virtual new input Class(string clss)
        {
            base.Class(clss);
            return this;
        }

        /// <summary>
        /// Add an OnClick property atribute to the tag
        /// </summary>
        public virtual new input OnClick(string javascriptCode)
        {
            base.OnClick(javascriptCode);
            return this;
        }


        /// <summary>
        /// Adds a css declaration to the style attribute of the tag
        /// </summary>
        public virtual new input Style(string style)
        {
            base.Style(style);
            return this;
        }
    }






    /// <summary>
    /// Text box; type="text" is set in each constructor, followed by value and id where given.
    /// </summary>
    public class inputText : input
    {
        public inputText() { Attr("type", "text").Attr("text"); }
        public inputText(string value) { Attr("type", "text").Attr("value", value).Attr("text"); }
        public inputText(string value, string id) { Attr("type", "text").Attr("value", value).Attr("id", id).Attr("text"); }

        public new string type(string type)
        {
            return "text";
        }
    }



    /// <summary>
    /// Password box with type="password"; a value, if given, is rendered in the value attribute.
    /// </summary>
    public class inputPassword : input
    {
        public inputPassword() { Attr("type", "password").Attr("password"); }
        public inputPassword(string value) { Attr("type", "password").Attr("value", value); }
        public inputPassword(string value, string id) { Attr("type", "password").Attr("value", value).Attr("id", id); }

        public new string type(string type)
        {
            return "password";
        }
    }





    /// <summary>
    /// Hidden field; both constructors require a value.
    /// </summary>
    public class inputHidden : input
    {
        public inputHidden(string value) { Attr("type", "hidden").Attr("value", value); }
        public inputHidden(string value, string id) { Attr("type", "hidden").Attr("value", value).Attr("id", id); }

        public new string type(string type)
        {
            return "hidden";
        }
    }


    /// <summary>
    /// Checkbox whose checked state maps to a checked="checked" attribute that is present only
    /// while checked.
    /// </summary>
    public class inputCheckbox : input
    {
        public inputCheckbox(bool isChecked)
        {
            Attr("type", "checkbox").Attr("checkbox");
            if (isChecked) Attr("checked", "checked");
        }

        /// <summary>
        /// Same as the single-argument constructor, then sets the id after the checked state.
        /// </summary>
        public inputCheckbox(bool isChecked, string id)
        {
            Attr("type", "checkbox").Attr("checkbox");
            if (isChecked) Attr("checked", "checked");
            Attr("id", id);
        }


        /// <summary>
        /// Unchecking removes the attribute entirely, since in HTML its mere presence marks the box
        /// checked.
        /// </summary>
        public inputCheckbox Checked(bool isChecked)
        {
            if (isChecked)
                Attr("checked", "checked");
            else
                Attrs.ClearAttr("checked");
            return this;

        }

        public inputCheckbox Checked(bool isChecked, string id)
        {
            if (isChecked)
                Attr("checked", "checked");
            else
                Attrs.ClearAttr("checked");

            Attr("id", id);
            return this;

        }

        public new string type(string type)
        {
            return "checkbox";
        }

        /// <summary>
        /// These wrappers call the input versions and return inputCheckbox for chaining.
        /// </summary>
        public new inputCheckbox disabled(bool isDisabled)
        {
            base.disabled(isDisabled);
            return this;
        }
        public new inputCheckbox id(string ID)
        {
            base.id(ID);
            return this;
        }
        public new inputCheckbox maxlength(int maxlength)
        {
            base.maxlength(maxlength);
            return this;
        }
        public new inputCheckbox value(string Value)
        {
            base.value(Value);
            return this;
        }
    }






    /// <summary>
    /// Image submit button: src is required at construction, while alt, width and height are
    /// optional.
    /// </summary>
    public class inputImage : input
    {
        public inputImage(string src)
        {
            Attr("type", "image").Attr("src", src);
        }
        public inputImage alt(string alt)
        {
            Attr("alt", alt);
            return this;
        }
        /// <summary>
        /// width and height are stored as plain integers, e.g. width(32) renders width="32".
        /// </summary>
        public inputImage width(int width)
        {
            Attr("width", width);
            return this;
        }
        public inputImage height(int height)
        {
            Attr("height", height);
            return this;
        }
        public new string type(string type)
        {
            return "image";
        }

        public new inputImage disabled(bool isDisabled)
        {
            base.disabled(isDisabled);
            return this;
        }
        public new inputImage id(string ID)
        {
            base.id(ID);
            return this;
        }
        public new inputImage maxlength(int maxlength)
        {
            base.maxlength(maxlength);
            return this;
        }
        public new inputImage value(string Value)
        {
            base.value(Value);
            return this;
        }
    }






    /// <summary>
    /// Radio button; the group name goes to the name attribute, so radios built with the same
    /// groupName form one group in which a browser lets only one be checked.
    /// </summary>
    public class inputRadio : input
    {
        public inputRadio(string groupName, string value, bool isChecked)
        {
            Attr("type", "radio").Attr("name", groupName).Attr("radio");
            if (isChecked) Attr("checked", "checked");
            // Sets the value through input.value, which writes the value attribute.
            base.value(value);

        }

        /// <summary>
        /// Same add-or-remove handling of checked as inputCheckbox; the two-argument form also sets
        /// the id.
        /// </summary>
        public inputRadio Checked(bool isChecked)
        {
            if (isChecked)
                Attr("checked", "checked");
            else
                Attrs.ClearAttr("checked");
            return this;

        }
        public inputRadio Checked(bool isChecked, string id)
        {
            if (isChecked)
                Attr("checked", "checked");
            else
                Attrs.ClearAttr("checked");

            Attr("id", id);
            return this;
        }

        public new string type(string type)
        {
            return "radio";
        }

        public new inputRadio disabled(bool isDisabled)
        {
            base.disabled(isDisabled);
            return this;
        }
        public new inputRadio maxlength(int maxlength)
        {
            base.maxlength(maxlength);
            return this;
        }
        public new inputRadio value(string Value)
        {
            base.value(Value);
            return this;
        }
    }
}
