/*
 * Builds a choice question from an XML node and turns the picked answer into a score. Setting
 * Value selects the choice whose numeric ID equals it, then Calculate parses that choice's Value
 * into the inherited Score, whose setter recalculates the parent and raises Changed.
 */
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Engine {
	public class QuestionChoice : Question {
		public List<Choice> Choices = new List<Choice>();

		double? mValue = null;
		Choice mSelectedChoice = null;

		private QuestionChoice(Set parentSet, XmlNode questionNode) {
			mParent	= parentSet;
			mID			= MyXml.GetAttributeText(questionNode, "id");
			mName		= MyXml.GetNodeText(questionNode, "Name") ;
			mHelp		= MyXml.GetNodeText(questionNode, "Help");
			mType		= MyXml.GetAttributeText(questionNode, "type");

			foreach (XmlNode choiceNode in MyXml.GetNodes(questionNode, "Choice")) {
				Choice newChoice = Choice.Create(choiceNode);
				// Choice nodes for which Choice.Create returns null are skipped.
				if (newChoice != null) Choices.Add(newChoice);
			}
		}

		public static QuestionChoice Create(Set parentSet, XmlNode questionNode) {
			return new QuestionChoice( parentSet, questionNode);
		}

		public override void Calculate() {
			// --- if no choice selected, reset:
			if (mSelectedChoice == null)
				base.Score = null;
			else
				base.Score = double.Parse( mSelectedChoice.Value, CultureInfo.InvariantCulture);
		}

		public override double? Value {
			get {
				return mValue;
			}
			set {
				// Clearing first means an unmatched value, such as 5 when the IDs are 1 and 2,
				// leaves Value, selection and Score null; repeated IDs let the last match win.
				mSelectedChoice = null;
				mValue = null;
				foreach (Choice choice in Choices) {
					if ((double.Parse(choice.ID)) == value) {
						mValue = value;
						mSelectedChoice = choice;
					}
				}
				Calculate();
			}	
		}

		public Choice SelectedChoice {
			get { return mSelectedChoice; }
		}
	}
}
