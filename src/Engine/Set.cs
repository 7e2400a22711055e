using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Engine
{
    /// <summary>
    /// A group of questions shown on one form, scored by its own formula.
    /// </summary>
    public class Set : Scorable
    {
        private string mID;
        private string mName;
        private string mHelp;
        private string mFormula;
        private MethodInfo mFormulaMethod;

        /// <summary>
        /// Set by the set's formula when its answers cannot stand together, and emptied by it
        /// otherwise. The set form does not move on while it holds a text.
        /// </summary>
        public string Error = "";

        public static Set Create(Problem parentProblem, XmlNode setNode)
        {
            return new Set(parentProblem, setNode);
        }

        public Dictionary<string, Question> Questions = new Dictionary<string, Question>();

        private Set(Problem parentProblem, XmlNode setNode)
        {
            mParent = parentProblem;
            mID = MyXml.GetAttributeText(setNode, "id");
            mName = MyXml.GetNodeText(setNode, "Name");
            mHelp = MyXml.GetNodeText(setNode, "Help");
            this.Formula = MyXml.GetNodeText(setNode, "Formula");
            foreach (XmlNode node in MyXml.GetNodes(setNode, "Question"))
            {
                Question question = Question.Create(this, node);

                if (question != null)
                    this.Questions.Add(question.ID, question);
            }
        }

        public override void Calculate()
        {
            this.Score = (double?)mFormulaMethod.Invoke(null, new object[] { this });
        }

        public void Reset()
        {
            foreach (Question question in Questions.Values)
            {
                question.Value = null;
            }
        }

        public string ID
        {
            get { return mID; }
        }

        public string Name
        {
            get { return mName; }
        }

        public string Help
        {
            get { return mHelp; }
        }

        public string Formula
        {
            get { return mFormula; }
            private set
            {
                mFormula = value;
                mFormulaMethod = CodeProvider.CreateFormula("SetFormula", "Set", "set", mFormula);
            }
        }
    }
}
