/*
 * Drives the started program through Driver as a user would: picking welcome options, typing
 * answers into the set forms, clicking Next, Previous, Save and Exit, and following progress
 * links. Each test checks what the forms show and what reaches the engine. That covers answers and
 * scores, the error that keeps a set open, the final score list, the saved file, and the messages
 * shown when a file is loaded.
 */
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using Sollevo.ProcessAssessmentTool.Controls;
using Sollevo.ProcessAssessmentTool.Engine;

namespace Sollevo.ProcessAssessmentTool.Tests
{
    /// <summary>
    /// The assessment jobs, each as a user does it from the welcome form of the started program.
    /// </summary>
    public class JobTests
    {
        [Test]
        public void StartShowsTheWelcomeOptions()
        {
            Driver.Run(context =>
            {
                Assert.That(context.welcomeForm.Visible, Is.True);
                Assert.That(Driver.Find<Label>(context.welcomeForm, "InfoLabel").Text, Does.Contain("press Next"));
                // All yields controls parent first, in each Controls collection's order, so the
                // option texts are compared in that order.
                Assert.That(Driver.All(context.welcomeForm).OfType<RadioButton>().Select(r => r.Text), Is.EqualTo(new[] {
                    "Read the scientific underpinning of the calculation",
                    "Create a new assessment", "Load a previous assessment", "Read the user manual" }));
                Assert.That(Driver.All(context.welcomeForm).OfType<Label>().Select(l => l.Text), Does.Contain("Carcase Hygiene Assessment"));
            });
        }

        [Test]
        public void CreateClearsTheAnswersAndOpensTheFirstSet()
        {
            Driver.Run(context =>
            {
                Assessment assessment = context.Assessments["PAT-2"];
                // These answers are given before Create to show that choosing it clears the
                // assessment it starts.
                assessment.Problems["P1"].Sets["S1"].Questions["Q2"].Value = 3;
                assessment.Problems["P2"].Sets["S3"].Questions["Q5"].Value = 30;

                Driver.Choose(context, "Create a new assessment");

                Assert.That(assessment.Problems["P1"].Sets["S1"].Questions["Q2"].Value, Is.Null);
                Assert.That(assessment.Problems["P2"].Sets["S3"].Questions["Q5"].Value, Is.Null);
                SetForm form = context.setForms[0];
                // The first set form is shown and the welcome form hidden; this set holds one
                // percent question and one choice question.
                Assert.That(form.Visible && !context.welcomeForm.Visible, Is.True);
                Assert.That(form.Set.Name, Is.EqualTo("Livestock presentation"));
                Assert.That(Driver.All(form).OfType<QuestionPercentControl>().Count(), Is.EqualTo(1));
                Assert.That(Driver.All(form).OfType<QuestionChoiceControl>().Count(), Is.EqualTo(1));
                Assert.That(Driver.All(form).OfType<ProgressControl>().Count(), Is.EqualTo(1));
                // The header label joins the set name and its score after " Score: ".
                Assert.That(Driver.Find<Label>(form, "SetName").Text, Does.StartWith("Livestock presentation Score: "));
            });
        }

        [Test]
        public void PercentAnswerIsScoredAndFollowedUpToTheFinalScore()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                SetForm form = context.setForms[0];
                QuestionPercentControl row = Driver.All(form).OfType<QuestionPercentControl>().Single();

                // Setting the box's value raises ValueChanged just as typing does, and the row
                // passes 40 on to Q1.
                Driver.Find<NumericUpDown>(row, "QuestionValue").Value = 40;

                Question question = form.Set.Questions["Q1"];
                Assert.That(question.Value, Is.EqualTo(40));
                Assert.That(question.Score, Is.EqualTo(6));
                Assert.That(Driver.Find<Label>(row, "QuestionScore").Text, Is.EqualTo("6.00"));
                // With only Q1 answered, 6 is the score of the set, of its problem and of the
                // whole assessment alike.
                Assert.That(Driver.Find<Label>(form, "SetName").Text, Is.EqualTo("Livestock presentation Score: 6.00"));
                Assert.That(form.Set.Parent.Score, Is.EqualTo(6));
                Assert.That(context.CurrentAssessment.Score, Is.EqualTo(6));
            });
        }

        [Test]
        public void ChoiceAnswerScoresTheChoiceValue()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                SetForm form = context.setForms[0];
                QuestionChoiceControl row = Driver.All(form).OfType<QuestionChoiceControl>().Single();
                ComboBox list = Driver.Find<ComboBox>(row, "QuestionValue");
                // Q1 is answered 40 first, scoring 6, so the set score covers two answers.
                Driver.All(form).OfType<NumericUpDown>().Single().Value = 40;

                // Picking Washing sets Q2's value to 2, that choice's ID, and its score to 5.
                list.SelectedItem = list.Items.Cast<Choice>().Single(c => c.Name == "Washing");

                Question question = form.Set.Questions["Q2"];
                Assert.That(question.Value, Is.EqualTo(2));
                Assert.That(question.Score, Is.EqualTo(5));
                Assert.That(Driver.Find<Label>(row, "QuestionScore").Text, Is.EqualTo("5.00"));
                // 5.50 is the mean of the two question scores, (6 + 5) / 2.
                Assert.That(Driver.Find<Label>(form, "SetName").Text, Is.EqualTo("Livestock presentation Score: 5.50"));
            });
        }

        [Test]
        public void SetWithAnErrorStaysUntilTheAnswersAreFixed()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                // The second set form's first two percent boxes are checked together against 100%.
                Driver.Click(context.setForms[0], "Next");
                SetForm form = context.setForms[1];
                NumericUpDown[] boxes = Driver.All(form).OfType<NumericUpDown>().ToArray();
                Label error = Driver.Find<Label>(form, "Error");

                boxes[0].Value = 80;
                // 80 + 70 = 150 exceeds 100, so the error shows at once, in red.
                boxes[1].Value = 70;
                Assert.That(error.Text, Is.EqualTo("The hides removed by machine and by hand add up to more than 100%."));
                Assert.That(error.ForeColor, Is.EqualTo(System.Drawing.Color.Red));
                Driver.Click(form, "Next");
                // Next repeats the error in a message box, which Driver closes, and the same set
                // stays shown.
                Assert.That(Driver.Dialogs, Is.EqualTo(new[] { error.Text }));
                Assert.That(context.setCurrent == 1 && form.Visible, Is.True);

                // 80 + 20 makes exactly 100, which is allowed, so the error clears and Next moves
                // on to the third set.
                boxes[1].Value = 20;
                Assert.That(error.Text, Is.Empty);
                Driver.Click(form, "Next");
                Assert.That(context.setCurrent == 2 && context.setForms[2].Visible && !form.Visible, Is.True);
            });
        }

        [Test]
        public void NextPreviousAndProgressLinksMoveBetweenTheForms()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                Driver.Click(context.setForms[0], "Next");
                Driver.Click(context.setForms[1], "Next");
                Driver.Click(context.setForms[2], "Next");
                // Next on the last set form leads to the score form.
                Assert.That(context.scoreForm.Visible && !context.setForms[2].Visible, Is.True);
                Driver.Click(context.scoreForm, "Previous");
                Assert.That(context.setCurrent == 2 && context.setForms[2].Visible, Is.True);
                Driver.Click(context.setForms[2], "Previous");
                Driver.Click(context.setForms[1], "Previous");
                Assert.That(context.setCurrent == 0 && context.setForms[0].Visible, Is.True);
                // Previous on the first set form returns to the welcome form.
                Driver.Click(context.setForms[0], "Previous");
                Assert.That(context.welcomeForm.Visible && !context.setForms[0].Visible, Is.True);

                // Progress links jump straight to any set or to the final score, here from the
                // first set to the third.
                Driver.FollowLink(context.setForms[0], "Evisceration");
                Assert.That(context.setCurrent == 2 && context.setForms[2].Visible, Is.True);
                Driver.FollowLink(context.setForms[2], "Final Score");
                Assert.That(context.scoreForm.Visible && !context.setForms[2].Visible, Is.True);
            });
        }

        [Test]
        public void FinalScoreListsEveryProblemAndSetScore()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                Assessment assessment = context.CurrentAssessment;
                Driver.All(context.setForms[0]).OfType<NumericUpDown>().Single().Value = 40;
                // Q1 is set through its box, while Q2 and Q3 are set straight on the engine; the
                // score form shows them all the same.
                assessment.Problems["P1"].Sets["S1"].Questions["Q2"].Value = 3;
                assessment.Problems["P1"].Sets["S2"].Questions["Q3"].Value = 60;

                Driver.FollowLink(context.setForms[0], "Final Score");

                ScoreForm form = context.scoreForm;
                // The content panel lists each problem's name and score, each followed by its sets
                // with their scores. P1's sets score 8.00 and 6.00, and P1 scores 7.00, their
                // mean; P2 has no answers, so it and its set show N/A.
                Assert.That(Driver.Find<Panel>(form, "pnlContent").Controls.Cast<Control>().Select(c => c.Text), Is.EqualTo(new[] {
                    "Contamination from the hide", "7.00", "Livestock presentation", "8.00", "Hide removal", "6.00",
                    "Contamination from the gut", "N/A", "Evisceration", "N/A" }));
                // The unanswered P2 is left out, so the final score equals P1's 7.00.
                Assert.That(Driver.Find<Label>(form, "SetName").Text, Is.EqualTo("Final Score: 7.00"));
            });
        }

        [Test]
        public void SaveAsksForAFileOfTheAssessmentsExtension()
        {
            string path = System.IO.Path.GetTempFileName();
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                Driver.All(context.setForms[0]).OfType<NumericUpDown>().Single().Value = 40;
                Driver.FollowLink(context.setForms[0], "Final Score");

                // Driver closes the modal save dialog without a file, so the one entry in Dialogs
                // only shows it opened. The file is then written directly through Save.
                Driver.Click(context.scoreForm, "Save");
                SaveFileDialog dialog = (SaveFileDialog)Driver.Field(context.scoreForm, "SaveDialog");
                Assert.That(Driver.Dialogs.Count, Is.EqualTo(1));
                Assert.That(dialog.Filter, Is.EqualTo("Process Assessment Tool|*.pat"));
                Assert.That(dialog.DefaultExt, Is.EqualTo("pat"));

                context.scoreForm.Assessment.Save(path);
            });
            System.Xml.XmlDocument saved = new System.Xml.XmlDocument();
            saved.Load(path);
            // The saved file names the assessment it belongs to.
            Assert.That(saved.DocumentElement.GetAttribute("assessmentId"), Is.EqualTo("PAT-2"));
            Assert.That(saved.SelectSingleNode("//Value[@questionId='Q1']").InnerText, Is.EqualTo("40"));
            // There are six Value elements though only Q1 was answered after Create, so unanswered
            // questions are written too.
            Assert.That(saved.SelectNodes("//Value").Count, Is.EqualTo(6));
        }

        [Test]
        public void LoadBringsTheAnswersBackAndOpensTheFirstSet()
        {
            string path = System.IO.Path.GetTempFileName();
            Driver.Run(context =>
            {
                Assessment assessment = context.Assessments["PAT-2"];
                assessment.Problems["P1"].Sets["S1"].Questions["Q1"].Value = 40;
                assessment.Problems["P2"].Sets["S3"].Questions["Q6"].Value = 2;
                // The assessment is saved and then reset by hand, so only the load can bring the
                // answers back.
                assessment.Save(path);
                assessment.Reset();

                context.LoadAssessment(assessment, path);

                Assert.That(Driver.Dialogs, Is.Empty);
                Assert.That(assessment.Problems["P2"].Sets["S3"].Questions["Q6"].Value, Is.EqualTo(2));
                Assert.That(context.setForms[0].Visible && !context.welcomeForm.Visible, Is.True);
                // The first set form shows the loaded answer in its percent box.
                Assert.That(Driver.All(context.setForms[0]).OfType<NumericUpDown>().Single().Value, Is.EqualTo(40));
            });
        }

        [Test]
        public void LoadTellsOfAnEarlierVersionAndRefusesAnotherAssessment()
        {
            string earlier = System.IO.Path.GetTempFileName();
            string other = System.IO.Path.GetTempFileName();
            // One file is marked with the earlier assessment ID PAT-1, and one with an ID the
            // program refuses.
            System.IO.File.WriteAllText(earlier, "<PATAsssessment assessmentId='PAT-1'><Value problemId='P1' setId='S1' questionId='Q2'>3</Value></PATAsssessment>");
            System.IO.File.WriteAllText(other, "<PATAsssessment assessmentId='OTHER'><Value problemId='P1' setId='S1' questionId='Q2'>1</Value></PATAsssessment>");
            Driver.Run(context =>
            {
                Assessment assessment = context.Assessments["PAT-2"];
                Question question = assessment.Problems["P1"].Sets["S1"].Questions["Q2"];

                context.LoadAssessment(assessment, earlier);
                // The earlier file loads with a notice: its answer 3 arrives and the first set
                // form opens.
                Assert.That(Driver.Dialogs.Single(), Does.Contain("previous version of the Process Assessment Tool"));
                Assert.That(question.Value, Is.EqualTo(3));
                Assert.That(context.setForms[0].Visible, Is.True);

                // This goes back to the welcome form and clears the first notice, so the next one
                // can be checked alone.
                Driver.Click(context.setForms[0], "Previous");
                Driver.Dialogs.Clear();
                context.LoadAssessment(assessment, other);
                Assert.That(Driver.Dialogs.Single(), Does.Contain("does not contain valid data for an Carcase Hygiene Assessment"));
                // The other file is refused: the answer loaded before stays and the welcome form
                // remains shown.
                Assert.That(question.Value, Is.EqualTo(3));
                Assert.That(context.welcomeForm.Visible, Is.True);
            });
        }

        [Test]
        public void FinishReturnsToTheWelcomeFormAndExitEndsTheProgram()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                Driver.FollowLink(context.setForms[0], "Final Score");
                ScoreForm scores = context.scoreForm;
                SetForm first = context.setForms[0];

                // Next on the score form finishes the assessment and returns to the welcome form.
                Driver.Click(scores, "Next");
                Assert.That(context.welcomeForm.Visible && !scores.Visible, Is.True);

                Driver.Choose(context, "Create a new assessment");
                // Starting again disposes the forms of the previous run and builds new ones.
                Assert.That(scores.IsDisposed && first.IsDisposed, Is.True);
                Assert.That(context.setForms[0].Visible, Is.True);

                Driver.Click(context.setForms[0], "Exit");
                // Exit closes the program down, disposing the welcome form too.
                Assert.That(context.welcomeForm.IsDisposed, Is.True);
            });
        }
    }
}
