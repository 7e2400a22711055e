/*
 * Builds the start screen: below the info label it stacks a radio button for the scientific
 * background and then, for each assessment in the context, a bold heading with create, load and,
 * when a manual is set, manual options. Each radio button's Tag holds an Action pairing the
 * assessment with what to do. Next reads the Tag of each checked button and calls Context to
 * create, load or open a document. Exit and closing the form both end the application through
 * Context.Exit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Sollevo.ProcessAssessmentTool.Utilities;
using Sollevo.ProcessAssessmentTool.Engine;
using Sollevo.ProcessAssessmentTool.Controls;

namespace Sollevo.ProcessAssessmentTool
{
	public class WelcomeForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.GroupBox lnBottom;
		private System.Windows.Forms.Button Next;
		private System.Windows.Forms.Button Exit;
		private System.Windows.Forms.Panel pnlContent;
		private System.Windows.Forms.Label InfoLabel;
		private HeaderControl headerControl1;
		private System.ComponentModel.IContainer components = null;
		private OpenFileDialog OpenDialog;
		private Context mContext;

		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeForm));
			this.pnlTop = new System.Windows.Forms.Panel();
			this.headerControl1 = new Sollevo.ProcessAssessmentTool.Controls.HeaderControl();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.lnBottom = new System.Windows.Forms.GroupBox();
			this.Next = new System.Windows.Forms.Button();
			this.Exit = new System.Windows.Forms.Button();
			this.pnlContent = new System.Windows.Forms.Panel();
			this.InfoLabel = new System.Windows.Forms.Label();
			this.OpenDialog = new System.Windows.Forms.OpenFileDialog();
			this.pnlTop.SuspendLayout();
			this.pnlBottom.SuspendLayout();
			this.pnlContent.SuspendLayout();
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
			// headerControl1
			// 
			this.headerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.headerControl1.Location = new System.Drawing.Point(0, 0);
			this.headerControl1.Name = "headerControl1";
			this.headerControl1.Size = new System.Drawing.Size(741, 80);
			this.headerControl1.TabIndex = 0;
			this.headerControl1.TabStop = false;
			// 
			// pnlBottom
			// 
			this.pnlBottom.BackColor = System.Drawing.SystemColors.Control;
			this.pnlBottom.Controls.Add(this.lnBottom);
			this.pnlBottom.Controls.Add(this.Next);
			this.pnlBottom.Controls.Add(this.Exit);
			this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottom.Location = new System.Drawing.Point(0, 566);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(741, 48);
			this.pnlBottom.TabIndex = 2;
			// 
			// lnBottom
			// 
			this.lnBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lnBottom.Location = new System.Drawing.Point(8, 0);
			this.lnBottom.Name = "lnBottom";
			this.lnBottom.Size = new System.Drawing.Size(725, 8);
			this.lnBottom.TabIndex = 5;
			this.lnBottom.TabStop = false;
			// 
			// Next
			// 
			this.Next.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.Next.Location = new System.Drawing.Point(557, 16);
			this.Next.Name = "Next";
			this.Next.Size = new System.Drawing.Size(75, 23);
			this.Next.TabIndex = 6;
			this.Next.Text = "Next";
			this.Next.Click += new System.EventHandler(this.Next_Click);
			// 
			// Exit
			// 
			this.Exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.Exit.Location = new System.Drawing.Point(653, 16);
			this.Exit.Name = "Exit";
			this.Exit.Size = new System.Drawing.Size(75, 23);
			this.Exit.TabIndex = 7;
			this.Exit.Text = "Exit";
			this.Exit.Click += new System.EventHandler(this.Exit_Click);
			// 
			// pnlContent
			// 
			this.pnlContent.AutoScroll = true;
			this.pnlContent.Controls.Add(this.InfoLabel);
			this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlContent.Location = new System.Drawing.Point(0, 80);
			this.pnlContent.Name = "pnlContent";
			this.pnlContent.Size = new System.Drawing.Size(741, 486);
			this.pnlContent.TabIndex = 4;
			// 
			// InfoLabel
			// 
			this.InfoLabel.Location = new System.Drawing.Point(16, 13);
			this.InfoLabel.Name = "InfoLabel";
			this.InfoLabel.Size = new System.Drawing.Size(712, 228);
			this.InfoLabel.TabIndex = 6;
			this.InfoLabel.Text = resources.GetString("InfoLabel.Text");
			// 
			// OpenDialog
			// 
			this.OpenDialog.DefaultExt = "pat";
			this.OpenDialog.Filter = "Process Assessment Tool|*.pat";
			this.OpenDialog.Title = "Process Assessment Tool";
			// 
			// WelcomeForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(741, 614);
			this.ControlBox = false;
			this.Controls.Add(this.pnlContent);
			this.Controls.Add(this.pnlBottom);
			this.Controls.Add(this.pnlTop);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(550, 400);
			this.Name = "WelcomeForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Process Assessment Tool";
			this.pnlTop.ResumeLayout(false);
			this.pnlBottom.ResumeLayout(false);
			this.pnlContent.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region helper classes
		private enum Actions { Create, Load, Manual, Scientific }

		/// <summary>
		/// Assessment is null only for the Scientific action, which belongs to no assessment.
		/// </summary>
		private class Action
		{
			public Engine.Assessment Assessment;
			public Actions Type;
			public Action(Engine.Assessment assessment, Actions action)
			{
				Assessment = assessment;
				Type = action;
			}
		}

		/// <summary>
		/// Rows within one assessment's group are placed 5 pixels closer than their height; groups
		/// are separated by an extra 20 pixels.
		/// </summary>
		private int spaceTop = -5;
		private int spaceLeft = 5;

		List<RadioButton> Radios = new List<RadioButton>();
		#endregion

		#region the real code

		public WelcomeForm(Context context)
		{
			mContext = context;

			InitializeComponent();
			// The first option sits 20 pixels below the bottom of the info label.
			int top = InfoLabel.Height + InfoLabel.Top + 20;
			RadioButton a = new RadioButton();
			a.Text = "Read the scientific underpinning of the calculation";
			a.Top = top;
			a.TabStop = true;
			a.TabIndex = 0;
			a.Width = InfoLabel.Width;
			a.Left = InfoLabel.Left + spaceLeft;
			a.Tag = new Action(null, Actions.Scientific);
			pnlContent.Controls.Add(a);
			top += a.Height + 20;

			Radios.Add(a);

			foreach (Engine.Assessment assessment in context.Assessments.Values)
				top = CreateOptions(assessment, top);
		}

		/// <summary>
		/// Returns the top for the next group: each row adds its height minus 5, and the group ends
		/// with 20 more, so a heading and two 24-pixel buttons with a 23-pixel heading advance top
		/// by 18 + 19 + 19 + 20 = 76.
		/// </summary>
		int CreateOptions(Engine.Assessment assessment, int top)
		{
			Label label = new Label();
			label.Text = assessment.Name;
			label.Top = top;
			label.Width = InfoLabel.Width;
			label.Left = InfoLabel.Left;
			label.Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold);

			pnlContent.Controls.Add(label);
			top += label.Height + spaceTop;

			RadioButton createNew = new RadioButton();
			createNew.Text = "Create a new assessment";
			createNew.TabStop = true;
			createNew.TabIndex = 0;
			createNew.Top = top;
			createNew.Width = InfoLabel.Width;
			createNew.Left = InfoLabel.Left + spaceLeft;
			createNew.Tag = new Action(assessment, Actions.Create);
			pnlContent.Controls.Add(createNew);
			top += createNew.Height + spaceTop;

			Radios.Add(createNew);

			RadioButton load = new RadioButton();
			load.Text = "Load a previous assessment";
			load.TabStop = true;
			load.TabIndex = 0;
			load.Top = top;
			load.Width = InfoLabel.Width;
			load.Left = InfoLabel.Left + spaceLeft;
			load.Tag = new Action(assessment, Actions.Load);
			pnlContent.Controls.Add(load);
			top += load.Height + spaceTop;

			Radios.Add(load);

			if (MyUtil.NotEmpty(assessment.Manual))
			{
				RadioButton manual = new RadioButton();
				manual.Text = "Read the user manual";
				manual.Top = top;
				manual.TabStop = true;
				manual.TabIndex = 0;
				manual.Width = InfoLabel.Width;
				manual.Left = InfoLabel.Left + spaceLeft;
				manual.Tag = new Action(assessment, Actions.Manual);
				pnlContent.Controls.Add(manual);
				top += manual.Height + spaceTop;

				Radios.Add(manual);
			}

			// Trailing gap before the next assessment's heading.
			return top + 20;
		}

		private void Exit_Click(object sender, System.EventArgs e)
		{
			// terminate the application
			mContext.Exit();
		}

		private void Next_Click(object sender, System.EventArgs e)
		{
			// With no radio button checked, Next does nothing.
			foreach (RadioButton r in Radios)
				if (r.Checked)
				{
					Action a = (Action)r.Tag;
					switch (a.Type)
					{
						case Actions.Create:
							mContext.CreateAssessment(a.Assessment);
							break;
						case Actions.Load:
							// The dialog filter follows the chosen assessment's own extension,
							// replacing the designer's default.
							OpenDialog.DefaultExt = a.Assessment.Ext;
							OpenDialog.Filter = "Process Assessment Tool|*." + a.Assessment.Ext;
							// Cancelling returns before any load, leaving the welcome screen as it
							// was.
							if (OpenDialog.ShowDialog() == DialogResult.Cancel)
								return;

							mContext.LoadAssessment(a.Assessment, OpenDialog.FileName);
							break;
						case Actions.Manual:
							mContext.ShellOpen(a.Assessment.Manual);
							break;
						case Actions.Scientific:
							mContext.ShellOpen("Tools underpin.pdf");
							break;
					}
				}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The base handler runs before Exit, so FormClosing subscribers see the event first;
			// Exit is then called whatever they set.
			base.OnFormClosing(e);
			mContext.Exit();
		}
		#endregion
	}
}
