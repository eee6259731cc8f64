using System;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Collections;

namespace Lorrorio.CoreUI.Wizards
{
    /// <summary>
    /// One step of a wizard. The sibling links come from the LinkedDictionary inside the owning
    /// NavSteps; Next and Previous walk the leaves in order across every nesting level.
    /// </summary>
    public class NavStep : LinkedDictionaryItem
    {
        bool mIsEnabled = true;
        bool mCanNavigate = true;

        public NavStep()
        {
        }

        public NavStep(string name, string key, string description, bool enabled, Control clientUI)
        {
            Name = name;
            Key = key;
            Description = description;
            mIsEnabled = enabled;
            ClientUI = clientUI;
        }

        public NavStep(string name, string key, string description, bool enabled, Control clientUI, NavSteps subSteps)
            : this(name, key, description, enabled, clientUI)
        {
            SubSteps = subSteps;
            if (subSteps != null) subSteps.Parent = this;
        }

        public NavStep(string name, string key, string description, bool enabled, Control clientUI, Control customControl)
            : this(name, key, description, enabled, clientUI)
        {
            CustomControl = customControl;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public Control ClientUI { get; private set; }
        public Control CustomControl { get; private set; }
        public NavSteps SubSteps { get; private set; }

        /// <summary> The collection holding this step; set when the step is added to it. </summary>
        public new NavSteps Parent { get; internal set; }

        public bool IsLeaf
        {
            get { return SubSteps == null; }
        }

        public int Level
        {
            get { return (Parent == null) ? 0 : Parent.Level; }
        }

        public NavStep NextSibling
        {
            get { return (NavStep)base.Next; }
        }

        NavStep PreviousSibling
        {
            get { return (NavStep)base.Previous; }
        }

        public bool IsFirst
        {
            get { return PreviousSibling == null; }
        }

        public bool IsLastLocal
        {
            get { return NextSibling == null; }
        }

        /// <summary>
        /// The next leaf: the first leaf of the next sibling, or of the next sibling of the nearest
        /// owning step that has one. Null after the last leaf.
        /// </summary>
        public new NavStep Next
        {
            get
            {
                NavStep step = this;
                while (step.NextSibling == null)
                {
                    step = step.Parent?.Parent;
                    if (step == null) return null;
                }
                return zzFirstLeaf(step.NextSibling);
            }
        }

        public new NavStep Previous
        {
            get
            {
                NavStep step = this;
                while (step.PreviousSibling == null)
                {
                    step = step.Parent?.Parent;
                    if (step == null) return null;
                }
                return zzLastLeaf(step.PreviousSibling);
            }
        }

        static NavStep zzFirstLeaf(NavStep step)
        {
            if (step.IsLeaf || step.SubSteps.FirstSibling == null) return step;
            return zzFirstLeaf(step.SubSteps.FirstSibling);
        }

        static NavStep zzLastLeaf(NavStep step)
        {
            if (step.IsLeaf || step.SubSteps.LastSibling == null) return step;
            return zzLastLeaf(step.SubSteps.LastSibling);
        }

        /// <summary>
        /// Siblings are compared by their links; steps at other levels through NavSteps.IsAfter.
        /// </summary>
        public bool IsAfter(NavStep compareTo)
        {
            if (compareTo == null || Parent == null || Parent != compareTo.Parent) return NavSteps.IsAfter(this, compareTo);
            return base.IsAfter(compareTo);
        }

        /// <summary> This step is the wizard's current step. </summary>
        public bool IsSelected
        {
            get { return Parent != null && Parent.Current == this; }
        }

        /// <summary> The current step is this step or lies somewhere beneath it. </summary>
        public bool IsAnySelected
        {
            get
            {
                for (NavStep step = Parent?.Current; step != null; step = step.Parent?.Parent)
                {
                    if (step == this) return true;
                }
                return false;
            }
        }

        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set
            {
                if (mIsEnabled == value) return;
                mIsEnabled = value;
                zzOnChanged();
            }
        }

        /// <summary> False keeps the wizard from moving on past this step (Next is disabled). </summary>
        public bool CanNavigate
        {
            get { return mCanNavigate; }
            set
            {
                if (mCanNavigate == value) return;
                mCanNavigate = value;
                Log.TraceRaiseEvent(this, Name, "CanNavigateChanged");
                CanNavigateChanged?.Invoke(this, new BooleanEventArgs(value));
            }
        }

        public event EventHandler Changed;
        public event EventHandler<BooleanEventArgs> CanNavigateChanged;

        void zzOnChanged()
        {
            Log.TraceRaiseEvent(this, Name, "Changed");
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the Name property, or the string, 'null' if the instance is null.
        /// </summary>
        public static string GetName(NavStep step)
        {
            return (step == null) ? "null" : step.Name;
        }
    }
}
