/*
 * Wraps an XmlNode for reading. Lookups return an empty xNode instead of null when nothing
 * matches, so calls can be chained. An empty xNode holds no node: it gives empty text, -1 children
 * and empty results, but Attributes reads the node directly and needs a found node. InitNode runs
 * for every wrapped node and decides whether the node's content is a single text value or child
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace AppEngine.Web
{
    public class xNode
    {
        XmlNode xml = null;
        string inner_text = String.Empty;
        int count_childs = -1;
        public xNode(XmlNode xmlnode)
        {
            xml = xmlnode;
            InitNode();
        }
        /// <summary>
        /// Skips the XML declaration and any comment, processing instruction or DOCTYPE before the
        /// root element, so the wrapper points at it; a document with no root gives an empty xNode.
        /// </summary>
        public xNode(XmlDocument xmldoc)
        {
            xml = xmldoc.DocumentElement;
            InitNode();
        }
        public xNode(string xml_text)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched. Malformed text throws
            // XmlException from LoadXml.
            doc.XmlResolver = null;
            doc.LoadXml(xml_text);
            xml = doc.DocumentElement;
            InitNode();
        }
        private xNode() { }
        void InitNode()
        {
            if (xml == null) return;
            count_childs = xml.ChildNodes.Count;
            if (count_childs == 0) return;
            // A lone text or whitespace child counts as the node's value: <a>abc</a> gives
            // CountChilds 0 and InnerText "abc", while <a><b/></a> gives 1 and an empty InnerText.
            // A lone CDATA child is kept as a child. With several children InnerText stays empty,
            // and InnerContent returns all the text in every case.
            if (count_childs == 1)
            {
                XmlNode n = xml.FirstChild;
                if (n.NodeType == XmlNodeType.Text || n.NodeType == XmlNodeType.Whitespace || n.NodeType == XmlNodeType.None)
                {
                    count_childs = 0;
                    inner_text = n.InnerText;
                }
            }
        }

        public XmlAttributeCollection Attributes { get { return xml.Attributes; } }
        public string InnerContent { get { if (xml == null) return String.Empty; return xml.InnerText; } }
        public string InnerText { get { return inner_text; } }

        /// <summary>
        /// Looks only at direct children and returns the first whose Name, prefix included, equals
        /// name exactly.
        /// </summary>
        public xNode Child(string name)
        {
            if (xml == null) return new xNode();
            if (!xml.HasChildNodes) return new xNode();
            xNode x;
            foreach (XmlNode n in xml.ChildNodes)
            {
                if (n.Name == name)
                {
                    x = new xNode(n);
                    return x;
                }
            }
            x = new xNode();
            return x;
        }

        public int CountChilds
        {
            get
            {
                if (count_childs < 0 && xml != null)
                    count_childs = xml.ChildNodes.Count;
                return count_childs;
            }
        }
        /// <summary>
        /// Searches each direct child's subtree depth-first, excluding the node itself, and takes
        /// the first match in each subtree. The parent test applies to that first match only, so a
        /// later match deeper in the same subtree is not reached.
        /// </summary>
        public xNode Find(string name, string parent_name = null)
        {
            if (xml == null) return new xNode();
            if (!xml.HasChildNodes) return new xNode();
            var for_parents = !String.IsNullOrEmpty(parent_name);
            XmlNode t;
            foreach (XmlNode n in xml.ChildNodes)
            {
                t = _find_node(n, name);
                if (t != null)
                {
                    if (for_parents)
                    {
                        if (t.ParentNode.Name == parent_name)
                            return new xNode(t);
                    }
                    else
                        return new xNode(t);
                }
            }
            return new xNode();
        }
        /// <summary>
        /// Yields at most one node per direct child: &lt;r&gt;&lt;a/&gt;&lt;a/&gt;&lt;/r&gt; gives
        /// two, while &lt;r&gt;&lt;g&gt;&lt;a/&gt;&lt;a/&gt;&lt;/g&gt;&lt;/r&gt; gives one.
        /// </summary>
        public xNode[] FindNodes(string name, string parent_name = null)
        {
            List<xNode> nodes = new List<xNode>();

            if (xml == null) return new xNode[0];
            if (!xml.HasChildNodes) return new xNode[0];
            var for_parents = !String.IsNullOrEmpty(parent_name);
            XmlNode t;
            foreach (XmlNode n in xml.ChildNodes)
            {
                t = _find_node(n, name);
                if (t != null)
                {
                    if (for_parents)
                    {
                        if (t.ParentNode.Name == parent_name)
                            nodes.Add(new xNode(t));
                    }
                    else
                        nodes.Add(new xNode(t));
                }
            }
            return nodes.ToArray();
        }

        public xNode Parent()
        {
            if (xml == null) return new xNode();
            if (xml.ParentNode == null) return new xNode();
            return new xNode(xml.ParentNode);
        }
        public XmlNode XMLNode
        {
            get
            {
                if (xml == null) return null;
                // Clone copies the node with its subtree, so changes to the result don't reach the
                // wrapped document.
                return xml.Clone();
            }
        }

        /// <summary>
        /// Pre-order search that tests start itself first and returns null when no node in the
        /// subtree matches.
        /// </summary>
        private XmlNode _find_node(XmlNode start, string name)
        {
            if (start.Name == name) return start;
            if (!start.HasChildNodes) return null;
            XmlNode t = null;
            foreach (XmlNode n in start.ChildNodes)
            {
                t = _find_node(n, name);
                if (t != null) return t;
            }
            return t;
        }
    }
}
