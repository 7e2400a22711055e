/*
 * Shows the score and help text for one Set, or the final score for an Assessment, and refreshes
 * itself whenever that object raises Changed. Each constructor builds the designer layout, stores
 * its source, subscribes to Changed and calls the handler once, so the label is correct before any
 * change arrives. Only one of mSet and mAssessment is ever assigned, and each handler reads only
 * its own field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sollevo.ProcessAssessmentTool.Engine;
using System.Drawing.Printing;

namespace Sollevo.ProcessAssessmentTool.Controls
{
    public class SetScoreControl : UserControl
    {
        /// <summary>
        /// Assigned only by the Set constructor and null when the control is built from an
        /// Assessment; mAssessment is the reverse.
        /// </summary>
        private Set mSet = null;
        Assessment mAssessment = null;
        private Label SetName;
        private MultiLineLabel Help;
        private Label Error;
        private IContainer components = null;

        public SetScoreControl(Set set)
        {
            InitializeComponent();
            mSet = set;
            this.SetName.Text = set.Name + " Score";
            Help.Resize += new EventHandler(Help_Resize);
            this.Help.Text = set.Help;
            set.Changed += new EventHandler<ScorableEventArgs>(set_Changed);
            this.set_Changed(this, new ScorableEventArgs(set));

        }

        /// <summary>
        /// Keeps the control just tall enough to end at the bottom of the help label; with Help.Top
        /// 35 and Help.Height 11 the control becomes 46 high.
        /// </summary>
        void Help_Resize(object sender, EventArgs e)
        {
            this.Height = Help.Top + Help.Height;
        }

        public SetScoreControl(Assessment assessment)
        {
            InitializeComponent();
            mAssessment = assessment;
            this.SetName.Text = "Final Score";
            Help.Resize += new EventHandler(Help_Resize);
            this.Help.Text = assessment.Help;
            assessment.Changed += new EventHandler<ScorableEventArgs>(assessment_Changed);
            this.assessment_Changed(this, new ScorableEventArgs(assessment));
        }
        /// <summary>
        /// The final score has no error line, so the error label is cleared on every change.
        /// </summary>
        private void assessment_Changed(object sender, ScorableEventArgs e)
        {
            this.Error.Text = "";
            this.SetName.Text = "Final Score: " + (mAssessment.Score.HasValue ? mAssessment.Score.Value.ToString("0.00") : "N/A");
        }
        private void set_Changed(object sender, ScorableEventArgs e)
        {
            this.Error.Text = mSet.Error;
            // Scores print with two decimals, so 3.456 shows as 3.46, and a null score shows N/A.
            this.SetName.Text = mSet.Name + " Score: " + (mSet.Score.HasValue ? mSet.Score.Value.ToString("0.00") : "N/A");
        }


        private void Help_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SetName = new Label();
            this.Error = new Label();
            this.Help = new MultiLineLabel();
            this.SuspendLayout();
            // 
            // SetName
            // 
            this.SetName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.SetName.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.SetName.ForeColor = SystemColors.Highlight;
            this.SetName.Location = new Point(3, 3);
            this.SetName.Name = "SetName";
            this.SetName.Size = new Size(623, 18);
            this.SetName.TabIndex = 4;
            this.SetName.Text = "Score:";
            // 
            // Error
            // 
            this.Error.AutoSize = true;
            this.Error.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Error.ForeColor = Color.Red;
            this.Error.Location = new Point(3, 22);
            this.Error.Name = "Error";
            this.Error.Size = new Size(41, 13);
            this.Error.TabIndex = 8;
            this.Error.Text = "label1";
            // 
            // Help
            // 
            this.Help.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Help.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Help.ForeColor = SystemColors.ControlDarkDark;
            this.Help.Location = new Point(4, 35);
            this.Help.Margin = new Padding(2);
            this.Help.Name = "Help";
            this.Help.Size = new Size(620, 11);
            this.Help.TabIndex = 7;
            this.Help.Load += new EventHandler(this.Help_Load);
            // 
            // SetScoreControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.Error);
            this.Controls.Add(this.Help);
            this.Controls.Add(this.SetName);
            this.Name = "SetScoreControl";
            this.Size = new Size(629, 49);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
