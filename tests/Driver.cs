/*
 * Runs the whole program inside a test and scripts it from its own message loop. Run puts the
 * script on the first idle moment, once the welcome form is up. It also keeps a dialog closer on
 * every idle moment, so modal boxes return at once and their texts pile up in Dialogs. The other
 * helpers walk the control tree to find controls and press them as a click would.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace Sollevo.ProcessAssessmentTool.Tests
{
    /// <summary>
    /// Starts the program as Program does and drives its forms from the message loop, the way a
    /// user would. Modal dialogs are closed as they open, and what they said is kept.
    /// </summary>
    static class Driver
    {
        /// <summary>
        /// Cleared at the start of every Run; it holds each closed dialog's text in the order the
        /// dialogs opened.
        /// </summary>
        public static List<string> Dialogs = new List<string>();

        public static void Run(Action<Context> script)
        {
            Exception failure = null;
            EventHandler start = null;
            start = delegate
            {
                // Idle is raised again and again, so the handler unhooks itself first and the
                // script runs only once.
                Application.Idle -= start;
                Context context = (Context)Field(Application.OpenForms.OfType<WelcomeForm>().Single(), "mContext");
                try { script(context); }
                catch (Exception ex) { failure = ex; }
                // Exit is called whether the script passed or threw. A failure is kept and
                // rethrown with its original stack trace once the loop has been left.
                context.Exit();
            };
            Dialogs.Clear();
            Application.Idle += start;
            Application.Idle += CloseDialog;
            try { new Context(); }
            finally { Application.Idle -= CloseDialog; }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        static void CloseDialog(object sender, EventArgs e)
        {
            // The forms are copied to a list first because closing one removes it from OpenForms
            // while it is being enumerated.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                // A message box keeps its text in that field; any other modal form is recorded by
                // its caption.
                Dialogs.Add(text != null ? (string)text.GetValue(dialog) : dialog.Text);
                dialog.Close();
            }
        }

        /// <summary>
        /// Checks the welcome form's option of that text and presses Next.
        /// </summary>
        public static void Choose(Context context, string option)
        {
            // Single throws unless exactly one radio button carries that text.
            All(context.welcomeForm).OfType<RadioButton>().Single(r => r.Text == option).Checked = true;
            Click(context.welcomeForm, "Next");
        }

        /// <summary>
        /// Clicks the progress bar's link of that name.
        /// </summary>
        public static void FollowLink(Form form, string name)
        {
            LinkLabel progress = All(All(form).OfType<Controls.ProgressControl>().Single()).OfType<LinkLabel>().Single();
            // The link is found by the part of the label's text it covers, from its Start over its
            // Length.
            LinkLabel.Link link = progress.Links.Cast<LinkLabel.Link>().Single(l => progress.Text.Substring(l.Start, l.Length) == name);
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(progress, new object[] { new LinkLabelLinkClickedEventArgs(link) });
        }

        public static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        public static object Field(object target, string name)
        {
            // Looks up a non-public instance field by name and returns its value.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                // Yields depth first, each control before its children, in the order of each
                // Controls collection.
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            // First throws when no control of that type and name exists.
            return All(root).OfType<T>().First(c => c.Name == name);
        }
    }
}
