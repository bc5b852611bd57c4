namespace AppEngine.Web.HTML.tags
{

    /// <summary>
    /// A table row. Each AddColumn call appends a td that keeps a reference to this row.
    /// </summary>
    public class tr : htmlBaseContainer
    {
        public tr() : base("tr") { }


        /// <summary>
        /// Add a column empty to the row
        /// </summary>
        public td AddColumn()
        {
            td col = new td(this);
            Inner(col);
            return col;
        }

        /// <summary>
        /// Add a column empty to the row with a class
        /// </summary>
        public td AddColumn(string columnClass)
        {
            td col = new td(this);
            col.Class(columnClass);
            Inner(col);
            return col;
        }

        /// <summary>
        /// Add a column with a htmlBase inner content
        /// </summary>
        public tr AddColumn(htmlBase columnInner, string columnClass)
        {
            td col = new td(this);
            // An empty class and a null inner element are both skipped, so the cell can be left
            // empty.
            if (!string.IsNullOrEmpty(columnClass)) col.Class(columnClass);
            if (columnInner != null) col.Inner(columnInner);

            Inner(col);
            return this;
        }

        /// <summary>
        /// Add a column to the row with htmlBase.
        /// If the inner tag is null will not be rendered
        /// </summary>
        public tr AddColumn(htmlBase columnInner) => AddColumn(columnInner, string.Empty);


        /// <summary>
        /// Adds a column that can contain multiple Inner Tags, which cannot be null
        /// </summary>
        public tr AddColumn(params htmlBase[] columnInner)
        {
            td col = new td(this);
            col.Inner(columnInner);

            Inner(col);
            return this;
        }

        /// <summary>
        /// Adds a column to the row with htmlString and htmlClass
        /// </summary>
        public tr AddColumn(string innerText, string columnClass)
        {
            td col = new td(this);
            // Setting text makes the cell text-only, so no child tags can be added to it later.
            col.Inner(innerText);
            col.Class(columnClass);

            Inner(col);
            return this;
        }
    }
}
