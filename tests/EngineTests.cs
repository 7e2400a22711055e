/*
 * Tests the assessment engine directly, without forms, on the assessment file shipped next to the
 * tests. It covers how unanswered and out-of-range answers score, saving and loading, building
 * questions from XML, reading numbers under another culture, compiling formulas and splitting
 * command lines. Each test gets a freshly loaded and reset assessment.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using NUnit.Framework;
using Sollevo.ProcessAssessmentTool.Engine;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Tests
{
    /// <summary>
    /// The rules the jobs rest on, on the shipped assessment.
    /// </summary>
    public class EngineTests
    {
        Assessment mAssessment;

        [SetUp]
        public void LoadTheShippedAssessment()
        {
            // The assessment is loaded anew and reset before every test, so no answer carries over
            // from another test.
            mAssessment = Assessment.CreateFromFile(null, AppDomain.CurrentDomain.BaseDirectory + "ProcessAssessment.xml");
            mAssessment.Reset();
        }

        Question Question(string problem, string set, string question)
        {
            return mAssessment.Problems[problem].Sets[set].Questions[question];
        }

        [Test]
        public void UnansweredQuestionsLeaveTheirScoresOut()
        {
            Assert.That(mAssessment.Score, Is.Null);
            Assert.That(mAssessment.Problems["P1"].Sets["S1"].Score, Is.Null);

            Question("P1", "S1", "Q1").Value = 40;

            // Q2 of the same set is still unanswered, yet the set scores 6, the score of Q1 alone,
            // because unanswered scores are left out rather than counted as zero.
            Assert.That(mAssessment.Problems["P1"].Sets["S1"].Score, Is.EqualTo(6));
            Assert.That(mAssessment.Problems["P1"].Score, Is.EqualTo(6));
            // P2 has no answers, so its score stays null and the assessment's 6 comes from P1
            // alone.
            Assert.That(mAssessment.Problems["P2"].Score, Is.Null);
            Assert.That(mAssessment.Score, Is.EqualTo(6));
        }

        [Test]
        public void AnswersOutsideTheQuestionAreUnanswered()
        {
            Question percent = Question("P1", "S1", "Q1");
            QuestionChoice choice = (QuestionChoice)Question("P1", "S1", "Q2");

            // 101 lies above the percent range and 7 is no choice's ID, so each answer drops to
            // null instead of being clamped.
            percent.Value = 101;
            choice.Value = 7;

            Assert.That(percent.Value, Is.Null);
            Assert.That(percent.Score, Is.Null);
            Assert.That(choice.Value, Is.Null);
            Assert.That(choice.SelectedChoice, Is.Null);
            Assert.That(choice.Score, Is.Null);
        }

        [Test]
        public void SaveAndLoadKeepEveryAnswerAndEveryEmptyOne()
        {
            string path = Path.GetTempFileName();
            Question("P1", "S1", "Q1").Value = 40;
            Question("P2", "S3", "Q6").Value = 2;
            mAssessment.Save(path);
            // These are changed after saving, so the load must bring Q1 back to 40 and clear Q2,
            // which was empty when saved.
            Question("P1", "S1", "Q1").Value = 10;
            Question("P1", "S1", "Q2").Value = 1;

            // Load is expected to report false for this file.
            Assert.That(mAssessment.Load(path), Is.False);

            Assert.That(Question("P1", "S1", "Q1").Value, Is.EqualTo(40));
            Assert.That(Question("P1", "S1", "Q2").Value, Is.Null);
            // The stored value 2 selects the choice named Tied again.
            Assert.That(((QuestionChoice)Question("P2", "S3", "Q6")).SelectedChoice.Name, Is.EqualTo("Tied"));
        }

        [Test]
        public void UnknownQuestionTypeIsRefused()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Question id='Q9' type='text'><Name>Notes</Name><Help>Any notes.</Help></Question>");

            Assert.That(() => Engine.Question.Create(mAssessment.Problems["P1"].Sets["S1"], doc.DocumentElement),
                Throws.InvalidOperationException.With.Message.EqualTo("Unknown question type"));
        }

        [Test]
        public void ChoiceScoreWithADotDecimalReadsTheSameUnderACommaDecimalCulture()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Question id='Q9' type='choice'><Name>Bagging</Name><Help>Is it bagged?</Help><Choice id='1' value='2.5'>Partly</Choice></Question>");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // This culture's decimal separator is a comma, yet the value '2.5' must still read as
            // two and a half. The culture is restored in finally so later tests run under the
            // usual one.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Question question = Engine.Question.Create(null, doc.DocumentElement);
                question.Value = 1;
                Assert.That(question.Score, Is.EqualTo(2.5));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Test]
        public void FormulaWithAWarningCompilesAndAFailingOneNamesItsError()
        {
            // An unused local gives only a warning, so the formula compiles, and invoked with a
            // null question it returns 1.
            MethodInfo formula = CodeProvider.CreateFormula("WarnedFormula", "Question", "question", "int unused; return 1;");
            Assert.That(formula.Invoke(null, new object[] { null }), Is.EqualTo(1));

            // 'missing' is an undeclared name, so compiling fails and the thrown message carries
            // that error's code.
            Assert.That(() => CodeProvider.CreateFormula("FailingFormula", "Question", "question", "if (question == null); return missing;"),
                Throws.Exception.With.Message.Contains("CS0103"));
        }

        [Test]
        public void SplitWithQuotesKeepsQuotedTermsTogether()
        {
            // A run of spaces yields no empty term, a quote splits a term even inside a word, an
            // unclosed quote runs to the end, and an empty string gives null.
            Assert.That(Context.SplitWithQuotes("viewer  \"/a b/c.pdf\" -x"), Is.EqualTo(new[] { "viewer", "/a b/c.pdf", "-x" }));
            Assert.That(Context.SplitWithQuotes("a\"b c\"d"), Is.EqualTo(new[] { "a", "b c", "d" }));
            Assert.That(Context.SplitWithQuotes("x \"open end"), Is.EqualTo(new[] { "x", "open end" }));
            Assert.That(Context.SplitWithQuotes(""), Is.Null);
        }
    }
}
