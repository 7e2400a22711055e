/*
 * Shows the results of an assessment: when it loads it builds a scrollable list of problem and set
 * scores, and on request it prints a paged report of every problem, set and question. Printing
 * runs in two phases. BeginPrint clears PrintItems, and the first PrintPage call then lays out the
 * whole report as text items grouped by page number. After that, each PrintPage call draws and
 * removes the lowest-numbered page, and asks for another call while any pages remain. PrintText
 * measures and places each item, moving to a new page when it does not fit, and PrintNewPage
 * advances the running vertical position. The printed report reads mContext.CurrentAssessment,
 * while the on-screen list, score bar and Save use the Assessment passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Sollevo.ProcessAssessmentTool.Engine;
using Sollevo.ProcessAssessmentTool.Controls;

namespace Sollevo.ProcessAssessmentTool 
{
    public class ScoreForm : Form 
    {
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button Next;
        private System.Windows.Forms.Button Exit;
        private System.Windows.Forms.Panel pnlProgress;
        private System.Windows.Forms.Panel pnlScore;
        private System.Windows.Forms.Panel pnlContent;
        private HeaderControl headerControl1;
        private System.Windows.Forms.Button Previous;
        private System.Windows.Forms.Button Save;
        private System.Windows.Forms.SaveFileDialog SaveDialog;
        private System.Windows.Forms.Button Print;
        private System.Windows.Forms.PrintDialog PrintDialog;
        private System.Drawing.Printing.PrintDocument PrintDocument;
        private Controls.FooterControl Footer;

        /// <summary>
        /// Set by the constructor and read by the Load handler, the score bar and Save.
        /// </summary>
        public Engine.Assessment Assessment;

        // member variables
        private Sollevo.ProcessAssessmentTool.Context mContext;
        /// <summary>
        /// Maps page numbers to the text items that belong on each page. Null means the layout for
        /// the current print job has not been built yet. SortedList keeps the keys in ascending
        /// order, so Keys[0] is always the next page to draw.
        /// </summary>
        private SortedList<int, List<PrintItem>> PrintItems;

        /// <summary>
        /// Disposes the components container only when called with disposing true and the container
        /// exists, then lets the base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing)
                && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panels, buttons and dialogs. Docked controls are laid out from the last one
        /// added backwards. So pnlTop and pnlBottom take the edges first, pnlProgress and pnlScore
        /// dock inside them, and pnlContent fills what is left. This matches the locations 80, 105
        /// and 430 set below.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScoreForm));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.Print = new System.Windows.Forms.Button();
            this.Save = new System.Windows.Forms.Button();
            this.Previous = new System.Windows.Forms.Button();
            this.Next = new System.Windows.Forms.Button();
            this.Exit = new System.Windows.Forms.Button();
            this.pnlProgress = new System.Windows.Forms.Panel();
            this.pnlScore = new System.Windows.Forms.Panel();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.SaveDialog = new System.Windows.Forms.SaveFileDialog();
            this.PrintDialog = new System.Windows.Forms.PrintDialog();
            this.PrintDocument = new System.Drawing.Printing.PrintDocument();
            this.Footer = new Sollevo.ProcessAssessmentTool.Controls.FooterControl();
            this.headerControl1 = new Sollevo.ProcessAssessmentTool.Controls.HeaderControl();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.White;
            this.pnlTop.Controls.Add(this.headerControl1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(741, 80);
            this.pnlTop.TabIndex = 1;
            // 
            // pnlBottom
            // 
            this.pnlBottom.AutoSize = true;
            this.pnlBottom.BackColor = System.Drawing.SystemColors.Control;
            this.pnlBottom.Controls.Add(this.Footer);
            this.pnlBottom.Controls.Add(this.Print);
            this.pnlBottom.Controls.Add(this.Save);
            this.pnlBottom.Controls.Add(this.Previous);
            this.pnlBottom.Controls.Add(this.Next);
            this.pnlBottom.Controls.Add(this.Exit);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 471);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(741, 143);
            this.pnlBottom.TabIndex = 2;
            // 
            // Print
            // 
            this.Print.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Print.Location = new System.Drawing.Point(93, 16);
            this.Print.Name = "Print";
            this.Print.Size = new System.Drawing.Size(75, 23);
            this.Print.TabIndex = 3;
            this.Print.Text = "Print";
            this.Print.Click += new System.EventHandler(this.Print_Click);
            // 
            // Save
            // 
            this.Save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Save.Location = new System.Drawing.Point(12, 16);
            this.Save.Name = "Save";
            this.Save.Size = new System.Drawing.Size(75, 23);
            this.Save.TabIndex = 2;
            this.Save.Text = "Save";
            this.Save.Click += new System.EventHandler(this.Save_Click);
            // 
            // Previous
            // 
            this.Previous.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Previous.Location = new System.Drawing.Point(476, 16);
            this.Previous.Name = "Previous";
            this.Previous.Size = new System.Drawing.Size(75, 23);
            this.Previous.TabIndex = 4;
            this.Previous.Text = "Previous";
            this.Previous.Click += new System.EventHandler(this.Previous_Click);
            // 
            // Next
            // 
            this.Next.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Next.Location = new System.Drawing.Point(557, 16);
            this.Next.Name = "Next";
            this.Next.Size = new System.Drawing.Size(75, 23);
            this.Next.TabIndex = 0;
            this.Next.Text = "Finish";
            this.Next.Click += new System.EventHandler(this.Next_Click);
            // 
            // Exit
            // 
            this.Exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Exit.Location = new System.Drawing.Point(653, 16);
            this.Exit.Name = "Exit";
            this.Exit.Size = new System.Drawing.Size(75, 23);
            this.Exit.TabIndex = 1;
            this.Exit.Text = "Exit";
            this.Exit.Click += new System.EventHandler(this.Exit_Click);
            // 
            // pnlProgress
            // 
            this.pnlProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProgress.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlProgress.Location = new System.Drawing.Point(0, 80);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(741, 25);
            this.pnlProgress.TabIndex = 5;
            // 
            // pnlScore
            // 
            this.pnlScore.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlScore.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlScore.Location = new System.Drawing.Point(0, 430);
            this.pnlScore.Name = "pnlScore";
            this.pnlScore.Size = new System.Drawing.Size(741, 41);
            this.pnlScore.TabIndex = 6;
            // 
            // pnlContent
            // 
            this.pnlContent.AutoScroll = true;
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 105);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(741, 325);
            this.pnlContent.TabIndex = 7;
            // 
            // SaveDialog
            // 
            this.SaveDialog.Filter = "Process Assessment Tool|*.pat";
            this.SaveDialog.Title = "Process Assessment Tool";
            // 
            // PrintDialog
            // 
            this.PrintDialog.UseEXDialog = true;
            // 
            // Footer
            // 
            this.Footer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Footer.Location = new System.Drawing.Point(0, 45);
            this.Footer.Name = "Footer";
            this.Footer.Size = new System.Drawing.Size(738, 95);
            this.Footer.TabIndex = 12;
            this.Footer.TabStop = false;
            // 
            // headerControl1
            // 
            this.headerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerControl1.Location = new System.Drawing.Point(0, 0);
            this.headerControl1.Name = "headerControl1";
            this.headerControl1.Size = new System.Drawing.Size(741, 80);
            this.headerControl1.TabIndex = 0;
            this.headerControl1.TabStop = false;
            // 
            // ScoreForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(741, 614);
            this.ControlBox = false;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlScore);
            this.Controls.Add(this.pnlProgress);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(550, 400);
            this.Name = "ScoreForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Process Assessment Tool";
            this.Load += new System.EventHandler(this.ScoreForm_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run before anything touches the panels. The context and
        /// assessment are only stored here; the score list is built later, in the Load handler.
        /// </summary>
        public ScoreForm(Context context, Assessment assessment)
        {
            InitializeComponent();
            mContext = context;
            Assessment = assessment;
        }

        // Event handlers
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // mContext.Exit runs after the base handler, whatever e.Cancel holds at that point.
            base.OnFormClosing(e);
            mContext.Exit();
        }

        private void ScoreForm_Load(object sender, EventArgs e)
        {

            // Attached events to print document
            PrintDocument.BeginPrint += new PrintEventHandler(PrintDocument_BeginPrint);
            // Both print handlers must be attached before Print_Click calls PrintDocument.Print.
            // BeginPrint resets the layout that PrintPage builds.
            PrintDocument.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);

            // Add the progress bar at the top
            ProgressControl progressControl = new ProgressControl(mContext, null);
            progressControl.Dock = DockStyle.Fill;
            progressControl.TabStop = false;
            pnlProgress.Controls.Add(progressControl);

            // Add the score bar at the bottom
            SetScoreControl scoreControl = new SetScoreControl(Assessment);
            scoreControl.Dock = DockStyle.Fill;
            scoreControl.TabStop = false;
            pnlScore.Controls.Add(scoreControl);
            // Sizes the docked score panel to the score control plus 5 pixels. Controls[0] is the
            // control just added, because the panel holds nothing else.
            pnlScore.Height = pnlScore.Controls[0].Height + 5;
            pnlScore.TabStop = false;

            // Read from the assessment
            int top = 10;
            int left = 10;
            // Each problem gets a bold name on the left and its score on the right, followed by
            // its sets indented to x = 20. For example, with 23-pixel labels the first problem
            // sits at top 10, its first set at 33 and its second set at 56, and the next problem
            // follows 10 pixels below the last set.
            foreach (Problem problem in Assessment.Problems.Values)
            {
                Label problemLabel = new Label();
                problemLabel.Text = problem.Name;
                problemLabel.Top = top;
                problemLabel.Left = left;
                problemLabel.AutoSize = true;
                problemLabel.Font = new Font(problemLabel.Font, FontStyle.Bold);

                pnlContent.Controls.Add(problemLabel);

                Label problemScore = new Label();
                // A missing score shows as N/A; otherwise two decimals, so 2.5 becomes "2.50".
                problemScore.Text = (problem.Score == null) ? "N/A" : problem.Score.Value.ToString("0.00");
                problemScore.Top = top;
                problemScore.TextAlign = ContentAlignment.TopRight;
                // The score label keeps its default width because AutoSize is not set, and its
                // right edge sits 20 pixels inside the panel. With a 741-wide panel and a 100-wide
                // label, Left = 741 - 20 - 100 = 621. The Right anchor keeps that gap when the
                // form is resized.
                problemScore.Left = pnlContent.Width - 2 * left - problemScore.Width;
                problemScore.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                problemScore.Font = new Font(problemLabel.Font, FontStyle.Bold);
                pnlContent.Controls.Add(problemScore);

                // Rows advance by the fixed height of the score label, not by the auto-sized name
                // label.
                top += problemScore.Height;

                foreach (Set set in problem.Sets.Values)
                {
                    Label setName = new Label();
                    setName.Text = set.Name;
                    setName.Top = top;
                    setName.Left = left * 2;
                    setName.AutoSize = true;

                    pnlContent.Controls.Add(setName);

                    Label setScore = new Label();
                    setScore.Text = (set.Score == null) ? "N/A" : set.Score.Value.ToString("0.00");
                    setScore.Top = top;
                    setScore.Left = pnlContent.Width - 2 * left - setScore.Width;
                    setScore.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    setScore.TextAlign = ContentAlignment.TopRight;

                    pnlContent.Controls.Add(setScore);

                    top += setScore.Height;
                }
                // Adds a 10-pixel gap between problems.
                top += 10;
            }

            // Scroll top into the view of the container
            if (pnlContent.Controls.Count > 0)
                pnlContent.ScrollControlIntoView(pnlContent.Controls[0]);
        }

        /// <summary>
        /// Lays out the report only on the first call of a job, measuring with that page's Graphics
        /// and margins. Every call then draws exactly one stored page.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {

            Graphics gr = e.Graphics;
            bool isNewPage = false;
            SizeF size;
            
            if ((PrintItems == null))
            {
                // Init
                PrintItems = new SortedList<int, List<PrintItem>>();

                // Settings
                int page = 1;
                // pageTop is the y position of the next item on the current page, reset to the top
                // margin whenever a page break occurs.
                int pageTop = e.MarginBounds.Y;
                // Column layout, worked for margins X = 100 and Width = 650. The score column
                // spans 700 to 750 and the response column spans 580 to 700. Question text starts
                // at 140 with width 650 - 40 - 50 - 120 - 10 = 430, so it ends at 570, endSpace
                // pixels before the responses.
                int scoreWidth = 50;
                int responseWidth = 120;
                int sectionSpace = 20;
                int endSpace = 10;

                // Construct fonts
                Font titleFont = new Font("Arial", 16, FontStyle.Bold);
                Font mainHeaderFont = new Font("Arial", 12, FontStyle.Bold);
                Font secondHeaderFont = new Font("Arial", 10, FontStyle.Bold);
                Font questionFont = new Font("Arial", 9, FontStyle.Regular);
                Font answerFont = new Font("Arial", 9, FontStyle.Regular);
                Font helpFont = new Font("Arial", 8, FontStyle.Italic);
                Font mainScoreFont = new Font("Arial", 9, FontStyle.Bold);
                Font secondScoreFont = new Font("Arial", 9, FontStyle.Bold);
                Font firstScoreFont = new Font("Arial", 9, FontStyle.Bold);

                // Print title
                size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X, e.MarginBounds.Width, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, "Process Assessment Tool", titleFont);
                // The height passed to PrintText is the space left above the bottom margin.
                // PrintNewPage then moves pageTop below the title, plus 15 pixels.
                PrintNewPage(isNewPage, ref pageTop, size, 15, e.MarginBounds.Y);

                // Print all questions
                foreach (Problem problem in mContext.CurrentAssessment.Problems.Values)
                {
                    // Print problem
                    size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X, e.MarginBounds.Width - scoreWidth - responseWidth - endSpace, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, problem.Name, mainHeaderFont);
                    // Problem headers leave the response and score columns free.
                    PrintNewPage(isNewPage, ref pageTop, size, 15, e.MarginBounds.Y);

                    // Print sets
                    foreach (Set set in problem.Sets.Values)
                    {
                        // Print set
                        size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + sectionSpace, e.MarginBounds.Width - sectionSpace - scoreWidth - responseWidth - endSpace, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, set.Name, secondHeaderFont);
                        // Set headers are indented by sectionSpace and followed by 5 pixels.
                        PrintNewPage(isNewPage, ref pageTop, size, 5, e.MarginBounds.Y);

                        // Print questions
                        foreach (Question question in set.Questions.Values)
                        {
                            // A question text that does not fit takes its response and score
                            // along: the whole row starts the next page.
                            if (gr.MeasureString(question.Name, questionFont, e.MarginBounds.Width - 2 * sectionSpace - scoreWidth - responseWidth - endSpace).Height > e.MarginBounds.Height + e.MarginBounds.Y - pageTop)
                            {
                                // The measurement uses the same width and font as the question
                                // text below, so it predicts the break that PrintText would make.
                                // The response and score, which are placed before the question
                                // text, then land on the new page with it.
                                page++;
                                pageTop = e.MarginBounds.Y;
                            }

                            // Response
                            if (question.GetType() == typeof(QuestionChoice))
                                size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + e.MarginBounds.Width - scoreWidth - responseWidth, responseWidth, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, question.Value == null ? " " : ((QuestionChoice)question).SelectedChoice.Name, answerFont);
                            else
                                size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + e.MarginBounds.Width - scoreWidth - responseWidth, responseWidth, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, question.Value == null ? " " : question.Value.Value.ToString(), answerFont);

                            // An empty size with zero padding leaves pageTop unchanged on the same
                            // page, so the score and question text share the response's top. After
                            // a break, pageTop becomes the top margin.
                            PrintNewPage(isNewPage, ref pageTop, new SizeF(), 0, e.MarginBounds.Y);

                            // Question Score
                            size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + e.MarginBounds.Width - scoreWidth, scoreWidth, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, question.Score == null ? "N/A" : question.Score.Value.ToString("0.00"), answerFont);
                            PrintNewPage(isNewPage, ref pageTop, new SizeF(), 0, e.MarginBounds.Y);

                            // Question
                            size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + 2 * sectionSpace, e.MarginBounds.Width - 2 * sectionSpace - scoreWidth - responseWidth - endSpace, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, question.Name, questionFont);
                            // Only the question text's height moves pageTop, so the help text
                            // follows directly beneath it.
                            PrintNewPage(isNewPage, ref pageTop, size, 0, e.MarginBounds.Y);

                            // Explanation
                            size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + 2 * sectionSpace, e.MarginBounds.Width - 2 * sectionSpace - scoreWidth - responseWidth - endSpace, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, question.Help, helpFont);
                            // 5 pixels separate one question's help text from the next question.
                            PrintNewPage(isNewPage, ref pageTop, size, 5, e.MarginBounds.Y);
                        }

                        // Set Score
                        size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + e.MarginBounds.Width - scoreWidth, scoreWidth, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, set.Score == null ? "N/A" : set.Score.Value.ToString("0.00"), secondScoreFont);
                        // The set score is placed without advancing, so the label printed next
                        // lands on the same line.
                        PrintNewPage(isNewPage, ref pageTop, new SizeF(), 0, e.MarginBounds.Y);

                        // The label uses the header's indent and width, keeping it clear of the
                        // score column.
                        size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + sectionSpace, e.MarginBounds.Width - sectionSpace - scoreWidth - responseWidth - endSpace, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, set.Name + " Score: ", secondScoreFont);
                        PrintNewPage(isNewPage, ref pageTop, size, 10, e.MarginBounds.Y);
                    }

                    // Problem Score
                    size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + e.MarginBounds.Width - scoreWidth, scoreWidth, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, problem.Score == null ? "N/A" : problem.Score.Value.ToString("0.00"), firstScoreFont);
                    PrintNewPage(isNewPage, ref pageTop, new SizeF(), 0, e.MarginBounds.Y);

                    size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X, e.MarginBounds.Width - scoreWidth - responseWidth - endSpace, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, problem.Name + " Score: ", firstScoreFont);
                    PrintNewPage(isNewPage, ref pageTop, size, 10, e.MarginBounds.Y);
                }

                // Assessment Score
                size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X + e.MarginBounds.Width - scoreWidth, scoreWidth, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, mContext.CurrentAssessment.Score == null ?  "N/A" : mContext.CurrentAssessment.Score.Value.ToString("0.00"), mainScoreFont);
                // Like the set and problem totals, the final score is placed first and its label
                // next to it.
                PrintNewPage(isNewPage, ref pageTop, new SizeF(), 0, e.MarginBounds.Y);

                size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X, e.MarginBounds.Width - scoreWidth - responseWidth - endSpace, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, "Final Score: ", mainScoreFont);
                // Leaves 20 pixels before the disclaimer.
                PrintNewPage(isNewPage, ref pageTop, size, 20, e.MarginBounds.Y);

                // The disclaimer uses the full margin width, since no score or response column
                // sits beside it.
                size = PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, pageTop, e.MarginBounds.X, e.MarginBounds.Width, e.MarginBounds.Height + e.MarginBounds.Y - pageTop, Context.Disclaimer, helpFont, Brushes.Black);
                PrintNewPage(isNewPage, ref pageTop, size, 0, e.MarginBounds.Y);

            }

            // Takes the lowest remaining page and removes it, so the next call gets the following
            // page. If the title itself moves to page 2, Keys[0] is 2 and printing still starts
            // there.
            List<PrintItem> list = PrintItems[PrintItems.Keys[0]];
            PrintItems.Remove(PrintItems.Keys[0]);

            if (list != null)
                foreach (PrintItem item in list)
                    item.Print(gr);

            // For example, with pages 1 to 3 laid out, the first call draws page 1 and requests
            // more. The third call draws page 3 and leaves HasMorePages false, which ends the job.
            if (PrintItems.Keys.Count > 0)
                e.HasMorePages = true;

        }

        /// <summary>
        /// Same as the full overload, drawing in black.
        /// </summary>
        private SizeF PrintText(
            ref SortedList<int, List<PrintItem>> PrintItems,
            ref int page,
            ref bool isNewPage,
            ref PrintPageEventArgs e,
            ref Graphics gr,
            int top,
            int left,
            int maxWidth,
            int maxHeight,
            string text,
            Font font)
        {
            return PrintText(ref PrintItems, ref page, ref isNewPage, ref e, ref gr, top, left, maxWidth, maxHeight, text, font, Brushes.Black);
        }

        /// <summary>
        /// Measures the text wrapped at maxWidth and, if it is taller than the remaining maxHeight,
        /// moves it to the top of the next page. It then adds the item to that page's list,
        /// creating the list on first use, and returns the measured size for PrintNewPage. Only one
        /// page is skipped per call.
        /// </summary>
        private SizeF PrintText(
            ref SortedList<int, List<PrintItem>> PrintItems,
            ref int page,
            ref bool isNewPage,
            ref PrintPageEventArgs e,
            ref Graphics gr,
            int top,
            int left,
            int maxWidth,
            int maxHeight,
            string text,
            Font font,
            Brush brush)
        {
            SizeF size = gr.MeasureString(text, font, maxWidth);
            // Reset on every call, so a break caused by an earlier item does not carry over to
            // this one.
            isNewPage = false;

            // For example, with top margin 100 and height 900 (bottom 1000), pageTop 960 leaves
            // maxHeight 40. A 45-high text moves to the next page at top 100, with isNewPage set.
            if (size.Height > maxHeight)
            {
                page++;
                top = e.MarginBounds.Y;
                isNewPage = true;
            }

            if (!PrintItems.ContainsKey(page))
                PrintItems.Add(page, new List<PrintItem>());

            List<PrintItem> printPage = PrintItems[page];
            PrintItemText printItem = new PrintItemText();
            printItem.Font = font;
            printItem.Text = text;
            printItem.Top = top;
            printItem.Brush = brush;
            // Rounding up keeps the drawing rectangle from cutting off a fractional pixel: a
            // height of 14.2 becomes 15.
            printItem.Height = (int)Math.Ceiling(size.Height);
            printItem.Left = left;
            printItem.Width = (int)Math.Ceiling(size.Width);
            printPage.Add(printItem);

            return size;
        }

        /// <summary>
        /// On the same page, this adds the item height and padding: from 300, with height 20.4 and
        /// padding 15, pageTop becomes 336. After a break, it restarts from the margin: with margin
        /// 100 the result is 136.
        /// </summary>
        private void PrintNewPage(bool isNewPage, ref int pageTop, SizeF size, int padding, int marginY)
        {
            if (!isNewPage)
                pageTop += (int)Math.Ceiling(padding + size.Height);
            else
                pageTop = (int)Math.Ceiling(padding + marginY + size.Height);
        }

        private void PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // After a finished job, PrintItems is an empty list rather than null. Without this
            // reset, the next job would skip the layout and Keys[0] would throw. Resetting also
            // rebuilds the report with the current answers and margins.
            PrintItems = null;
        }

        /// <summary>
        /// Returns to the last form in mContext.setForms and makes it current. Hiding this form,
        /// rather than closing it, avoids OnFormClosing, which exits through the context.
        /// </summary>
        private void Previous_Click(object sender, EventArgs e)
        {
            mContext.setCurrent = mContext.setForms.Length - 1;
            Context.ResizeWindow(this, mContext.setForms[mContext.setCurrent]);
            mContext.setForms[mContext.setCurrent].Show();
            mContext.setForms[mContext.setCurrent].BringToFront();
            this.Hide();
        }

        /// <summary>
        /// Labelled Finish; hands control back to the welcome form with the same resize, show and
        /// hide steps.
        /// </summary>
        private void Next_Click(object sender, EventArgs e)
        {
            Context.ResizeWindow(this, mContext.welcomeForm);
            mContext.welcomeForm.Show();
            mContext.welcomeForm.BringToFront();
            this.Hide();
        }

        private void Exit_Click(object sender, EventArgs e)
        {
            mContext.Exit();
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // Replaces the fixed filter with the current assessment's extension, so an Ext of
            // "pat" gives "*.pat". Cancelling returns without saving.
            SaveDialog.DefaultExt = mContext.CurrentAssessment.Ext;
            SaveDialog.Filter = "Process Assessment Tool|*." + mContext.CurrentAssessment.Ext;

            if (SaveDialog.ShowDialog() == DialogResult.Cancel)
                return;

            try
            {
                // Any exception from Save is reported in a message box and the form stays open.
                Assessment.Save(SaveDialog.FileName);
                MessageBox.Show("Your assessment has been saved to " + SaveDialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("The following error occured while trying to save your assessment: " + ex.Message);
            }
        }

        private void Print_Click(object sender, EventArgs e)
        {
            // Copies the chosen printer to the document. Print then raises BeginPrint once and
            // PrintPage once per stored page.
            if (PrintDialog.ShowDialog() == DialogResult.Cancel)
                return;

            PrintDocument.PrinterSettings = PrintDialog.PrinterSettings;
            PrintDocument.Print();
        }

        // Sub classes

        private abstract class PrintItem
        {
            public abstract void Print(Graphics gr);
        }

        /// <summary>
        /// Position and size are fixed in page coordinates during layout and only drawn later, when
        /// its page comes up.
        /// </summary>
        private class PrintItemText : PrintItem
        {
            public string Text;
            public Font Font;
            public int Width;
            public int Height;
            public int Top;
            public int Left;
            public Brush Brush = Brushes.Black;

            public override void Print(Graphics gr)
            {
                // DrawString wraps the text inside the rectangle, whose width comes from the same
                // MeasureString call used in layout, so the lines break as they were measured.
                gr.DrawString(Text, Font, Brush, new Rectangle(Left, Top, Width, Height));
            }
        }

    }
}
