/*
 * Builds one link label that lists the set of each of the context's set forms in order, each
 * followed by " > ", and ends with "Final Score". Every set except the one passed in becomes a
 * link carrying that set as its link data. When a set is passed in, "Final Score" becomes a link
 * with null data. A click shows either a newly built score form or the clicked set's form, sized
 * through Context.ResizeWindow, and then hides the form that hosts this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Sollevo.ProcessAssessmentTool.Engine;
using Sollevo.ProcessAssessmentTool.Utilities;


namespace Sollevo.ProcessAssessmentTool.Controls
{
	public class ProgressControl : UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private Context context;

		public ProgressControl(Context mContext, Set mSet)
		{
			context = mContext;

			InitializeComponent();

			int start = 0;
			string text = string.Empty;
			LinkLabel lbl = new LinkLabel();
			lbl.Links.Clear();
			Controls.Add(lbl);
			lbl.Top = 2;
			lbl.Left = 5;

			text = "Progress: ";
			foreach (SetForm setForm in mContext.setForms)
			{
				// Offsets are taken before appending, so each link covers only the set name and
				// not the separator; with "Progress: " (10 characters) the first name's link
				// starts at offset 10.
				start = text.Length;
				text = text + setForm.Set.Name + " > ";
				if (setForm.Set != mSet) // do not create a link to this set
				{
					lbl.Links.Add(new LinkLabel.Link(start, setForm.Set.Name.Length, setForm.Set));
				}
			}
			start = text.Length;
			text += "Final Score ";
			// Null link data is what the click handler uses to tell this link from the set links;
			// with a null mSet the words stay plain text.
			if (mSet != null) lbl.Links.Add(new LinkLabel.Link(start, 11 /* == "Final Score".Length */ , null));
			lbl.Text = text;
			lbl.AutoSize = true;
			lbl.LinkClicked +=
				new LinkLabelLinkClickedEventHandler(lbl_LinkClicked);
		}

		// This event handler enables the link label to follow the link.
		private void lbl_LinkClicked(object sender,
			LinkLabelLinkClickedEventArgs e)
		{
			if (e.Link.LinkData == null)
			{
				if (context.scoreForm != null) context.scoreForm.Dispose();
				context.scoreForm = new ScoreForm(context, context.CurrentAssessment);
				Context.ResizeWindow(ParentForm, context.scoreForm);
				context.scoreForm.Show();
				context.scoreForm.BringToFront();
			}
			else
			{
				// The position of the matching set within the problems' sets picks the entry of
				// context.setForms, so that list has to follow the same problem and set order.
				int setIndex = 0;
				foreach (Problem p in context.CurrentAssessment.Problems.Values)
					foreach (Set s in p.Sets.Values)
					{
						if (s == e.Link.LinkData)
						{
							context.setCurrent = setIndex;
							Context.ResizeWindow(ParentForm, context.setForms[context.setCurrent]);
							context.setForms[context.setCurrent].Show();
							context.setForms[context.setCurrent].BringToFront();
						}
						else
							setIndex++;
					}
			}
			// The host form is hidden only after the target form has been shown and brought to
			// front.
			ParentForm.Hide();
		}

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ProgressControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ProgressControl";
			this.Size = new System.Drawing.Size(245, 22);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
