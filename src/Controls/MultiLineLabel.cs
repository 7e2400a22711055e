using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sollevo.ProcessAssessmentTool.Controls
{
    /// <summary>
    /// Label wrapper whose height follows the wrapped text at its current width.
    /// </summary>
    public class MultiLineLabel : System.Windows.Forms.UserControl
    {
		private System.Windows.Forms.Label InnerText;
		private System.ComponentModel.IContainer components = null;
		
		private bool isResizing = false;

		public MultiLineLabel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// attach events to handlers
			Resize += new EventHandler(MultiLineLabel_Resize);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.InnerText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// InnerText
			// 
			this.InnerText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.InnerText.Location = new System.Drawing.Point(0, 0);
			this.InnerText.Name = "InnerText";
			this.InnerText.Size = new System.Drawing.Size(150, 150);
			this.InnerText.TabIndex = 0;
			this.InnerText.Text = "label1";
			this.InnerText.UseCompatibleTextRendering = true;
			this.InnerText.Click += new System.EventHandler(this.InnerText_Click);
			// 
			// MultiLineLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.InnerText);
			this.Name = "MultiLineLabel";
			this.ResumeLayout(false);
		}
		#endregion

		#region basic overrides
		public override string Text
		{
			get { return InnerText.Text; }
			set
			{
				// value must not be null. Carriage returns are dropped so only newlines break
				// lines, and the height is recomputed at once.
				InnerText.Text = value.Trim().Replace("\r", "");
				MultiLineLabel_Resize(this, new EventArgs());
			}
		}
		#endregion

		private void MultiLineLabel_Resize(object sender, EventArgs e)
		{
			// Setting Height raises Resize again, and this flag stops that re-entry.
			if (isResizing) return; // no recursive call
			isResizing = true;

			int width = InnerText.ClientSize.Width;
			int charsFitted, linesFilled;
			Font f = InnerText.Font;
			Graphics g = Graphics.FromHwnd(InnerText.Handle);
			// A label shows "&&" as a single "&", so the text is measured that way.
			SizeF stringSize = g.MeasureString(InnerText.Text.Replace("&&", "&"), f,
				new SizeF(width, float.MaxValue), null, out charsFitted, out linesFilled);

			// Resize the control to fit the text
			Height = (int)Math.Ceiling(stringSize.Height);
			g.Dispose();

			isResizing = false;
		}

		private void InnerText_Click(object sender, EventArgs e)
		{

		}
	}
}
