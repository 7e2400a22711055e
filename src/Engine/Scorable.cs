using System;

namespace Sollevo.ProcessAssessmentTool.Engine {
	/// <summary>
	/// Base for anything that holds a nullable score; a null score means nothing is scored yet.
	/// </summary>
	public abstract class Scorable {
		private double? mScore = null;
		protected Scorable mParent; // ref to our parent, if any
		public event EventHandler<ScorableEventArgs> Changed;

		protected Scorable() {
		}

		public double? Score {
			get { return mScore; }
			// Every assignment notifies, even when the new score equals the old one.
			protected set {
				mScore = value;
				OnChange();
			}
		}

		public Scorable Parent {
			get { return mParent; }
		}

		public abstract void Calculate();

		/// <summary>
		/// Parent recalculates before listeners run, so handlers see the parent's updated score.
		/// </summary>
		public void OnChange() {
			// --- notify our parent, if any:
			if (Parent != null) Parent.Calculate();

			// --- notify any listeners:
			if (Changed != null)
				Changed(this, new ScorableEventArgs(this));
		}
	}
}
