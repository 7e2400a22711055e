/*
 * Shows one Set as a page of the assessment wizard, with a header, a progress bar, the question
 * controls, the set's score and the Previous, Next and Exit buttons. The form gets its Set and a
 * shared Context in the constructor, but builds its child controls only on Load. Navigation moves
 * setCurrent through the Context's setForms array. Going past the last set opens a freshly built
 * ScoreForm, and going back before the first set opens welcomeForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Sollevo.ProcessAssessmentTool.Utilities;
using System.Windows.Forms;
using Sollevo.ProcessAssessmentTool.Engine;
using Sollevo.ProcessAssessmentTool.Controls;

namespace Sollevo.ProcessAssessmentTool
{
    public class SetForm : Form
    {
        private Panel pnlTop;
        private Panel pnlProgress;
        private HeaderControl headerControl1;
        private Panel pnlBottom;
        private FooterControl Footer;
        private Button Previous;
        private Button Next;
        private Button Exit;
        private Panel pnlScore;
        private Panel pnlContent;
        private IContainer components = null;

        public Set Set;
        private Context mContext;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docked controls are laid out from the last added to the first, so pnlContent, which is
        /// added first, fills whatever space the top and bottom panels leave.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetForm));
            this.pnlTop = new Panel();
            this.headerControl1 = new HeaderControl();
            this.pnlProgress = new Panel();
            this.pnlBottom = new Panel();
            this.Footer = new FooterControl();
            this.Previous = new Button();
            this.Next = new Button();
            this.Exit = new Button();
            this.pnlScore = new Panel();
            this.pnlContent = new Panel();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = Color.White;
            this.pnlTop.Controls.Add(this.headerControl1);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(741, 80);
            this.pnlTop.TabIndex = 1;
            // 
            // headerControl1
            // 
            this.headerControl1.Dock = DockStyle.Fill;
            this.headerControl1.Location = new Point(0, 0);
            this.headerControl1.Name = "headerControl1";
            this.headerControl1.Size = new Size(741, 80);
            this.headerControl1.TabIndex = 0;
            this.headerControl1.TabStop = false;
            // 
            // pnlProgress
            // 
            this.pnlProgress.BorderStyle = BorderStyle.FixedSingle;
            this.pnlProgress.Dock = DockStyle.Top;
            this.pnlProgress.Location = new Point(0, 80);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new Size(741, 25);
            this.pnlProgress.TabIndex = 5;
            // 
            // pnlBottom
            // 
            this.pnlBottom.AutoSize = true;
            this.pnlBottom.BackColor = SystemColors.Control;
            this.pnlBottom.Controls.Add(this.Footer);
            this.pnlBottom.Controls.Add(this.Previous);
            this.pnlBottom.Controls.Add(this.Next);
            this.pnlBottom.Controls.Add(this.Exit);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Location = new Point(0, 478);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(741, 136);
            this.pnlBottom.TabIndex = 9;
            // 
            // Footer
            // 
            this.Footer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Footer.Font = new Font("Microsoft Sans Serif", 7.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Footer.Location = new Point(0, 38);
            this.Footer.Name = "Footer";
            this.Footer.Size = new Size(738, 95);
            this.Footer.TabIndex = 9;
            this.Footer.TabStop = false;
            this.Footer.Load += new EventHandler(this.Footer_Load);
            // 
            // Previous
            // 
            this.Previous.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Previous.Location = new Point(476, 7);
            this.Previous.Name = "Previous";
            this.Previous.Size = new Size(75, 23);
            this.Previous.TabIndex = 3;
            this.Previous.Text = "Previous";
            this.Previous.Click += new EventHandler(this.Previous_Click);
            // 
            // Next
            // 
            this.Next.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Next.Location = new Point(557, 7);
            this.Next.Name = "Next";
            this.Next.Size = new Size(75, 23);
            this.Next.TabIndex = 1;
            this.Next.Text = "Next";
            this.Next.Click += new EventHandler(this.Next_Click);
            // 
            // Exit
            // 
            this.Exit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Exit.Location = new Point(653, 7);
            this.Exit.Name = "Exit";
            this.Exit.Size = new Size(75, 23);
            this.Exit.TabIndex = 2;
            this.Exit.Text = "Exit";
            this.Exit.Click += new EventHandler(this.Exit_Click);
            // 
            // pnlScore
            // 
            this.pnlScore.BorderStyle = BorderStyle.FixedSingle;
            this.pnlScore.Dock = DockStyle.Bottom;
            this.pnlScore.Location = new Point(0, 437);
            this.pnlScore.Name = "pnlScore";
            this.pnlScore.Size = new Size(741, 41);
            this.pnlScore.TabIndex = 12;
            // 
            // pnlContent
            // 
            this.pnlContent.AutoScroll = true;
            this.pnlContent.Dock = DockStyle.Fill;
            this.pnlContent.Location = new Point(0, 105);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(741, 332);
            this.pnlContent.TabIndex = 14;
            // 
            // SetForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(741, 614);
            this.ControlBox = false;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlScore);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlProgress);
            this.Controls.Add(this.pnlTop);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(550, 400);
            this.Name = "SetForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Process Assessment Tool";
            this.Load += new EventHandler(this.SetForm_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public SetForm(Context context, Set set)
        {
            InitializeComponent();
            mContext = context;
            Set = set;
        }
        /// <summary>
        /// Every close of this form, not only the Exit button, ends in Context.Exit.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            mContext.Exit();
        }

        private void SetForm_Load(object sender, EventArgs e)
        {
            pnlContent.SuspendLayout();
            ProgressControl pcProgressControl = new ProgressControl(mContext, Set);
            pcProgressControl.Dock = DockStyle.Fill;
            pcProgressControl.TabStop = false;

            pnlProgress.Controls.Add(pcProgressControl);

            SetScoreControl ssc = new SetScoreControl(Set);
            ssc.Dock = DockStyle.Fill;
            ssc.TabStop = false;
            
            pnlScore.Controls.Add(ssc);
            // Sets the score strip to the score control's height plus 5 pixels; Help_Resize sets
            // that height.
            pnlScore.Height = pnlScore.Controls[0].Height + 5;
            pnlScore.TabStop = false;
            //Create the control for the questions
            foreach (Question q in Set.Questions.Values)
            {
                Control newQuestion;
                switch (q.Type)
                {
                    case "percent":
                        newQuestion = new QuestionPercentControl((QuestionPercent)q);
                        break;
                    case "choice":
                        newQuestion = new QuestionChoiceControl((QuestionChoice)q);
                        break;
                    default:
                        throw new InvalidOperationException("Unknown question type");
                }
                newQuestion.Dock = DockStyle.Top;
                pnlContent.Controls.Add(newQuestion);
                // Each new question is moved to index 0, so docking stacks the questions in loop
                // order, with the first question at the highest index and at the top.
                pnlContent.Controls.SetChildIndex(newQuestion, 0);
            }
            pnlContent.ResumeLayout();

            if (pnlContent.Controls.Count > 0)
            {
                // The last control in the collection is the first question; it is scrolled into
                // view, and its first selectable tab-stop child gets focus.
                pnlContent.ScrollControlIntoView(pnlContent.Controls[pnlContent.Controls.Count - 1]);
                foreach (Control ctr in pnlContent.Controls[pnlContent.Controls.Count - 1].Controls)
                {
                    if ((ctr.CanSelect == true) && (ctr.TabStop == true))
                    {
                        ctr.Select();
                        break;
                    }
                }
            }
        }
        private void Next_Click(object sender, EventArgs e)
        {
            // A non-empty Set.Error blocks moving on and is shown in a message box instead.
            if (MyUtil.NotEmpty(Set.Error))
            {
                MessageBox.Show(Set.Error);
                return;
            }

            this.Hide();
            // With three forms and setCurrent 1, the form at index 2 is shown; at setCurrent 2 the
            // test fails and the score form is built instead.
            if (mContext.setForms.Length - 1 > mContext.setCurrent)
            {
                Context.ResizeWindow(this, mContext.setForms[++mContext.setCurrent]);
                mContext.setForms[mContext.setCurrent].Show();
                mContext.setForms[mContext.setCurrent].BringToFront();
            }
            else
            {
                // Any earlier ScoreForm is disposed, and a new one is built each time; the cast
                // needs the set's grandparent to be the Assessment.
                if (mContext.scoreForm != null) mContext.scoreForm.Dispose();
                mContext.scoreForm = new ScoreForm(mContext, (Assessment)Set.Parent.Parent);
                Context.ResizeWindow(this, mContext.scoreForm);
                mContext.scoreForm.Show();
                mContext.scoreForm.BringToFront();
            }
        }
        private void Previous_Click(object sender, EventArgs e)
        {
            // At the first set, setCurrent stays at zero and Previous goes back to the welcome
            // form.
            if (mContext.setCurrent != 0)
            {
                Context.ResizeWindow(this, mContext.setForms[--mContext.setCurrent]);
                mContext.setForms[mContext.setCurrent].Show();
                mContext.setForms[mContext.setCurrent].BringToFront();                
            }
            else
            {
                Context.ResizeWindow(this, mContext.welcomeForm);
                mContext.welcomeForm.Show();
                mContext.welcomeForm.BringToFront();
            }
            this.Hide();
        }
        private void Exit_Click(object sender, EventArgs e)
        {
            mContext.Exit();
        }

        private void pnlScore_Paint(object sender, PaintEventArgs e)
        {

        }

        private void Footer_Load(object sender, EventArgs e)
        {

        }
    }
}
