/*
 * Holds one answer option read from an XML node, with value and id taken from its attributes and
 * name from its text, all exposed read-only.
 */
using System;
using System.Xml;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Engine
{
	/// <summary>
	/// The used choice regarding a given question
	/// </summary>
	public class Choice
	{
		private String mValue;
		private String mName;
		private String mID;

		public static Choice Create(XmlNode choiceNode)
		{
			return new Choice(choiceNode);
		}

		private Choice(XmlNode choiceNode)
		{
			// The value is kept as text and never parsed here.
			mValue = MyXml.GetAttributeText(choiceNode, "value");
			mName = MyXml.GetNodeText(choiceNode);
			mID = MyXml.GetAttributeText(choiceNode, "id");
		}

		public string Value
		{
			get { return mValue; }
		}

		public string Name
		{
			get { return mName; }
		}

		public string ID
		{
			get { return mID; }
		}
	}
}
