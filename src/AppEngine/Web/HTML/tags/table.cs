/*
 * Table builder that sets border, cellpadding and cellspacing to 0 and creates a thead holding one
 * header row plus an empty tbody at construction; addRow appends new rows to that tbody.
 */
namespace AppEngine.Web.HTML.tags
{
    public class table : htmlBaseContainer
    {
        htmlBaseContainer _tbody;

        public table() : base("table") { InitBasicConfig(); }


        public table(string id) : base("table")
        {
            Attr("id", id);
            InitBasicConfig();
        }

        public table(string id, string clss) : base("table")
        {
            Attr("id", id);
            Attr("class", clss);
            InitBasicConfig();
        }
        private void InitBasicConfig()
        {
            Attr("border", 0);
            Attr("cellpadding", 0);
            Attr("cellspacing", 0);


            thead = new tr();
            _tbody = new htmlBaseContainer("tbody");
            // thead goes in before tbody, which fixes their order in the output.
            Inner(new htmlBaseContainer("thead").Inner(thead), _tbody);
        }


        public tr thead { get; private set; }

        public tr addRow()
        {
            tr row = new tr();
            _tbody.Inner(row);
            return row;
        }
    }

}
