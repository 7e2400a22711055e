/*
 * A fixed header: a white panel 80 pixels high, filled by one bold label that shows the program's
 * title indented 16 pixels from the left.
 */
using System;
using System.Windows.Forms;

namespace Sollevo.ProcessAssessmentTool.Controls
{
	/// <summary>
	/// Header showing the program's title in the white top panel of every form.
	/// </summary>
	public class HeaderControl : UserControl
	{
		#region Container

		private Label Title;

		/// <summary>
		/// No components are ever added here, so components stays null and only the base disposal
		/// runs.
		/// </summary>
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
			this.Title = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// Title
			this.Title.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Title.ForeColor = System.Drawing.SystemColors.Highlight;
			this.Title.Location = new System.Drawing.Point(0, 0);
			this.Title.Name = "Title";
			this.Title.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this.Title.Size = new System.Drawing.Size(741, 80);
			this.Title.TabIndex = 0;
			this.Title.Text = "Process Assessment Tool";
			this.Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// HeaderControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.Title);
			this.Name = "HeaderControl";
			this.Size = new System.Drawing.Size(741, 80);
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Construction

		public HeaderControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		#endregion
	}
}
