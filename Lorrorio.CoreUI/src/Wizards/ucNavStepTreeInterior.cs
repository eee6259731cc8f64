/*
 * Shows a wizard's steps as a vertical list of tree nodes, drawn first into an off-screen buffer
 * and then copied to the screen in one pass. Initialize builds one node per sibling step and
 * subscribes to the step collection's events, and each of those events triggers a repaint; a
 * steps-changed event also rebuilds the nodes. The mouse handlers use the same hit test to track
 * the hovered node and to make an enabled clicked step current. The constructor and OnResize both
 * size the back buffer to the client area, so painting and the node widths follow the control's
 * size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Lorrorio.CoreUI.Wizards
{
	/// <summary>
	/// ucNavStepTree class.
	/// </summary>
	internal class ucNavStepTree : UserControl
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public ucNavStepTree()
		{
			this.Disposed += UcNavStepTree_Disposed;
			// With UserPaint and AllPaintingInWmPaint, background erasing and painting both run
			// through the overrides below, which draw into the back buffer and so avoid flicker.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			mGraphicManager = new BufferedGraphicsContext();
			// The limit is one pixel larger than the control in each direction, so the buffer
			// allocated below stays within it.
			mGraphicManager.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
			using (Graphics targetGraphics = this.CreateGraphics())
			{
				// The buffer matches the client rectangle at construction time; OnResize replaces
				// it whenever the size changes.
				mManagedBackBuffer = mGraphicManager.Allocate(targetGraphics, this.ClientRectangle);
			}
			mManagedBackBuffer.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			InitializeComponent();
		}
		#endregion Constructors

		#region Public Members
		/// <summary> Sets whether the user control should display tree node icons </summary>
		internal bool ShowTreeNodes { get; set; }

		/// <summary> Initializes the user control with the states in the parameter's linked list </summary>
		public void Initialize(NavSteps steps)
		{
			Core.Log.Trace("steps", NavSteps.GetName(steps));

			mSteps = steps;
			// Nodes start at the top edge and are indented by the style's padding.
			zzAddSteps(steps, 0, mStyle.ControlPadding);
			mSteps.OnNavigate += MSteps_OnNavigate;
			mSteps.OnStepChanged += MSteps_OnStepChanged;
			mSteps.OnStepsChanged += MSteps_OnStepsChanged;
		}
		#endregion Public Members

		#region Private Members
		/// <summary>
		/// Sets controls on layout defined by the parameter NavSteps object
		/// </summary>
		/// <param name="steps">The steps to lay out as tree nodes</param>
		private void zzAddSteps(NavSteps steps, int top, int indent)
		{
			// A new list replaces the old nodes, so rebuilding after steps change leaves no stale
			// nodes in hit tests or painting.
			mNodes = new List<NavStepTreeNode>();
			for (NavStep navStep = steps.FirstSibling; navStep != null; navStep = navStep.NextSibling)
			{
				// For example, with Width 200 and padding 8, each node starts at x 8 and is 184
				// wide; each next node starts below the previous one.
				NavStepTreeNode node = new NavStepTreeNode(navStep, mStyle, new Point(indent, top), (this.Width - indent - mStyle.ControlPadding), true, ShowTreeNodes);
				top += node.Size.Height;
				mNodes.Add(node);
			}
			// For example, three nodes 24 high give top 72 and a Height of 73; changing Height
			// also runs OnResize, which reallocates the buffer.
			this.Height = top + 1;
		}

		private NavStepTreeNode mHoverNode;
		private NavSteps mSteps;

		/// <summary> Will be used when enhanced graphic mode is unsupported or disabled in code </summary>
		private const BufferedGraphics NO_MANAGED_BACK_BUFFER = null;
		/// <summary> If managed graphics are enabled</summary>
		private BufferedGraphicsContext mGraphicManager = null;
		private BufferedGraphics mManagedBackBuffer = NO_MANAGED_BACK_BUFFER;

		#endregion Private Members

		#region Protected Members

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// no call to base method
			mManagedBackBuffer.Graphics.Clear(Color.White);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				// Clearing first removes the previous frame; nodes are drawn in list order and the
				// finished frame is copied to the screen in one call.
				mManagedBackBuffer.Graphics.Clear(Color.White);
				foreach (NavStepTreeNode node in mNodes)
					node.Draw(mManagedBackBuffer.Graphics);
				mManagedBackBuffer.Render(e.Graphics);
			}
			catch (Exception ex)
			{
				// An exception while painting is reported here instead of escaping the paint
				// cycle.
				Messaging.DeveloperAlert(ex);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			if (this.mManagedBackBuffer != NO_MANAGED_BACK_BUFFER)
				this.mManagedBackBuffer.Dispose();

			mGraphicManager.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
			using (Graphics targetGraphics = this.CreateGraphics())
			{
				mManagedBackBuffer = mGraphicManager.Allocate(targetGraphics, this.ClientRectangle);
			}
			// Width minus twice the padding matches the width zzAddSteps gives when the indent
			// equals the padding.
			foreach (NavStepTreeNode node in mNodes) node.Size = new Size(this.Width - 2 * mStyle.ControlPadding, node.Size.Height);
			this.Refresh();
		}
		#endregion Protected Members

		#region MSteps Events
		private void MSteps_OnNavigate(object sender, NavStepEventArgs e)
		{
			this.Refresh();
		}

		private void MSteps_OnStepsChanged(object sender, EventArgs e)
		{
			zzAddSteps(mSteps, 0, mStyle.ControlPadding);
			this.Refresh();
		}

		private void MSteps_OnStepChanged(object sender, NavStepEventArgs e)
		{
			this.Refresh();
		}

		/// <summary>
		/// Disposing delagate
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void UcNavStepTree_Disposed(object sender, EventArgs e)
		{
			if (this.mManagedBackBuffer != NO_MANAGED_BACK_BUFFER)
				this.mManagedBackBuffer.Dispose();
		}

		#endregion MSteps Events

		#region Style Property
		public NavStepStyle Style;
		#endregion Style Property

		#region Mouse Event Handlers
		protected override void OnMouseClick(MouseEventArgs e)
		{
			Core.Log.TraceConsumeEvent(Name, "OnMouseClick");
			NavStepTreeNode node = zzGetNodeAtLocation(e.X, e.Y);
			// The null-conditional chain means a click on empty space passes null to the
			// conversion instead of throwing.
			if (Core.Utility.Cast.ToBool(node?.Step?.IsEnabled))
				mSteps.Current = node.Step;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			NavStepTreeNode node = zzGetNodeAtLocation(e.X, e.Y);
			// A repaint happens only when the hovered node changes, not on every mouse move.
			if (node == mHoverNode) return;
			if (mHoverNode != null) mHoverNode.Hover = false;
			mHoverNode = node;
			if (mHoverNode != null) mHoverNode.Hover = true;
			this.Refresh();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (mHoverNode == null) return;
			mHoverNode.Hover = false;
			mHoverNode = null;
			this.Refresh();
		}

		private NavStepTreeNode zzGetNodeAtLocation(int x, int y)
		{
			foreach (NavStepTreeNode node in mNodes)
			{
				// Each node runs its own hit test and may return a different node than itself; the
				// first hit in list order wins.
				NavStepTreeNode nodeHit = node.GetNodeAtLocation(x, y);
				if (nodeHit != null) return nodeHit;
			}
			return null;
		}
		#endregion Mouse Event Handlers

		#region Private Fields
		private NavStepStyle mStyle = NavStepStyle.Default;
		private List<NavStepTreeNode> mNodes = new List<NavStepTreeNode>();
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion Private Fields

		#region Protected Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// The buffer is disposed before the context that allocated it.
				if (this.mManagedBackBuffer != NO_MANAGED_BACK_BUFFER)
					this.mManagedBackBuffer.Dispose();

				if (mGraphicManager != null)
					mGraphicManager.Dispose();

				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Protected Methods

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ucNavStepTreeInterior
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Name = "ucNavStepTreeInterior";
			this.Size = new System.Drawing.Size(184, 217);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
