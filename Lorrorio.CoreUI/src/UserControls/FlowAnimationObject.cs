/*
 * Moves a point along one axis by its current speed on each Move call, then changes that speed: it
 * shrinks by 7.5% per move until it falls below 1, after which it grows by 7.5% per move.
 */
using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls
{
    internal class FlowAnimationObject
    {
        #region Constructor ------------------------------------------------
        internal FlowAnimationObject(float location, float velocity)
        {
            this.Location = location;
            this.Velocity = velocity;
            this.Accelerating = false;
        }
        #endregion Constructor ---------------------------------------------

        #region Properties ------------------------------------------------
        internal bool Accelerating { get; set; }
        internal float Location { get; set; }
        internal float Velocity { get; set; }
        #endregion Properties ---------------------------------------------

        #region Public Methods ------------------------------------------------
        internal void Move(ArrowDirection direction)
        {
            // Only Right increases Location; every other ArrowDirection, including Up and Down,
            // decreases it.
            if (direction == ArrowDirection.Right)
                this.Location = Location + Velocity;
            else
                this.Location = Location - Velocity;
            // Speed changes after the position update, so each step moves by the previous speed.
            zzAccelerate();
        }
        #endregion Public Methods -----------------------------------------

        #region Private Methods ------------------------------------------------
        private void zzAccelerate()
        {
            if (this.Accelerating)
                this.Velocity = Velocity * 1.075f;
            else
                this.Velocity = Velocity * 0.925f;
            // Nothing ever clears this flag, so speed grows without limit. A starting speed of 5
            // drops below 1 after 21 moves.
            if (this.Velocity < 1)
                this.Accelerating = true;
        }
        #endregion Private Methods -----------------------------------------

    }
}
