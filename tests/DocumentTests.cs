/*
 * Checks that documents open through the shell file association. The registry is pointed at a
 * temporary tree whose open commands copy the given file into a folder the test can inspect. The
 * associations are written once before all tests. Each test then runs the program through Driver
 * and looks at the copies and at the dialogs that were shown.
 */
using System;
using System.IO;
using System.Threading;
using NUnit.Framework;

namespace Sollevo.ProcessAssessmentTool.Tests
{
    /// <summary>
    /// Opening a document through the file association, in a registry tree of the test's own
    /// whose commands copy the file they are given, so that what was opened can be seen.
    /// </summary>
    public class DocumentTests
    {
        string mOpened;

        [OneTimeSetUp]
        public void MakeTheAssociations()
        {
            // Mono reads MONO_REGISTRY_PATH at the first registry access, which is ShellOpen's.
            string root = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid());
            // The unique root keeps separate runs from sharing or overwriting each other's keys
            // and copies.
            mOpened = Directory.CreateDirectory(Path.Combine(root, "opened")).FullName;
            Key(root, ".pdf", "PdfFile");
            // This command places the file through the %1 placeholder. The XML command below has
            // none, so the path must be added after it.
            Key(root, "pdffile/shell/open/command", "cp \"%1\" " + mOpened);
            Key(root, ".xml", "XmlFile");
            Key(root, "xmlfile/shell/open/command", "cp -t " + mOpened);
            // .txt names an empty class and .doc has no key at all, so both should end in the
            // error dialog.
            Key(root, ".txt", "");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", root);
        }

        static void Key(string root, string path, string value)
        {
            string folder = Directory.CreateDirectory(Path.Combine(root, "ClassesRoot", path)).FullName;
            // Writes the key's unnamed default value, escaped so that the quotes around %1 stay
            // valid inside the XML.
            File.WriteAllText(Path.Combine(folder, "values.xml"),
                "<values><value name=\"\" type=\"string\">" + System.Security.SecurityElement.Escape(value) + "</value></values>");
        }

        string Opened(string name)
        {
            string path = Path.Combine(mOpened, name);
            // The copy runs in another process, so this polls up to 100 times at 50 ms, five
            // seconds in all, until the file exists and is not empty. The path is returned either
            // way.
            for (int i = 0; i < 100 && (!File.Exists(path) || new FileInfo(path).Length == 0); i++)
                Thread.Sleep(50);
            return path;
        }

        [Test]
        public void WelcomeOptionsOpenTheDocumentsWithTheirFullPath()
        {
            Driver.Run(context =>
            {
                Driver.Choose(context, "Read the scientific underpinning of the calculation");
                Driver.Choose(context, "Read the user manual");
            });
            Assert.That(Driver.Dialogs, Is.Empty);
            Assert.That(File.ReadAllBytes(Opened("Tools underpin.pdf")),
                Is.EqualTo(File.ReadAllBytes(AppDomain.CurrentDomain.BaseDirectory + "Tools underpin.pdf")));
            Assert.That(File.Exists(Opened("Process Assessment Manual.pdf")), Is.True);
        }

        [Test]
        public void CommandWithoutPlaceholderGetsThePathAndAMissingAssociationIsReported()
        {
            Driver.Run(context =>
            {
                context.ShellOpen("ProcessAssessment.xml");
                context.ShellOpen("notes.txt");
                context.ShellOpen("notes.doc");
            });
            Assert.That(File.Exists(Opened("ProcessAssessment.xml")), Is.True);
            // There are two identical messages, one for notes.txt and one for notes.doc, while the
            // .xml file raised none.
            Assert.That(Driver.Dialogs, Is.EqualTo(new[] { "The file could not be opened.", "The file could not be opened." }));
        }
    }
}
