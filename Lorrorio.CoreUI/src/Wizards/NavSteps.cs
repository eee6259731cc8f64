/*
 * Manages one level of a wizard's step tree and, at the root, the navigation state for the whole
 * tree. A NavStep may own a nested NavSteps through SubSteps, so levels link upward through
 * Parent.Parent and downward through SubSteps. Setting Current on the root resolves the request to
 * a leaf and fires BeforeNavigate on the levels involved, letting any handler cancel. If none
 * cancels, it records the new step in each level's mLocalCurrent from the target's level up to the
 * root, then fires AfterNavigate up the same chain. Attaching a step subscribes this collection to
 * the step's events so changes in nested levels reach the root.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Collections;

namespace Lorrorio.CoreUI.Wizards
{
  public class NavSteps
  {
    /// <summary>
    /// Explicit default step. It may sit in a nested collection because the setter checks it with
    /// the recursive Exists. When null, DefaultStep falls back to LocalFirst.
    /// </summary>
    NavStep mDefaultStep;
    /// <summary>
    /// The current step as this level last recorded it. zzOnNavigate writes it on each level from
    /// the target's collection up to the root, so at the root it is the wizard's current step.
    /// </summary>
    NavStep mLocalCurrent;
    /// <summary>
    /// Direct children only, in order and keyed by NavStep.Key. Nested steps live in each child's
    /// SubSteps.
    /// </summary>
    LinkedDictionary<NavStep> mSteps = new LinkedDictionary<NavStep>(); 

    public NavSteps(string title) 
    {
      this.Name = title;
    }

    public string Name { get; private set; }

    /// <summary>
    /// Counts the owning steps above this collection. The root is 0, and a collection held by a
    /// root step's SubSteps is 1.
    /// </summary>
    public int Level
    {
      get
      {
        int i = 0;
        NavSteps steps = this;
        while (steps.Parent != null)
        {
          i++;
          steps = steps.Parent.Parent;
          if (steps == null) break;
        }
        return i;
      }
    }




    public event EventHandler OnStepsChanged;

    /// <summary>
    /// Exceptions thrown by handlers are caught and passed to Messaging.DeveloperAlert, so a
    /// failing subscriber never breaks the add or remove that raised the event. The other raisers
    /// below follow the same pattern.
    /// </summary>
    void RaiseOnStepsChanged()
    {
      Log.TraceRaiseEvent(this, this.Name, "OnStepsChanged");

      try
      {
        if (OnStepsChanged != null)
        {
          OnStepsChanged(this, EventArgs.Empty);
        }
      }
      catch (Exception ex)
      {
        Messaging.DeveloperAlert(ex);
      }
    }




    public event EventHandler OnParentStepsChanged;

    void zzOnParentStepsChanged()
    {
      Log.TraceRaiseEvent(this, this.Name, "OnParentStepsChanged");

      try
      {
        if (OnParentStepsChanged != null)
        {
          OnParentStepsChanged(this, EventArgs.Empty);
        }
      }
      catch (Exception ex)
      {
        Messaging.DeveloperAlert(ex);
      }
    }




    public event NavStepEventHandler OnStepChanged;

    void RaiseOnStepChanged(object sender, NavStepEventArgs e)
    {
      zzNavStepEventHandler(OnStepChanged, "OnStepChanged", e.CurrentStep);
    }
 



    public event EventHandler<BooleanEventArgs> CanNavigateChanged;

    void zzOnCanNavigateChanged(bool canNavigate)
    {
      Log.TraceRaiseEvent(this, "CanNavigateChanged");

      try
      {
        if (CanNavigateChanged != null)
        {
          CanNavigateChanged(this, new BooleanEventArgs(canNavigate));
        }
      }
      catch (Exception ex)
      {
        Messaging.DeveloperAlert(ex);
      }
    }

 
    public event CancelNavStepEventHandler BeforeNavigate;

    /// <summary>
    /// Runs on whichever level zzExecuteOperation invokes it on, so Current and the handlers belong
    /// to that level. If a handler throws, the alert is raised and the Cancel value set so far is
    /// returned.
    /// </summary>
    bool zzBeforeNavigateIsCanceled(NavStep requested)
    {
      CancelNavStepEventArgs e = new CancelNavStepEventArgs(Current, requested, zzIsBackward(Current, requested));
      try
      {
        Log.TraceRaiseEvent(this, Name, "BeforeNavigate", e.TraceContext);
        if (BeforeNavigate == null) return e.Cancel;
        BeforeNavigate(this, e);
      }
      catch (Exception ex)
      {
        Messaging.DeveloperAlert(ex);
      }
      return e.Cancel;
    }

    /// <summary>
    /// Navigation counts as backward when the current step lies after the requested one.
    /// </summary>
    bool zzIsBackward(NavStep current, NavStep requested)
    {
      return NavSteps.IsAfter(current, requested);
    }



    public event NavStepEventHandler OnNavigate;

    /// <summary>
    /// Stores the new step before notifying, so OnNavigate handlers already see it as this level's
    /// LocalCurrent.
    /// </summary>
    void zzOnNavigate(NavStep newCurrent)
    {
      mLocalCurrent = newCurrent;
      zzNavStepEventHandler(OnNavigate, "OnNavigate", newCurrent);
    }

    void zzNavStepEventHandler(NavStepEventHandler handler, string handlerName, NavStep newCurrent)
    {
      try
      {            
        Log.TraceRaiseEvent(this, Name, handlerName, NavStep.GetName(newCurrent));
        if (handler != null)
        {
          handler(this, new NavStepEventArgs(newCurrent));
        }          
      }
      catch (Exception ex)
      {
        Messaging.DeveloperAlert(ex, new object[] { "event", handlerName });
      }
    }



    public event NavStepEventHandler AfterNavigate;

    /// <summary>
    /// Runs in the Current setter's finally block, so it fires even when the move was cancelled or
    /// threw.
    /// </summary>
    void zzAfterNavigate()
    {
      zzExecuteAfterNavigate(this.Current.Parent, this.Current);
    }

    /// <summary>
    /// Fires AfterNavigate on the given level, then on each enclosing level up to and including the
    /// root.
    /// </summary>
    void zzExecuteAfterNavigate(NavSteps navSteps, NavStep localCurrent)
    {
      zzExecuteOperation(navSteps, new NavStepOp(zzAfterNavigateHandler), localCurrent);
      if (!navSteps.IsRoot)
      {
        zzExecuteAfterNavigate(navSteps.Parent.Parent, localCurrent);
      }
    }

    void zzAfterNavigateHandler(NavStep step)
    {
      zzNavStepEventHandler(AfterNavigate, "AfterNavigate", step);
    }



    public void MovePrevious()
    {
      this.Current = this.Current.Previous;
    }

    public void MoveNext()
    {
      this.Current = this.Current.Next;
    }




    public NavStep Parent { get; internal set; }

    /// <summary>
    /// A collection counts as root when it has no owning step, or when that step belongs to no
    /// collection. Otherwise the walk climbs two links at a time.
    /// </summary>
    public NavSteps Root
    {
      get
      {  
        if (Parent == null) return this;
        if (Parent.Parent == null) return this;          
        return Parent.Parent.Root;
      }
    }

    public bool IsRoot
    {
      get { return this.Root == this; }
    }

    /// <summary>
    /// Delegates to the root, then descends through the first child at each level until it reaches
    /// a leaf. That leaf is the first page of the whole wizard.
    /// </summary>
    public NavStep First
    {
      get 
      {
        if (!this.IsRoot) return this.Root.First;
        return zzGetFirst(this.FirstSibling);
      }
    }

    NavStep zzGetFirst(NavStep step)
    {
      if  (step.IsLeaf) return step;
      return zzGetFirst(step.SubSteps.FirstSibling);
    }

    /// <summary>
    /// Mirrors First by descending through each level's last child.
    /// </summary>
    public NavStep Last
    {
      get 
      {
        if (!this.IsRoot) return this.Root.Last;
        return zzGetLast(this.LastSibling);
      }
    }


    NavStep zzGetLast(NavStep step)
    {
      if (step.IsLeaf) return step;
      return zzGetLast(step.SubSteps.LastSibling);
    }


    public NavStep FirstSibling {

      get 
      {
        return mSteps.First;
      }
    }


    public NavStep LastSibling {

      get 
      {
        return mSteps.Last;
      }
    }


    /// <summary>
    /// Setter: the step must be findable by key in this collection or any nested one. Otherwise the
    /// error is logged with MemberState and UnrecognizedIdentifierException is thrown.
    /// </summary>
    public NavStep DefaultStep
    {
      get 
      { 
        if (mDefaultStep == null)
        {
          return LocalFirst;
        }
        return mDefaultStep;
      }
      set 
      {
        string key = value.Key;
        if (!Exists(key))
        {
          UnrecognizedIdentifierException x = new UnrecognizedIdentifierException("Step " + key + " cannot be set as the default step because it is not a member of this collection.");
          Log.Exception(x, this.MemberState);
          throw x;
        }
        mDefaultStep = value;
      }
    }


    public int LocalItemCount
    {
      get { return mSteps.Count; }
    }

    internal bool LocalExists(string key)
    {
      return mSteps.Exists(key);
    }

    internal bool LocalExists(string key, out NavStep step)
    {
      return mSteps.Exists(key, out step);
    }



    /// <summary>
    /// The first leaf reached by descending through first children. Returns null when this
    /// collection is empty.
    /// </summary>
    public NavStep LocalFirst {

      get 
      {

        return zzFirstLeaf(mSteps.First);
      }
    }

    NavStep zzFirstLeaf(NavStep startFrom)
    {
      if (startFrom == null) return null;
      if (startFrom.IsLeaf) return startFrom;
      return startFrom.SubSteps.LocalFirst;
    }



    /// <summary>
    /// Counts leaves recursively. For example, a leaf A plus a step B whose SubSteps hold two
    /// leaves gives 1 + 2 = 3.
    /// </summary>
    public int Count
    {
      get
      {
        return zzGetStepCount(this);
      }
    }

    int zzGetStepCount(NavSteps steps)
    {
      int i = 0;
      foreach (NavStep step in steps)
      {
        NavSteps subSteps = step.SubSteps;
        if (subSteps == null)
        {
          i++;
          continue;
        }
        i += subSteps.Count;
      }
      return i;
    }

    public NavStep this[string key]
    {
      get
      {
        NavStep step;
        if (this.Exists(key, out step))
        {
          return step;
        }
        throw new KeyNotFoundException(zzKeyNotFoundMessage(key));
      }
    }

    public bool Exists(string key)
    {
      NavStep step;
      return this.Exists(key, out step);
    }

    /// <summary>
    /// Searches depth first, with zzDoNothing as the operation, so only the found step is produced.
    /// </summary>
    public bool Exists(string key, out NavStep step)
    {
      return RecursiveFindStepOperation(this, key, new NavStepOp(zzDoNothing), out step);
    }

    private void zzDoNothing(NavStep step)
    {
      // this is a dummy method           
    }

    public delegate void CancelNavStepEventHandler(object sender, CancelNavStepEventArgs e);
    public delegate void NavStepEventHandler(object sender, NavStepEventArgs e);
    delegate void NavStepOp(NavStep step);
    delegate bool NavStepBoolOp(NavStep step);

    bool RecursiveFindStepOperation(NavSteps steps, string key, NavStepBoolOp operation)
    {
      NavStep step;
      return RecursiveFindStepOperation(steps, key, operation.Method.Name, out step);
    }

    bool RecursiveFindStepOperation(NavSteps steps, string key, NavStepOp operation)
    {
      NavStep step;
      return RecursiveFindStepOperation(steps, key, operation.Method.Name, out step);
    }

    bool RecursiveFindStepOperation(NavSteps steps, string key, NavStepOp operation, out NavStep step)
    {
      return RecursiveFindStepOperation(steps, key, operation.Method.Name, out step);
    }

    /// <summary>
    /// Checks this level's keys before recursing into each child's SubSteps in order. The operation
    /// runs on the collection that actually holds the key, and its result becomes the return value.
    /// A null collection, as for a leaf, ends that branch with false.
    /// </summary>
    bool RecursiveFindStepOperation(NavSteps steps, string key, string methodName, out NavStep step)
    {
      step = null;
      if (steps == null) return false;
      if (steps.LocalExists(key, out step))
      {
        return zzExecuteOperation(steps, methodName, step);
      }
      foreach (NavStep localStep in steps)
      {
        if (RecursiveFindStepOperation(localStep.SubSteps, key, methodName, out step))
        {
          return true;
        }
      }
      return false;
    }

    bool zzExecuteOperation(NavSteps steps, Delegate operation, NavStep step)
    {
      return zzExecuteOperation(steps, operation.Method.Name, step);
    }

    bool zzExecuteOperation(NavSteps steps, NavStepOp operation, NavStep step)
    {
      return zzExecuteOperation(steps, operation.Method.Name, step);
    }

    /// <summary>
    /// Only the method's name is used. It is looked up as a private instance method on the target
    /// collection and invoked there, not on this instance. That is how events fire on other levels
    /// of the tree.
    /// </summary>
    bool zzExecuteOperation(NavSteps steps, string methodName, NavStep step)
    {
      Type stepsType = steps.GetType();
      MethodInfo methodInfo = stepsType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);
      // Methods returning bool pass their result through. Void methods always report true.
      if (methodInfo.ReturnType == typeof(bool))
      {
        return (bool)methodInfo.Invoke(steps, new object[] { step });
      }
      methodInfo.Invoke(steps, new object[] { step });
      return true;
    }


    public IEnumerator<NavStep> GetEnumerator()
    {
      return mSteps.GetEnumerator();
    }


    /// <summary>
    /// Falls back to DefaultStep until a navigation has recorded a step on this level.
    /// </summary>
    NavStep CurrentChild
    {
      get
      {
        if (mLocalCurrent == null) return DefaultStep;
        return mLocalCurrent;
      }  
    }

    public NavStep LocalCurrent
    {
      get 
      { 
        return mLocalCurrent; 
      }
    }

    /// <summary>
    /// Reads are forwarded to the root, because only the root's mLocalCurrent reflects the whole
    /// wizard. Setting the value already held as this level's LocalCurrent does nothing and fires
    /// no events.
    /// </summary>
    public NavStep Current
    {
      get
      {
        if (!this.IsRoot) return Root.Current;
        return CurrentChild;
      }
      set 
      {
        if (value == mLocalCurrent) return;
        try
        {
          zzTrySetCurrent(value);
        }
        finally
        {
          zzAfterNavigate();
        }
      }
    }

    /// <summary>
    /// Resolves the request to a leaf first, so handlers and listeners always see the actual page.
    /// A true result from the BeforeNavigate chain means cancelled, and the current step is then
    /// left unchanged. A null target skips BeforeNavigate and clears this level's LocalCurrent.
    /// </summary>
    void zzTrySetCurrent(NavStep requested)
    {      
      NavStep target = zzEnsureLeaf(requested);      
      if (target != null && zzExecuteBeforeNavigate(target.Parent, target)) return;      
      zzSetCurrent(target);
    }

    /// <summary>
    /// When the current step lives in a different collection from the target, that collection is
    /// asked first, so the page being left can veto the move. If it is the root, the flag stops the
    /// root from being asked a second time as the chain climbs.
    /// </summary>
    bool zzExecuteBeforeNavigate(NavSteps navSteps, NavStep target)
    {                                                       
      NavSteps stepsCurrent = this.Current.Parent;
      bool firedForRoot = false;      
      if (navSteps != stepsCurrent)
      {      
        if (zzExecuteOperation(stepsCurrent, new NavStepBoolOp(zzBeforeNavigateIsCanceled), target))
        {        
          return true;
        }
        firedForRoot = stepsCurrent.IsRoot;
      }      
      return zzExecuteBeforeNavigateEx(navSteps, target, firedForRoot);
    }

    /// <summary>
    /// Asks the target's collection, then each enclosing one up to the root, stopping at the first
    /// that cancels.
    /// </summary>
    bool zzExecuteBeforeNavigateEx(NavSteps navSteps, NavStep target, bool firedForRoot)
    {                                  
      if (navSteps.IsRoot && firedForRoot) {        
        return false;
      }      
      if (zzExecuteOperation(navSteps, new NavStepBoolOp(zzBeforeNavigateIsCanceled), target))
      {        
        return true;
      }      
      if (!navSteps.IsRoot && zzExecuteBeforeNavigateEx(navSteps.Parent.Parent, target, firedForRoot))
      {        
        return true;
      }      
      return false;
    }

    /// <summary>
    /// A non-leaf request is replaced by its SubSteps' DefaultStep. For example, choosing a section
    /// step lands on its default or first leaf.
    /// </summary>
    NavStep zzEnsureLeaf(NavStep requested)
    {
      if (requested == null) return null;
      if (!requested.IsLeaf)
      {
        return requested.SubSteps.DefaultStep;
      }
      return requested;
    }

    void zzSetCurrent(NavStep target)
    {
      if (target == null) {
        this.mLocalCurrent = null;
        return;
      }      
      zzExecuteOnNavigate(target.Parent, target);
    }

    /// <summary>
    /// Walks from the target's level up to the root so that every enclosing level records the same
    /// leaf in its LocalCurrent.
    /// </summary>
    void zzExecuteOnNavigate(NavSteps navSteps, NavStep target)
    {           
      zzExecuteOperation(navSteps, new NavStepOp(zzOnNavigate), target);
      if (!navSteps.IsRoot)
      {
        zzExecuteOnNavigate(navSteps.Parent.Parent, target);
      }
    }


    string zzKeyNotFoundMessage(string key)
    {
      return "Could not locate key '" + key + "' in any child collection.";
    }

    public NavStep GetCurrentOrDefaultStep()
    {
      if (this.Current == null) return this.DefaultStep;
      return this.Current;
    }


    public NavStep Add(string name, string description, bool enabled, Control control)
    {
      NavStep step = new NavStep(name, name, description, enabled, control);
      return Add(step);
    }


    public NavStep Add(string name, string description, bool enabled, Control control, NavSteps subSteps)
    {
      NavStep step = new NavStep(
        name, 
        name, 
        description,
        enabled,
        control,
        subSteps);

      return Add(step);
    }


    public NavStep Add(string name, string description, bool enabled, Control control, Control customControl)
    {
      NavStep step = new NavStep(name, name, description, enabled, control, customControl);

      return Add(step);      
    }


    public NavStep Add(NavStep step)
    {
      Log.Trace("Adding NavStep", step.Name, "to", this.Name);
      mSteps.Add(step);
      zzAttachStep(step);
      return step;      
    }

    public void InsertBefore(NavStep instance, NavStep before)
    {      
      mSteps.InsertBefore(instance, before);
      zzAttachStep(instance);            
    }


    public void InsertAfter(NavStep step, NavStep after)
    {      
      mSteps.InsertAfter(step, after);
      zzAttachStep(step);            
    }


    /// <summary>
    /// Sets the step's Parent, then subscribes this collection to its Changed and
    /// CanNavigateChanged events. A step with its own SubSteps also gets two-way wiring: its step
    /// and structure changes bubble up, and this collection's structure changes are pushed down as
    /// OnParentStepsChanged. Finally OnStepsChanged is raised.
    /// </summary>
    void zzAttachStep(NavStep step)
    {
      // show the child your bedroom
      step.Parent = this;
      step.Changed += this.StepChangedListener;
      step.CanNavigateChanged += this.CanNavigateChangedListener;      
      // do you have any brothers or sisters?
      NavSteps subSteps = step.SubSteps;      
      if (subSteps != null)
      {            
        // tell your little brother about our parents
        subSteps.OnStepChanged += this.RaiseOnStepChanged;
        subSteps.OnStepsChanged += this.StepsChangedListener;
        OnStepsChanged += subSteps.ParentStepsChangedListener;
        // Root is resolved here, at attach time, so the nested collection reports
        // CanNavigateChanged to whatever root exists at that moment.
        subSteps.CanNavigateChanged += subSteps.Root.CanNavigateChangedListener;
      }
      RaiseOnStepsChanged();    
    }



    /// <summary>
    /// Removes the step from this level only and raises OnStepsChanged.
    /// </summary>
    public void Remove(NavStep instance)
    {      
      Log.Trace("Removing", instance.Name);
      mSteps.Remove(instance);      
      RaiseOnStepsChanged();
    }


    /// <summary>
    /// Removes the siblings that follow the given step in this collection, then raises
    /// OnStepsChanged once.
    /// </summary>
    public void RemoveAfter(NavStep after)
    {
      Log.Trace("RemoveAfter", after.Name);
      for (NavStep step = after.NextSibling; step != null; step = step.NextSibling)
      {
        NavStep localStep = step;
        mSteps.Remove(localStep);
      }
      RaiseOnStepsChanged();
    }


    /// <summary>
    /// Compares steps that may sit in different collections. Siblings use NavStep.IsAfter.
    /// Otherwise the deeper side is replaced by its owning step until both share a collection. Any
    /// null step or unowned step gives false.
    /// </summary>
    public static bool IsAfter(NavStep item, NavStep compareTo)
    {
      if (item == null) return false;
      if (compareTo == null) return false;
      if (item.Parent == null) return false;
      if (compareTo.Parent == null) return false;
      if (item.Parent == compareTo.Parent)
      {
        return item.IsAfter(compareTo);
      }      
      if (item.Level < compareTo.Level)
      {
        return NavSteps.IsAfter(item, compareTo.Parent.Parent);
      }      
      return (item.Parent.Parent != null && NavSteps.IsAfter(item.Parent.Parent, compareTo));            
    }


    private void StepsChangedListener(object sender, EventArgs e)
    {
      RaiseOnStepsChanged();
    }

    void ParentStepsChangedListener(object sender, EventArgs e)
    {      
      zzOnParentStepsChanged();
    }


    void StepChangedListener(object sender, EventArgs e)
    {
      this.RaiseOnStepChanged(this, new NavStepEventArgs((NavStep)sender));
    }


    void CanNavigateChangedListener(object sender, BooleanEventArgs e)
    {      
      zzOnCanNavigateChanged(e.Value);
    }


    /// <summary>
    /// True when this level's recorded step comes after the first leaf of the whole wizard.
    /// </summary>
    public bool CanGoBack
    {
      get
      {
        if (mLocalCurrent == null) return false;
        return NavSteps.IsAfter(mLocalCurrent, this.First);
      }
    }



    /// <summary>
    /// Requires the recorded step to allow navigation and the wizard's last leaf to come after it.
    /// </summary>
    public bool CanGoNext
    {
      get 
      {
        if (mLocalCurrent == null) return false;
        if (!mLocalCurrent.CanNavigate) return false;
        return this.Last.IsAfter(mLocalCurrent);
      }
    }




    public NavStep LastEnabled
    {
      get 
      {
        return zzGetLastEnabled(this.Last);
      }
    }


    /// <summary>
    /// Walks backward from the last leaf through Previous until it finds an enabled step.
    /// </summary>
    NavStep zzGetLastEnabled(NavStep step)
    {
      if (step.IsEnabled) return step;
      return zzGetLastEnabled(step.Previous);
    }




    /// <summary>
    /// Next and Previous both read Current, so they are relative to the wizard's current step from
    /// any level.
    /// </summary>
    public NavStep Next
    {
      get 
      { 
        if (Current == null) return null;
        return Current.Next;
      }
    }

    public NavStep Previous
    {
      get
      {
        if (Current == null) return null;
        return Current.Previous;
      }
    }


    /// <summary>
    /// Whether the user can exit the wizard by clicking 
    /// the "Finish" button - assuming that they're on
    /// the last page when that button is available.
    /// </summary>
    public bool CanFinish { get; set; }


    /// <summary>
    /// Returns the Name property, or the string, 'null' if the instance is null.
    /// </summary>
    public static string GetName(NavSteps steps)
    {
      return (steps == null) ? "null" : steps.Name;
    }

    /// <summary>
    /// Name/value pairs used when logging exceptions, such as the DefaultStep setter's.
    /// </summary>
    public object[] MemberState
    {
      get
      {
        return new object[]
        {
          "Name", this.Name,
          "Level", this.Level,
          "CanFinish", this.CanFinish
        };
      }
    }


  }
}
