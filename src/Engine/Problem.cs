/*
 * Builds one problem of an assessment from its XML node. It reads the id, Name and Formula,
 * compiles the formula into a method, and creates a Set for each Set child, keyed by the set's ID.
 * Calculate runs that compiled method with the problem as its only argument and stores the result
 * as the score.
 */
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Engine
{
    public class Problem : Scorable
    {
        private string mID;
        private string mName;
        private string mFormula;
        private MethodInfo mFormulaMethod;

        public static Problem Create(Assessment parentAssessment, XmlNode problemNode)
        {
            return new Problem(parentAssessment, problemNode);
        }

        public Dictionary<string, Set> Sets = new Dictionary<string, Set>();

        private Problem(Assessment parentAssessment, XmlNode problemNode)
        {
            mParent = parentAssessment;
            mID = MyXml.GetAttributeText(problemNode, "id");
            mName = MyXml.GetNodeText(problemNode, "Name");
            this.Formula = MyXml.GetNodeText(problemNode, "Formula");
            foreach (XmlNode node in MyXml.GetNodes(problemNode, "Set"))
            {
                Set set = Set.Create(this, node);

                // Set.Create can return null, and such nodes are skipped; a repeated set ID throws
                // from Dictionary.Add.
                if (set != null)
                    this.Sets.Add(set.ID, set);
            }
        }

        public override void Calculate()
        {
            // The method is invoked with a null target, so it must be static, and its result is
            // cast to double?, where null means no score.
            this.Score = (double?)mFormulaMethod.Invoke(null, new object[] { this });
        }

        public void Reset()
        {
            foreach (Set set in Sets.Values)
            {
                set.Reset();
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
        public string Formula
        {
            get { return mFormula; }
            // Assigning Formula also recompiles mFormulaMethod, so the stored text and the method
            // always match.
            private set
            {
                mFormula = value;
                mFormulaMethod = CodeProvider.CreateFormula("ProblemFormula", "Problem", "problem", mFormula);
            }
        }
    }
}
