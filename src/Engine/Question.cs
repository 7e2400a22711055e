/*
 * Abstract base for an assessment question read from XML: it holds the id, type, name and help
 * text for subclasses to fill in and leaves Value to them. Create reads the node's type attribute
 * and passes the parent set and node to the factory of the matching subclass.
 */
using System;
using System.Xml;

using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Engine
{
	public abstract class Question : Scorable
	{
		#region Attributes

		protected string mID;
		protected string mType;

		protected string mName;
		protected string mHelp;

		#endregion

		#region Properties

		public string ID { get { return this.mID; } }
		public string Type { get { return this.mType; } }
		public string Name { get { return this.mName; } }
		public string Help { get { return this.mHelp; } }

		public abstract double? Value { get; set; }

		#endregion

		#region Construction

		protected Question() { }

		public static Question Create(Set parentSet, XmlNode questionNode)
		{
			string type = MyXml.GetAttributeText(questionNode, "type");

			switch (MyUtil.ToLower(type))
			{
				case "percent":
					return QuestionPercent.Create(parentSet, questionNode);
				case "choice":
					return QuestionChoice.Create(parentSet, questionNode);
				default:
					// Any type text other than the two handled above is rejected rather than
					// skipped.
					throw new InvalidOperationException("Unknown question type");
			}
		}

		#endregion
	}
}
