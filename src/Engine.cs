/*
 * Loads each XML assessment definition in the application directory that parses, keys it by its
 * ID, and then runs the welcome form as the message loop, so the constructor returns only when
 * that form closes. Creating and loading an assessment both end in RunAssessment. It closes the
 * score and set forms of any earlier run, builds one SetForm per set across every problem, and
 * shows the first one in the welcome window's place. RunAssessment and Exit share the mExit flag:
 * it is true while old forms are closing, and Exit does nothing then. ShellOpen and the
 * SplitWithQuotes helpers open a file with the program registered for its extension.
 */
using System;
using System.Collections.Generic;
using Sollevo.ProcessAssessmentTool.Utilities;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace Sollevo.ProcessAssessmentTool
{
    /////////////////////////////////////////////////////////////
    //
    // NAMESPACE: Sollevo.ProcessAssessmentTool.Engine
    //
    /////////////////////////////////////////////////////////////

    namespace Engine
    {
        /// <summary>
        /// Event data that carries one Scorable, stored as given in the public field.
        /// </summary>
        public class ScorableEventArgs : EventArgs
        {
            public Scorable Scorable;
            public ScorableEventArgs(Scorable mScorable)
            {
                Scorable = mScorable;
            }
        }
    }

    //
    // END OF NAMESPACE: Sollevo.ProcessAssessmentTool.Engine
    //
    /////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////////////////
    //
    // NAMESPACE: Sollevo.ProcessAssessmentTool
    //
    /////////////////////////////////////////////////////////////

    public class Context
    {
        public const string Disclaimer = "This tool has been developed based " +
                                         "on analysis of a number of processing " +
                                         "establishments in Australia and making " +
                                         "inferences about the relationship between " +
                                         "observations of the process and the hygienic " +
                                         "quality of carcases. No guarantee is made that all factors " +
                                         "affecting hygiene have been observed " +
                                         "during the analysis and hence taken into account " +
                                         "as part of the tool. The Process Assessment Tool is " +
                                         "offered as one way that an establishment might " +
                                         "evaluate their process if an improvement in " +
                                         "microbiological quality of carcases is desired. " +
                                         "It is not a precise measurement device; the " +
                                         "scores obtained are not suitable for comparison " +
                                         "between establishments and changes in scores " +
                                         "will not always indicate the same sized change " +
                                         "in hygienic quality. The value of the tool lies " +
                                         "in leading processors through a structured process of thinking " +
                                         "about their " +
                                         "process and the implications of their process " +
                                         "for microbiological quality.";

        /// <summary>
        /// Keyed by each assessment's ID, so Dictionary.Add throws if two data files yield the same
        /// ID, and the constructor fails.
        /// </summary>
        public Dictionary<string, Engine.Assessment> Assessments = new Dictionary<string, Engine.Assessment>();
        /// <summary>
        /// Set by RunAssessment to the assessment whose set forms are showing.
        /// </summary>
        public Engine.Assessment CurrentAssessment = null;

        public ScoreForm scoreForm;
        public WelcomeForm welcomeForm;
        /// <summary>
        /// One form per set, in the order RunAssessment collects them; setCurrent indexes into this
        /// array and is reset to 0 on each run.
        /// </summary>
        public SetForm[] setForms;
        public int setCurrent;

        /// <summary>
        /// True while RunAssessment closes old forms or while Exit is closing the welcome form;
        /// Exit is ignored while it is set.
        /// </summary>
        private bool mExit = false;

        public Context()
        {
            string[] mDataFiles;
            Engine.Assessment mAssessment;

            mDataFiles = Directory.GetFiles(DataPath, "*.xml");
            for (int i = 0; i < mDataFiles.Length; i++)
            {
                // Files for which CreateFromFile returns null are skipped rather than stopping the
                // load.
                mAssessment = Engine.Assessment.CreateFromFile(this, mDataFiles[i]);
                if (mAssessment != null)
                    Assessments.Add(mAssessment.ID, mAssessment);
            }

            welcomeForm = new WelcomeForm(this);
            // Application.Run blocks until the welcome form closes, so every later action happens
            // from that form's message loop.
            Application.Run(welcomeForm);
        }

        public string DataPath
        {
            // ShellOpen appends a file name straight onto this value, so the name is taken as
            // relative to the application directory.
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public void CreateAssessment(Engine.Assessment assessment)
        {
            // Calls Reset first, then takes the same path as a loaded assessment.
            assessment.Reset();
            RunAssessment(assessment);
        }

        

        private void RunAssessment(Engine.Assessment assessment)
        {
            List<Engine.Set> mSets;

            CurrentAssessment = assessment;

            // Set before closing the old forms so that a call to Exit during their closing does
            // not close the welcome form and end the application.
            mExit = true;

            if (scoreForm != null)
                scoreForm.Close();

            if (setForms != null)
            {
                foreach (SetForm set in setForms)
                {
                    if (set != null)
                        set.Close();
                }
            }

            mExit = false;

            mSets = new List<Engine.Set>();

            // Flattens the sets of all problems into one sequence, following the enumeration order
            // of Problems and then of each problem's Sets.
            foreach (Engine.Problem mProblem in assessment.Problems.Values)
            {
                foreach (Engine.Set mSet in mProblem.Sets.Values)
                    mSets.Add(mSet);
            }

            setForms = new SetForm[mSets.Count];
            for (int i = 0; i < setForms.Length; i++)
                setForms[i] = new SetForm(this, mSets[i]);

            setCurrent = 0;
            // Needs at least one set: with none, the array is empty and indexing at 0 throws. The
            // first set form takes the welcome form's bounds and state, and the welcome form is
            // only hidden, so the message loop keeps running.
            ResizeWindow(welcomeForm, setForms[setCurrent]);
            setForms[setCurrent].Show();
            setForms[setCurrent].BringToFront();
            welcomeForm.Hide();
        }

        public static void ResizeWindow(Form sourceForm, Form targetForm)
        {
            // Manual start position makes the copied Top and Left take effect when the form is
            // shown, instead of Windows choosing a location.
            targetForm.StartPosition = FormStartPosition.Manual;
            targetForm.Top = sourceForm.Top;
            targetForm.Left = sourceForm.Left;
            targetForm.Width = sourceForm.Width;
            targetForm.Height = sourceForm.Height;
            targetForm.WindowState = sourceForm.WindowState;
        }

        public void LoadAssessment(Engine.Assessment assessment, string fileName)
        {
            try
            {
                // A true result from Load leads to the notice that the file came from an earlier
                // version. Loading then continues either way.
                if (assessment.Load(fileName))
                    MessageBox.Show("The assessment at \"" +
                                    fileName +
                                    "\" was created using a " + 
                                    "previous version of the Process Assessment Tool." +
                                    "\n\nThe previously saved assessment will be loaded, however updated formulas will be " +
                                    "applied for the calculation of the Process Assessment Score.",
                                    "Process Assessment Tool",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                RunAssessment(assessment);
            }
            catch (Exception mEx)
            {
                // Any exception from Load or RunAssessment ends up here. In that case the
                // assessment is not shown and the current forms stay as they were.
                MessageBox.Show("The following errror occured while trying to open the assessment at " + fileName + ": " + mEx.Message);
            }
        }

        public void ShellOpen(string fileName)
        {
            // Follows the registered file association: the extension key's default value names a
            // class key, and that key's shell\Open\command default value holds the command line. A
            // missing key or empty value at any step reports the problem and stops.
            RegistryKey mKey = Registry.ClassesRoot;
            RegistryKey mSubKey = mKey.OpenSubKey(Path.GetExtension(fileName));

            if (mSubKey == null) 
            {
                DoReadProblem();
                return;
            }

            object mValue = mSubKey.GetValue(""); 
            if (mValue == null || mValue.ToString() == "")
            {
                DoReadProblem();
                return;
            }

            mSubKey = mKey.OpenSubKey(mValue.ToString());
            if (mSubKey == null) 
            {
                DoReadProblem();
                return;
            }

            mSubKey = mSubKey.OpenSubKey("shell");
            if (mSubKey == null)
            {
                DoReadProblem();
                return;
            }

            mSubKey = mSubKey.OpenSubKey("Open");
            if (mSubKey == null)
            {
                DoReadProblem();
                return;
            }

            mSubKey = mSubKey.OpenSubKey("command");
            if (mSubKey == null)
            {
                DoReadProblem();
                return;
            }

            mValue = mSubKey.GetValue("");
            if (mValue == null || mValue.ToString() == "")
            {
                DoReadProblem();
                return;
            } 
            
            string mCommand = mValue.ToString();
            // A command without a %1 placeholder gets a quoted one appended, so the file is passed
            // as the last argument.
            if (mCommand.IndexOf("%1") < 0)
                mCommand += " \"%1\"";
                
            // The quoted form is replaced first so it is not quoted twice. For example, with the
            // command prog.exe "%1" and the file name a.pdf, the result is prog.exe
            // "<DataPath>a.pdf".
            mCommand = mCommand.Replace("\"%1\"", "\"" + DataPath + fileName + "\"");
            mCommand = mCommand.Replace("%1", "\"" + DataPath + fileName + "\"");                

            string[] mParameters = SplitWithQuotes(mCommand);
            if (mParameters == null || mParameters.Length < 1)
            {
                DoReadProblem();
                return;
            }

            string mArgs = "";
            // Starts at 1 because element 0 is the program to run. SplitWithQuotes strips the
            // quotes, so arguments that contain spaces are quoted again. The string keeps a
            // trailing space.
            for (int x = 1; x < mParameters.Length; x++)
            {
                if (mParameters[x].IndexOf(' ') >= 0)
                    mArgs = mArgs + "\"" + mParameters[x] + "\" ";
                else
                    mArgs = mArgs + mParameters[x] + " ";
            }

            Process.Start(mParameters[0], mArgs);
        }

        private void DoReadProblem()
        {
            MessageBox.Show("The file could not be opened.");
        }

        /// <summary>
        /// The welcome form is the one passed to Application.Run, so closing it ends the message
        /// loop. The flag keeps the call from acting twice while that close is in progress.
        /// </summary>
        public void Exit()
        {
            if (!mExit)
            {
                mExit = true;
                welcomeForm.Close();
                mExit = false;
            }
        }

        // <summary>
        // returns array of terms in input separated by spaces, preserves
        // terms in quotes as one term
        // </summary>
        public static string[] SplitWithQuotes(string text)
        {
            // Uses a space as the separator and a double quote as the quote character.
            return SplitWithQuotes(text, ' ', '"');
        }

        // <summary>
        // returns array of terms in input spereated by the split char,
        // preserves terms in quote chars as one term
        public static string[] SplitWithQuotes(string text, char split, char quote)
        {
            // Null or empty input returns null rather than an empty array, which is why ShellOpen
            // checks for null.
            if ((text == null) || (text == ""))
                return null;

            List<string> mWords;
            string mWord;
            bool mQuoted;

            mWords = new List<string>();
            mWord = "";
            mQuoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                // A separator inside quotes is kept as part of the word. Outside quotes it ends
                // the word, and runs of separators add no empty terms.
                if (text[i] == split)
                {
                    if (mQuoted)
                    {
                        mWord = mWord + text[i];
                    }
                    else
                    {
                        if (mWord != "")
                        mWords.Add(mWord);
                        mWord = "";
                    }
                }
                else if (text[i] == quote)
                {
                    // Each quote flips the quoted state and also ends the current word. So a "b c"
                    // d gives a, b c, d, and ab"cd" gives ab, cd. An unmatched quote keeps the
                    // rest of the text, spaces included, as one term.
                    mQuoted = !mQuoted;
                    if (mWord != "")
                    mWords.Add(mWord);
                    mWord = "";
                }
                else
                {
                    mWord = mWord + text[i];
                }
            }

            if (mWord != "")
                mWords.Add(mWord);

            return mWords.ToArray();
        }
    }

    //
    // END OF NAMESPACE: Sollevo.ProcessAssessmentTool
    //
    /////////////////////////////////////////////////////////////
}
