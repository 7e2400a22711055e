/*
 * Read helpers that let a null node or a missing match flow through as null, so calls can be
 * chained without checks. Text lookups by XPath go through GetNode and then GetNodeText, and
 * attribute lookups go through GetNode, GetAttribute and GetAttributeText, each step passing null
 * on when it finds nothing. SetNodeText writes instead, walking a slash-separated path of child
 * element names and creating any element that does not exist yet.
 */
using System;
using System.Xml;

namespace Sollevo.ProcessAssessmentTool.Utilities
{
	/// <summary>
	/// XML Wrapper functions returning NULL in almost all circumstances
	/// </summary>
	internal class MyXml
	{
		/// <summary>
		/// Returns an XmlNode at an XPath
		/// </summary>
		/// <param name="doc">XmlDocument/Node to search</param>
		/// <param name="Xpath">XPath eg BuildingPermit/Premises</param>
		/// <returns>First Node at given XPath</returns>
		public static XmlNode GetNode(XmlNode doc, string Xpath)
		{
			// Catch NULL NODE
			if (doc == null) return null;
			// Returns null when the XPath matches nothing; only the first match is returned.
			return doc.SelectSingleNode(Xpath);
		}

		/// <summary>
		/// Returns an XmlNodeList at an XPath
		/// </summary>
		/// <param name="doc">XmlDocument/Node to search</param>
		/// <param name="Xpath">XPath eg BuildingPermit/Premises</param>
		/// <returns>XmlNodeList computed by executing the given Xpath</returns>
		public static XmlNodeList GetNodes(XmlNode doc, string Xpath)
		{
			// Catch NULL NODE
			if (doc == null) return null;
			// A null doc gives null, while a path that matches nothing gives a list with no
			// entries.
			return doc.SelectNodes(Xpath);
		}

		/// <summary>
		/// Returns the InnerText of an XmlNode
		/// </summary>
		/// <param name="node"></param>
		/// <returns>InnerText of an XmlNode</returns>
		public static string GetNodeText(XmlNode node)
		{
			if (node == null) return null;
			// InnerText joins the text of all descendants, so nested elements are flattened into
			// one string.
			return node.InnerText;
		}

		/// <summary>
		/// Returns the InnerText of an XmlNode at an XPath
		/// </summary>
		/// <param name="doc">XmlDocument/Node to search</param>
		/// <param name="Xpath">XPath eg BuildingPermit/Premises</param>
		/// <returns>InnerText of the first XmlNode at the given XPath</returns>
		public static string GetNodeText(XmlNode doc, string Xpath)
		{
			// When the path matches nothing, the null node makes GetNodeText return null.
			XmlNode node = GetNode(doc, Xpath);
			return GetNodeText(node);
		}

		/// <summary>
		/// Returns the InnerText of an XmlAttribute at an XPath/attribute
		/// </summary>
		/// <param name="doc">XmlDocument/Node to search</param>
		/// <param name="Xpath">XPath eg BuildingPermit/Premises</param>
		/// <param name="attribute">XML Attribute eg type</param>
		/// <returns>InnerText of an XmlAttribute at an XPath/attribute</returns>
		public static string GetAttributeText(XmlNode doc, string Xpath, string attribute)
		{
			// Finds the node by XPath first; if nothing matches, the attribute text comes back
			// null.
			return GetAttributeText(GetNode(doc, Xpath), attribute);
		}

		/// <summary>
		/// Returns the InnerText of an XmlAttribute at an XPath/attribute
		/// </summary>
		/// <param name="node">XmlNode to search</param>
		/// <param name="attribute">XML Attribute eg type</param>
		/// <returns>InnerText of an XmlAttribute at an XPath/attribute</returns>
		public static string GetAttributeText(XmlNode node, string attribute)
		{
			// A missing node or a missing attribute both end in null here.
			return GetAttributeText(GetAttribute(node, attribute));
		}

		/// <summary>
		/// Returns the InnerText of an XmlAttribute at an XPath/attribute
		/// </summary>
		/// <param name="attr">The XmlAttribute to get</param>
		/// <returns>InnerText of an XmlAttribute at an XPath/attribute</returns>
		public static string GetAttributeText(XmlAttribute attr)
		{
			// Catch NULL
			if (attr == null) return null;
			return attr.InnerText;
		}

		/// <summary>
		/// Returns an XmlAttribute
		/// </summary>
		/// <param name="node">The XmlNode to search</param>
		/// <param name="attribute">The attribute to get</param>
		/// <returns>The attribute (or NULL)</returns>
		public static XmlAttribute GetAttribute(XmlNode node, string attribute)
		{
			// Catch NULL NODE
			if (node == null) return null;
			// Catch NO ATTRIBS
			if (node.Attributes == null) return null;
			// The indexer returns null when the node has no attribute with that name.
			return node.Attributes[attribute];
		}

		/// <summary>
		/// Sets the InnerText of an XmlNode at a path.
		/// The path can refer to either an existing place in the document, in which case the document is "filled out", or it can 
		/// refer to a new XmlNode which is added to the document, including all XmlNodes at the path.
		/// Note the path is serial, and not an Xpath.
		/// </summary>
		/// <param name="doc">XmlDocument in which the node exists</param>
		/// <param name="path">String path to the node</param>
		/// <param name="value">Text to  set as XmlNode.InnerText</param>
		public static void SetNodeText(XmlDocument doc, string path, string value)
		{
			// eg path = "coords/data"
			string[] parts = path.Split('/');
			// Walking starts at the document, so the first path part is matched against the root
			// element.
			XmlNode node = doc;
			foreach (string name in parts)
			{
				// Looks only at the first direct child element with each name, so for
				// "coords/data" an existing coords element is reused and a data element is
				// appended under it when none exists.
				if (node[name] == null) node = node.AppendChild(doc.CreateElement(name)); else node = node[name];
			}
			// Setting InnerText replaces any child nodes the last element already had.
			node.InnerText = value;
		}
	}
}
