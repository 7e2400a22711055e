/*
 * Reads an assessment definition from XML into identifiers, texts, a formula and a dictionary of
 * problems keyed by ID, and scores it by invoking a method built from the formula text through
 * CodeProvider.CreateFormula. Save writes the value of each question of each set of each problem
 * as a Value element under a root that carries the assessment id. Load reads such a file back into
 * the same questions, accepts either the current id or the accept id, and returns true only for
 * the accept id. Reset passes down to each problem.
 */
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.CodeDom.Compiler;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Engine
{
	public class Assessment : Scorable
	{
		private Context mContext;
		private string mID;
		private string mAcceptID;
		private string mName;
		private string mManual;
		protected string mHelp;
		private string mExt;

		private string mFormula;
		private MethodInfo mFormulaMethod;

		#region save & load
		public static Assessment CreateFromFile(Context parentContext, string path)
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver keeps the loader from fetching external DTDs or entities.
			doc.XmlResolver = null;
			doc.Load(path);
			return Create(parentContext, doc.DocumentElement);
		}
		#endregion

		#region constructor
		public static Assessment Create(Context parentContext, XmlNode patNode)
		{
			return new Assessment(parentContext, patNode);
		}

		public Dictionary<string, Problem> Problems = new Dictionary<string, Problem>();

		private Assessment(Context parentContext, XmlNode patNode)
		{
			mContext = parentContext;
			mID = MyXml.GetAttributeText(patNode, "id");
			mAcceptID = MyXml.GetAttributeText(patNode, "acceptId");
			mName = MyXml.GetNodeText(patNode, "Name");
			mManual = MyXml.GetNodeText(patNode, "Manual");
			mExt = MyXml.GetNodeText(patNode, "Ext");
			mHelp = MyXml.GetNodeText(patNode, "Help");

			// Assigning through the property rather than the field builds the formula method
			// during construction, so Calculate can run on any constructed assessment.
			Formula = MyXml.GetNodeText(patNode, "Formula");

			foreach (XmlNode problemNode in MyXml.GetNodes(patNode, "Problem"))
			{
				Problem p = Problem.Create(this, problemNode);
				// Nodes for which Problem.Create gives null are skipped; a repeated problem ID
				// makes Dictionary.Add throw and stops construction.
				if (p != null)
					Problems.Add(p.ID, p);
			}
		}
		#endregion

		#region scoring

		public override void Calculate()
		{
			// The formula runs as a static method with this assessment as its only argument, and
			// its boxed result is unboxed to double?, so a null result leaves Score null.
			Score = (double?)mFormulaMethod.Invoke(null, new object[] { this });
		}

		public void Reset()
		{
			foreach (Problem p in Problems.Values)
				p.Reset();
		}
		#endregion

		#region Properties
		public Context Context
		{
			get { return mContext; }
		}

		public string ID
		{
			get { return mID; }
		}

		public string AcceptID
		{
			get { return mAcceptID; }
		}

		public string Name
		{
			get { return mName; }
		}

		public string Manual
		{
			get { return mManual; }
		}

		public string Help
		{
			get { return mHelp; }
		}

		public string Ext
		{
			get { return mExt; }
		}

		public string Formula
		{
			get { return mFormula; }
			private set
			{
				mFormula = value;
				mFormulaMethod = CodeProvider.CreateFormula("AssessmentFormula",
					"Assessment", "assessment", mFormula);
			}
		}
		#endregion
		
		public void Save(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("PATAsssessment"));

			// Load checks only this attribute, not the root element name.
			doc.DocumentElement.Attributes.Append(doc.CreateAttribute("assessmentId"));
			doc.DocumentElement.Attributes["assessmentId"].Value = mID;

			foreach (Problem p in Problems.Values)
				foreach (Set s in p.Sets.Values)
					foreach (Question q in s.Questions.Values)
					{
						XmlNode valueNode = doc.DocumentElement.AppendChild(doc.CreateElement("Value"));
						valueNode.Attributes.Append(doc.CreateAttribute("problemId"));
						valueNode.Attributes.Append(doc.CreateAttribute("setId"));
						valueNode.Attributes.Append(doc.CreateAttribute("questionId"));

						valueNode.Attributes["problemId"].InnerText = p.ID;
						valueNode.Attributes["setId"].InnerText = s.ID;
						valueNode.Attributes["questionId"].InnerText = q.ID;

						// An unanswered question is written as an empty element, which Load turns
						// back into null.
						valueNode.InnerText = q.Value.HasValue ? q.Value.Value.ToString() : "";
					}
			doc.Save(fileName);
		}

		public bool Load(string fileName)
		{
			bool previousVersion = false;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(fileName);
			string assessmentId = MyXml.GetAttributeText(doc.DocumentElement, "assessmentId");
			if (assessmentId != mID)
			{
				// A file written under the accept id is still read, and the caller learns this
				// from the returned flag.
				if (assessmentId == mAcceptID)
					previousVersion = true;
				else
					throw new System.InvalidOperationException(
						"The file selected does not contain valid data for an " + mName);
			}

			foreach (XmlNode valueNode in MyXml.GetNodes(doc.DocumentElement, "Value"))
			{
				string setId = MyXml.GetAttributeText(valueNode, "setId");
				string problemId = MyXml.GetAttributeText(valueNode, "problemId");
				string questionId = MyXml.GetAttributeText(valueNode, "questionId");
				string v = valueNode.InnerText;

				// Any problem, set or question id not present in this definition makes the indexer
				// throw, so a file only loads into a matching structure.
				Question q = Problems[problemId].Sets[setId].Questions[questionId];
				// double.Parse here and ToString in Save both use the current culture.
				q.Value = MyUtil.IsEmpty(v) ? null : (double?)double.Parse(v);
			}
			return previousVersion;
		}
	}
}
