/*
 * Shows the disclaimer text from Context in a small italic label and keeps the control exactly as
 * tall as the label's bottom edge. The constructor fills the label, hooks Resize, then calls the
 * handler once so the height is right before the first real resize; a flag keeps the handler from
 * running again while it sets Height itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using Sollevo.ProcessAssessmentTool.Engine;
using Sollevo.ProcessAssessmentTool.Utilities;

namespace Sollevo.ProcessAssessmentTool.Controls
{
	public class FooterControl : UserControl
	{
		#region Container

		private MultiLineLabel Disclaimer;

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
			this.Disclaimer = new Sollevo.ProcessAssessmentTool.Controls.MultiLineLabel();
			this.SuspendLayout();
			// Disclaimer
			this.Disclaimer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Disclaimer.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Disclaimer.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.Disclaimer.Location = new System.Drawing.Point(3, 4);
			this.Disclaimer.Margin = new System.Windows.Forms.Padding(2);
			this.Disclaimer.Name = "Disclaimer";
			this.Disclaimer.Size = new System.Drawing.Size(674, 10);
			this.Disclaimer.TabIndex = 0;
			this.Disclaimer.TabStop = false;
			// FooterControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Disclaimer);
			this.Name = "FooterControl";
			this.Size = new System.Drawing.Size(680, 48);
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Attributes

		private bool resizing = false;

		#endregion

		#region Construction

		public FooterControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			this.Resize += new EventHandler(FooterControl_Resize);

			Disclaimer.Text = Context.Disclaimer;

			FooterControl_Resize(this, new EventArgs());
		}

		#endregion

		#region Events

		private void FooterControl_Resize(object sender, System.EventArgs e)
		{
			// Setting Height below raises Resize again, so without this guard the handler would
			// call itself while still running.
			if (resizing) return;
			resizing = true;
			{
				this.Height = Disclaimer.Top + Disclaimer.Height;
			}
			resizing = false;
		}

		#endregion
	}
}
