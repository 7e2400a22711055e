/*
 * Edits one percent question: a numeric up-down writes its whole-number value back to the
 * question, and a label shows the question's score to two decimals, or N/A when there is none.
 * Texts and event wiring are set up in the Load handler after Calculate, so the first score shown
 * is current; from then on the question's Changed event refreshes the score label. The control's
 * height follows the help label's bottom edge each time that label resizes.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using Sollevo.ProcessAssessmentTool.Engine;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Controls
{
	public class QuestionPercentControl : UserControl
	{
		#region Container

		private Label QuestionText;
		private Label QuestionScore;
		private NumericUpDown QuestionValue;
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
			this.QuestionValue = new System.Windows.Forms.NumericUpDown();
			this.Help = new Sollevo.ProcessAssessmentTool.Controls.MultiLineLabel();
			((System.ComponentModel.ISupportInitialize)(this.QuestionValue)).BeginInit();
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
			this.QuestionValue.Location = new System.Drawing.Point(377, 8);
			this.QuestionValue.Name = "QuestionValue";
			this.QuestionValue.Size = new System.Drawing.Size(159, 20);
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
			// QuestionPercentControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.Help);
			this.Controls.Add(this.QuestionValue);
			this.Controls.Add(this.QuestionScore);
			this.Controls.Add(this.QuestionText);
			this.Name = "QuestionPercentControl";
			this.Size = new System.Drawing.Size(618, 51);
			this.Load += new System.EventHandler(this.QuestionPercentControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.QuestionValue)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Attributes

		private QuestionPercent mQuestion;

		#endregion

		#region Construction

		public QuestionPercentControl(QuestionPercent question)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			mQuestion = question;

			this.Help.Resize += new EventHandler(this.Help_Resize);
			this.Help.Text = question.Help;
		}

		#endregion

		#region Events

		/// <summary>
		/// Keeps the help label as the lowest part of the control, so longer help text makes the
		/// whole row taller.
		/// </summary>
		private void Help_Resize(object sender, EventArgs e)
		{
			this.Height = Help.Top + Help.Height;
		}
		
		private void QuestionPercentControl_Load(object sender, EventArgs e)
		{
			mQuestion.Calculate();

			this.QuestionText.Text = mQuestion.Name;
			this.QuestionScore.Text = (mQuestion.Score != null) ? mQuestion.Score.Value.ToString("0.00") : "N/A";

			this.QuestionValue.LostFocus += new EventHandler(this.QuestionValue_ValueChanged);
			this.QuestionValue.ValueChanged += new EventHandler(this.QuestionValue_ValueChanged);

			mQuestion.Changed += new EventHandler<ScorableEventArgs>(this.mQuestion_Changed);

			// Runs after the handlers are attached, so a starting value different from the box's
			// current one fires ValueChanged and writes straight back to the question; no value
			// counts as 0. With the default NumericUpDown range of 0 to 100, a stored value
			// outside it makes this assignment throw.
			this.QuestionValue.Value = (decimal)MyUtil.NullValue(mQuestion.Value, 0d);
		}

		private void mQuestion_Changed(object sender, ScorableEventArgs e)
		{
			this.QuestionScore.Text = (mQuestion.Score != null) ? mQuestion.Score.Value.ToString("0.00") : "N/A";
		}

		private void QuestionValue_ValueChanged(object sender, EventArgs e)
		{
			// The cast to int drops any fractional part of the decimal.
			mQuestion.Value = (int)this.QuestionValue.Value;
		}
		#endregion
	}
}
