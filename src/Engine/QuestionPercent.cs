/*
 * Holds a question whose answer is a percentage and whose score comes from a formula read from XML
 * and compiled at run time. The constructor copies the id, name, help and type from the question
 * node and sets Formula, whose setter builds the method that Calculate invokes. Each assignment to
 * Value clamps the answer and immediately recalculates Score, so the compiled method must exist
 * before any value is set.
 */
using System.Xml;
using System.Reflection;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Engine
{
	/// <summary>
	/// A Question with a Percent (0-100) response
	/// </summary>
	public class QuestionPercent : Question
	{
		/// <summary>
		/// The formula as a string.
		/// It is compiled at run time into a dynamic assembly
		/// </summary>
		private string mFormula;
		/// <summary>
		/// The Formula MethodInfo entry to the dynamic assembly
		/// </summary>
		private MethodInfo mFormulaMethod;

		/// <summary>
		/// Create a QuestionPercent from and XmlNode
		/// </summary>
		/// <param name="parentSet">The Set containing this Question</param>
		/// <param name="questionNode">XMLNode containing this Question</param>
		/// <returns>A QuestionPercent instance</returns>
		public static QuestionPercent Create(Set parentSet, XmlNode questionNode)
		{
			return new QuestionPercent(parentSet, questionNode);
		}

		/// <summary>
		/// Constructor from and XmlNode
		/// </summary>
		/// <param name="parentSet">The Set containing this Question</param>
		/// <param name="questionNode">XMLNode containing this Question</param>
		private QuestionPercent(Set parentSet, XmlNode questionNode)
		{
			// Missing elements or attributes come back as null from MyXml rather than throwing, so
			// an incomplete node still builds an object.
			mParent = parentSet;
			mID = MyXml.GetAttributeText(questionNode, "id");
			mName = MyXml.GetNodeText(questionNode, "Name");
			mHelp = MyXml.GetNodeText(questionNode, "Help");
			mType = MyXml.GetAttributeText(questionNode, "type");
			// Assigned through the property so the setter compiles the formula text into
			// mFormulaMethod before Value or Calculate can be used.
			Formula = MyXml.GetNodeText(questionNode, "Formula");
		}

		/// <summary>
		/// Calculates a score using the compiled formula
		/// </summary>
		public override void Calculate()
		{
			// The compiled method is static, so the target is null, and this question is its only
			// argument; the result is cast to a nullable double.
			Score = (double?)mFormulaMethod.Invoke(null, new object[] { this });
		}

		public string Formula
		{
			get { return mFormula; }
			private set
			{
				// Each assignment replaces both the text and the compiled method, keeping the two
				// in step.
				mFormula = value;
				// Create the dynamic Formula Method
				mFormulaMethod = CodeProvider.CreateFormula("QuestionPercentFormula", "QuestionPercent", "question", mFormula);
			}
		}

		/// <summary>
		/// The holder for Value
		/// </summary>
		private double? mValue = null;
		/// <summary>
		/// A Percent value between 0 and 100. The response to this Question
		/// </summary>
		public override double? Value
		{
			get
			{
				return mValue;
			}
			set
			{
				// An answer outside 0 to 100 is stored as null: 150 or -5 become null, while 0 and
				// 100 are kept. A null input stays null, because comparisons with null are false.
				mValue = value;
				// Reject values below 0
				if (mValue < 0) mValue = null;
				// Reject values above 100
				if (mValue > 100) mValue = null;
				// Score is recalculated on every assignment, including when the answer has just
				// been cleared to null.
				Calculate();
			}
		}
	}
}
