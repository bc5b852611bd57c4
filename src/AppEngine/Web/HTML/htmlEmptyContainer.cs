using AppEngine.Web.HTML.tags;
using System.Collections.Generic;
using System.Text;

namespace AppEngine.Web.HTML
{
    /// <summary>
    /// Holds a list of elements with no wrapping tag of its own. Its markup is just the children
    /// joined together.
    /// </summary>
    public class htmlEmptyContainer
    {
        private List<htmlBase> innerContent;



        #region Basic Constructors

        /// <summary>
        /// Constructor of the html Empty Container. It is used to create an
        /// Empty contianer of content with no definition of node css or html container
        /// </summary>
        public htmlEmptyContainer()
        {
            innerContent = new List<htmlBase>();
        }

        #endregion


        #region Inner

        public void Inner(htmlBase inner)
        {
            innerContent.Add(inner);
        }

        public void Inner(htmlEmptyContainer inner)
        {
            // The other container is rendered to text at the moment of this call. Later changes to
            // it do not show up here.
            innerContent.Add(new plainText(inner.ToString()));
        }

        public void Inner(params htmlBase[] inner)
        {
            // Null entries are accepted and skipped when rendering.
            innerContent.AddRange(inner);
        }
        #endregion


        /// <summary>
        /// Returns a string that represents the attributes of the htmlElement Object
        /// </summary>
        public override string ToString()
        {
            return GetHTML().ToString();
        }


        /// <summary>
        /// Returns true if there are any inner tags in the inner container
        /// </summary>
        public bool HasContent()
        {
            // Null entries count here, so this can be true even though the output is empty.
            return innerContent.Count > 0;
        }


        public StringBuilder GetHTML()
        {
            StringBuilder html = new StringBuilder();
            if (innerContent != null)
                for (int i = 0, j = innerContent.Count; i < j; i++)
                    if (innerContent[i] != null)
                        html.Append(innerContent[i].GetHTML());

            return html;
        }
    }
}
