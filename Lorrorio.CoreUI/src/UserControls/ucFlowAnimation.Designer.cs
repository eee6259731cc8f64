using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls 
{
    public class ucFlowAnimation : UserControl
    {
        private const BufferedGraphics NO_MANAGED_BACK_BUFFER = null;
        private const float OBJECT_SIZE = 8;
        private List<FlowAnimationObject> mObjects = new List<FlowAnimationObject>();
        private ArrowDirection mDirection;
        private int mAddInterval = 0;
        private BufferedGraphicsContext mGraphicManager;
        private BufferedGraphics mManagedBackBuffer = null;
        private System.ComponentModel.IContainer components;
        private Timer timer1;

        public ucFlowAnimation()
        {
            Disposed += new EventHandler(UcFlowAnimation_Disposed);

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            // Setup flicker-free graphics
            mGraphicManager = new BufferedGraphicsContext();
            mGraphicManager.MaximumBuffer = new Size(Width + 1, Height + 1);
            using (Graphics targetGraphics = this.CreateGraphics())
            {
                mManagedBackBuffer = mGraphicManager.Allocate(targetGraphics, this.ClientRectangle);
            }
            mManagedBackBuffer.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            InitializeComponent();
            timer1.Enabled = Visible;
        }

        private void UcFlowAnimation_Disposed(object sender, EventArgs e)
        {
            if (mManagedBackBuffer != null)
                mManagedBackBuffer.Dispose();
        }

        public ArrowDirection Direction
        {
            get { return this.mDirection; }
            set { this.mDirection = value; }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                mManagedBackBuffer.Graphics.Clear(Color.White);
                zzDrawObjects(mManagedBackBuffer.Graphics);
                mManagedBackBuffer.Render(e.Graphics);
            }
            catch (Exception ex)
            {
                Messaging.DeveloperAlert(ex);
            }
        }

        private void zzDrawObjects(Graphics g)
        {
            if (!Visible) return;

            foreach (FlowAnimationObject e in mObjects)
            {
                // Ellipse
                RectangleF ellipse = new RectangleF(e.Location - 4, Height / 2 - 4, OBJECT_SIZE, OBJECT_SIZE);
                GraphicsPath gp = new GraphicsPath();
                gp.AddEllipse(ellipse);
                g.FillPath(Brushes.LightBlue, gp);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            if (mManagedBackBuffer != null)
                mManagedBackBuffer.Dispose();

            mGraphicManager.MaximumBuffer = new Size(Width + 1, Height + 1);
            using (Graphics targetGraphics = this.CreateGraphics())
            {
                mManagedBackBuffer = mGraphicManager.Allocate(targetGraphics, this.ClientRectangle);
            }
            Refresh();
        }

        private void ucFlowAnimation_VisibleChanged(object sender, EventArgs e)
        {
            timer1.Enabled = Visible;
            Refresh();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            zzMoveObjects();
            zzRemoveOutOfBoundsObjects();
            zzAddNewObjects();
            Refresh();
        }

        private void zzMoveObjects()
        {
            foreach (FlowAnimationObject obj in mObjects)
                obj.Move(mDirection);
        }

        private void zzRemoveOutOfBoundsObjects()
        {
            int i = 0;
            while (i < mObjects.Count)
            {
                if (mObjects[i].Location < 0 || mObjects[i].Location > Width)
                    mObjects.RemoveAt(i);
                else
                    i++;
            }
        }

        private void zzAddNewObjects()
        {
            if (mObjects.Count < 10 && mAddInterval == 0)
            {
                mAddInterval = 10;
                FlowAnimationObject obj = new FlowAnimationObject(mDirection == ArrowDirection.Right ? 0 : Width, 5);
                mObjects.Add(obj);
            }
            if (mAddInterval > 0) mAddInterval--;
        }
        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mManagedBackBuffer != null)
                    mManagedBackBuffer.Dispose();
                if (mGraphicManager != null)
                    mGraphicManager.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 20;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ucFlowAnimation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ucFlowAnimation";
            this.Size = new System.Drawing.Size(321, 130);
            this.VisibleChanged += new System.EventHandler(this.ucFlowAnimation_VisibleChanged);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
