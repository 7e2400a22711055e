/*
 * Shows one choice question as a row: its name, a drop-down list of its choices, its score and a
 * help text below. The constructor keeps the question and sets the help text. On Load the row is
 * filled from the question. From then on, a picked choice is written back to the question as its
 * value, and the question's Changed event refreshes the score label.
 */
using System;
using System.Windows.Forms;
using Sollevo.ProcessAssessmentTool.Engine;

namespace Sollevo.ProcessAssessmentTool.Controls
{
	public class QuestionChoiceControl : UserControl
	{
		#region Container

		private Label QuestionText;
		private Label QuestionScore;
		private ComboBox QuestionValue;
		private MultiLineLabel Help;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Windows Controls control support code

		private void InitializeComponent()
		{
			this.QuestionText = new System.Windows.Forms.Label();
			this.QuestionScore = new System.Windows.Forms.Label();
			this.QuestionValue = new System.Windows.Forms.ComboBox();
			this.Help = new Sollevo.ProcessAssessmentTool.Controls.MultiLineLabel();
			this.SuspendLayout();
			// QuestionText
			this.QuestionText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.QuestionText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.QuestionText.Location = new System.Drawing.Point(3, 8);
			this.QuestionText.Name = "QuestionText";
			this.QuestionText.Size = new System.Drawing.Size(368, 18);
			this.QuestionText.TabIndex = 0;
			this.QuestionText.Text = "label1";
			// QuestionScore
			this.QuestionScore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.QuestionScore.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.QuestionScore.Location = new System.Drawing.Point(542, 10);
			this.QuestionScore.Name = "QuestionScore";
			this.QuestionScore.Size = new System.Drawing.Size(73, 18);
			this.QuestionScore.TabIndex = 2;
			this.QuestionScore.Text = "label3";
			this.QuestionScore.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// QuestionValue
			this.QuestionValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.QuestionValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.QuestionValue.Location = new System.Drawing.Point(377, 8);
			this.QuestionValue.Name = "QuestionValue";
			this.QuestionValue.Size = new System.Drawing.Size(159, 21);
			this.QuestionValue.TabIndex = 0;
			// Help
			this.Help.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Help.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Help.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.Help.Location = new System.Drawing.Point(6, 29);
			this.Help.Name = "Help";
			this.Help.Size = new System.Drawing.Size(365, 11);
			this.Help.TabIndex = 5;
			this.Help.TabStop = false;
			// QuestionChoiceControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.Help);
			this.Controls.Add(this.QuestionValue);
			this.Controls.Add(this.QuestionScore);
			this.Controls.Add(this.QuestionText);
			this.Name = "QuestionChoiceControl";
			this.Size = new System.Drawing.Size(618, 51);
			this.Load += new System.EventHandler(this.QuestionChoiceControl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Attributes

		private QuestionChoice mQuestion;

		#endregion

		#region Construction

		public QuestionChoiceControl(QuestionChoice question)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			mQuestion = question;

			// This is hooked before the help text is set, so the row's height already follows the
			// label's first resize to its text.
			this.Help.Resize += new EventHandler(this.Help_Resize);
			this.Help.Text = question.Help;
		}

		#endregion

		#region Events

		private void Help_Resize(object sender, EventArgs e)
		{
			// The control's height follows the help label, as for a percent question.
			this.Height = Help.Top + Help.Height;
		}

		private void QuestionChoiceControl_Load(object sender, EventArgs e)
		{
			mQuestion.Calculate();

			this.QuestionText.Text = mQuestion.Name;
			// A score of 5 shows as "5.00", and a question without a score shows "N/A".
			this.QuestionScore.Text = (mQuestion.Score != null) ? mQuestion.Score.Value.ToString("0.00") : "N/A";

			// The list shows each choice by its name; an unanswered question shows no choice.
			this.QuestionValue.DisplayMember = "Name";
			foreach (Choice choice in mQuestion.Choices)
				this.QuestionValue.Items.Add(choice);
			this.QuestionValue.SelectedItem = mQuestion.SelectedChoice;

			// This is hooked only after the stored choice is selected, so filling the list does
			// not write a value back to the question.
			this.QuestionValue.SelectedIndexChanged += new EventHandler(this.QuestionValue_SelectedIndexChanged);

			mQuestion.Changed += new EventHandler<ScorableEventArgs>(this.mQuestion_Changed);
		}

		private void mQuestion_Changed(object sender, ScorableEventArgs e)
		{
			this.QuestionScore.Text = (mQuestion.Score != null) ? mQuestion.Score.Value.ToString("0.00") : "N/A";
		}

		private void QuestionValue_SelectedIndexChanged(object sender, EventArgs e)
		{
			// QuestionChoice finds the choice again by its numeric ID.
			Choice choice = (Choice)this.QuestionValue.SelectedItem;
			if (choice != null)
				mQuestion.Value = double.Parse(choice.ID);
		}
		#endregion
	}
}
