/*
 * Table cell with optional rowspan and colspan; the constructor that takes a tr records that row
 * for ParentRow, and tr.AddColumn uses that constructor.
 */
namespace AppEngine.Web.HTML.tags
{
    public class td : htmlBaseContainer
    {
        private tr parent_row;

        public td() : base("td")
        {
            this.parent_row = null;
        }

        public td(tr parent) : base("td")
        {
            this.parent_row = parent;
        }

        public tr ParentRow { get { return parent_row; } }


        public td RowSpan(int rowspan)
        {
            Attr("rowspan", rowspan);
            return this;
        }

        public td ColSpan(int colspan)
        {
            Attr("colspan", colspan);
            return this;
        }

        /// <summary>
        /// The casts hold because htmlBaseContainer.Inner returns this; setting text replaces any
        /// earlier inner tags.
        /// </summary>
        public new td Inner(string text) => (td)base.Inner(text);
        public new td Inner(htmlTag tag) => (td)base.Inner(tag);

        public new td Inner(params htmlBase[] tags) => (td)base.Inner(tags);
    }
}
