/*
 * Tests the score form's printed report by raising its print document's events onto an in-memory
 * bitmap instead of sending them to a printer. The Print helper counts the pages and, after the
 * first one prints, copies every page still held in the form's layout. Member reads each item's
 * fields by name. One test checks that the report runs over several pages, empties its layout and
 * carries the expected answers, scores and closing text. The other sweeps page heights to check
 * that a question row is never split across pages or set at different heights.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using NUnit.Framework;
using Sollevo.ProcessAssessmentTool.Engine;

namespace Sollevo.ProcessAssessmentTool.Tests
{
    public class PrintTests
    {
        [Test]
        public void ReportIsLaidOutOverPagesWithEachAnswerAndScore()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                context.CurrentAssessment.Problems["P2"].Sets["S3"].Questions["Q6"].Value = 3;
                Driver.FollowLink(context.setForms[0], "Final Score");

                int pages;
                // Flattens the copied pages, in page order, into a single list of item texts.
                // Items on the first page are not included.
                List<string> later = Print(context.scoreForm, 650, 200, out pages).SelectMany(page => page.Cast<object>())
                    .Select(item => (string)Member(item, "Text")).ToList();

                Assert.That(pages, Is.GreaterThan(1));
                // Once the last page has printed, the form's PrintItems dictionary is empty.
                Assert.That(((IDictionary)Driver.Field(context.scoreForm, "PrintItems")).Count, Is.EqualTo(0));
                Assert.That(later, Does.Contain("Tied and bagged"));
                Assert.That(later, Is.SupersetOf(new[] { "Evisceration", "Sealing of the anus", "10.00", "Evisceration Score: ",
                    "Contamination from the gut Score: ", "Final Score: ", context.CurrentAssessment.Score.Value.ToString("0.00") }));
                // The closing text must be the last item of the last page.
                Assert.That(later.Last(), Does.StartWith("This tool has been developed"));
            });
        }

        [Test]
        public void QuestionRowStaysWholeWhereItsTextDoesNotFitAtThePageBottom()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Create a new assessment");
                Driver.FollowLink(context.setForms[0], "Final Score");

                // On narrow pages the question texts wrap to more lines than their responses. Over
                // a range of page heights some comes to a page's bottom; its response and score
                // must stand on the same page at the same top.
                List<string> questions = context.CurrentAssessment.Problems.Values.SelectMany(p => p.Sets.Values)
                    .SelectMany(s => s.Questions.Values).Select(q => q.Name).ToList();
                // Steps of 2 from 150 to 300 give 76 page heights, and each one is laid out from
                // the start.
                for (int height = 150; height <= 300; height += 2)
                {
                    int pages;
                    // A question text must follow its two row companions in the page list, and all
                    // three must share one Top. A question text that is the first or second item
                    // on a page fails the check.
                    foreach (IList page in Print(context.scoreForm, 400, height, out pages))
                        for (int i = 0; i < page.Count; i++)
                            if (questions.Contains((string)Member(page[i], "Text")))
                                Assert.That(i >= 2 && Member(page[i - 1], "Top").Equals(Member(page[i], "Top"))
                                    && Member(page[i - 2], "Top").Equals(Member(page[i], "Top")), Is.True, "page height " + height);
                }
            });
        }

        /// <summary>
        /// Mono's PrintDocument.Print refuses to start without an installed printer, so the
        /// document's events are raised as Print raises them, on pages with margins of 100. After the first page the layout holds every page but the one printed: it is
        /// returned page by page.
        /// </summary>
        static List<IList> Print(ScoreForm form, int width, int height, out int pages)
        {
            PrintDocument document = (PrintDocument)Driver.Field(form, "PrintDocument");
            BindingFlags protectedMember = BindingFlags.Instance | BindingFlags.NonPublic;
            // OnBeginPrint is raised once before any page, as PrintDocument.Print does.
            typeof(PrintDocument).GetMethod("OnBeginPrint", protectedMember).Invoke(document, new object[] { new PrintEventArgs() });
            List<IList> later = null;
            pages = 0;
            using (Bitmap paper = new Bitmap(width + 200, height + 200))
            using (Graphics graphics = Graphics.FromImage(paper))
            {
                PrintPageEventArgs pageEvent;
                do
                {
                    // The margin bounds start at 100,100 with the requested size, and the paper
                    // adds 100 on every side. For example, a 650 by 200 request gives an 850 by
                    // 400 page.
                    pageEvent = new PrintPageEventArgs(graphics, new Rectangle(100, 100, width, height), new Rectangle(0, 0, width + 200, height + 200), null);
                    typeof(PrintDocument).GetMethod("OnPrintPage", protectedMember).Invoke(document, new object[] { pageEvent });
                    pages++;
                    // The copy is taken only once, right after the first page. It holds new lists,
                    // so later printing does not change the pages it keeps.
                    if (later == null)
                        later = ((IDictionary)Driver.Field(form, "PrintItems")).Values.Cast<IList>().Select(page => (IList)new ArrayList(page)).ToList();
                } while (pageEvent.HasMorePages);
            }
            return later;
        }

        /// <summary>
        /// Reads a public instance field by name, which is how the tests reach each item's Text and
        /// Top.
        /// </summary>
        static object Member(object item, string name)
        {
            return item.GetType().GetField(name).GetValue(item);
        }
    }
}
