using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using NUnit.Framework;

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
                PrintDocument document = (PrintDocument)Driver.Field(context.scoreForm, "PrintDocument");

                // Mono's PrintDocument.Print refuses to start without an installed printer, so the
                // document's events are raised as Print raises them, on a short page of 850 x 400
                // with margins of 100.
                BindingFlags protectedMember = BindingFlags.Instance | BindingFlags.NonPublic;
                typeof(PrintDocument).GetMethod("OnBeginPrint", protectedMember).Invoke(document, new object[] { new PrintEventArgs() });
                List<string> later = null;
                int pages = 0;
                using (Bitmap paper = new Bitmap(850, 400))
                using (Graphics graphics = Graphics.FromImage(paper))
                {
                    PrintPageEventArgs pageEvent;
                    do
                    {
                        pageEvent = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 200), new Rectangle(0, 0, 850, 400), null);
                        typeof(PrintDocument).GetMethod("OnPrintPage", protectedMember).Invoke(document, new object[] { pageEvent });
                        pages++;
                        // After the first page the layout holds every page but the one printed.
                        if (later == null)
                            later = ((IDictionary)Driver.Field(context.scoreForm, "PrintItems")).Values.Cast<IList>()
                                .SelectMany(page => page.Cast<object>()).Select(item => (string)item.GetType().GetField("Text").GetValue(item)).ToList();
                    } while (pageEvent.HasMorePages);
                }

                Assert.That(pages, Is.GreaterThan(1));
                Assert.That(((IDictionary)Driver.Field(context.scoreForm, "PrintItems")).Count, Is.EqualTo(0));
                Assert.That(later, Does.Contain("Tied and bagged"));
                Assert.That(later, Is.SupersetOf(new[] { "Evisceration", "Sealing of the anus", "10.00", "Evisceration Score: ",
                    "Contamination from the gut Score: ", "Final Score: ", context.CurrentAssessment.Score.Value.ToString("0.00") }));
                Assert.That(later.Last(), Does.StartWith("This tool has been developed"));
            });
        }
    }
}
