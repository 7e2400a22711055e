using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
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
                PreviewPrintController preview = new PreviewPrintController();
                document.PrintController = preview;
                document.DefaultPageSettings.PaperSize = new PaperSize("Short", 850, 400);

                // Runs after the form's own handler: at the first page the layout holds every
                // page but the one just printed.
                List<string> later = null;
                int pages = 0;
                document.PrintPage += (sender, e) =>
                {
                    if (later == null)
                        later = ((IDictionary)Driver.Field(context.scoreForm, "PrintItems")).Values.Cast<IList>()
                            .SelectMany(page => page.Cast<object>()).Select(item => (string)item.GetType().GetField("Text").GetValue(item)).ToList();
                    pages++;
                };
                document.Print();

                Assert.That(pages, Is.GreaterThan(1));
                Assert.That(preview.GetPreviewPageInfo().Length, Is.EqualTo(pages));
                Assert.That(later, Does.Contain("Tied and bagged"));
                Assert.That(later, Is.SupersetOf(new[] { "Evisceration", "Sealing of the anus", "10.00", "Evisceration Score: ",
                    "Contamination from the gut Score: ", "Final Score: ", context.CurrentAssessment.Score.Value.ToString("0.00") }));
                Assert.That(later.Last(), Does.StartWith("This tool has been developed"));
            });
        }
    }
}
