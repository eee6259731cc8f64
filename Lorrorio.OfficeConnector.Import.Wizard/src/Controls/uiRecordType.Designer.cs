using System;

namespace Lorrorio.OC.Import.Wizard.Controls;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
internal partial class ucRecordType : System.Windows.Forms.UserControl
{

    // UserControl overrides dispose to clean up the component list.
    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components is not null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    internal delegate void DoubleClickEventHandler(object sender, System.EventArgs e);

    internal delegate void SelectionChangedEventHandler(object sender, System.EventArgs e);

    private DoubleClickEventHandler DoubleClickEvent;

    internal new event DoubleClickEventHandler DoubleClick
    {
        add
        {
            DoubleClickEventHandler DoubleClickEvent_delegate = DoubleClickEvent;
            DoubleClickEventHandler DoubleClickEvent_delegate_last_instance;
            do
            {
                DoubleClickEvent_delegate_last_instance = DoubleClickEvent_delegate;
                DoubleClickEvent_delegate = System.Threading.Interlocked.CompareExchange(ref DoubleClickEvent, (DoubleClickEventHandler)global::System.Delegate.Combine(DoubleClickEvent_delegate_last_instance, value), DoubleClickEvent_delegate_last_instance);
            }
            while (DoubleClickEvent_delegate != DoubleClickEvent_delegate_last_instance);
        }

        remove
        {
            DoubleClickEventHandler DoubleClickEvent_delegate = DoubleClickEvent;
            DoubleClickEventHandler DoubleClickEvent_delegate_last_instance;
            do
            {
                DoubleClickEvent_delegate_last_instance = DoubleClickEvent_delegate;
                DoubleClickEvent_delegate = System.Threading.Interlocked.CompareExchange(ref DoubleClickEvent, (DoubleClickEventHandler)global::System.Delegate.Remove(DoubleClickEvent_delegate_last_instance, value), DoubleClickEvent_delegate_last_instance);
            }
            while (DoubleClickEvent_delegate != DoubleClickEvent_delegate_last_instance);
        }
    }

    private SelectionChangedEventHandler SelectionChangedEvent;

    internal event SelectionChangedEventHandler SelectionChanged
    {
        add
        {
            SelectionChangedEventHandler SelectionChangedEvent_delegate = SelectionChangedEvent;
            SelectionChangedEventHandler SelectionChangedEvent_delegate_last_instance;
            do
            {
                SelectionChangedEvent_delegate_last_instance = SelectionChangedEvent_delegate;
                SelectionChangedEvent_delegate = System.Threading.Interlocked.CompareExchange(ref SelectionChangedEvent, (SelectionChangedEventHandler)global::System.Delegate.Combine(SelectionChangedEvent_delegate_last_instance, value), SelectionChangedEvent_delegate_last_instance);
            }
            while (SelectionChangedEvent_delegate != SelectionChangedEvent_delegate_last_instance);
        }

        remove
        {
            SelectionChangedEventHandler SelectionChangedEvent_delegate = SelectionChangedEvent;
            SelectionChangedEventHandler SelectionChangedEvent_delegate_last_instance;
            do
            {
                SelectionChangedEvent_delegate_last_instance = SelectionChangedEvent_delegate;
                SelectionChangedEvent_delegate = System.Threading.Interlocked.CompareExchange(ref SelectionChangedEvent, (SelectionChangedEventHandler)global::System.Delegate.Remove(SelectionChangedEvent_delegate_last_instance, value), SelectionChangedEvent_delegate_last_instance);
            }
            while (SelectionChangedEvent_delegate != SelectionChangedEvent_delegate_last_instance);
        }
    }

    // Required by the Windows Form Designer
    private System.ComponentModel.IContainer components;

    // NOTE: The following procedure is required by the Windows Form Designer
    // It can be modified using the Windows Form Designer.  
    // Do not modify it using the code editor.
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        ListView1 = new System.Windows.Forms.ListView();
        Timer1 = new System.Windows.Forms.Timer(components);
        SuspendLayout();
        // 
        // ListView1
        // 
        ListView1.HideSelection = false;
        ListView1.Location = new System.Drawing.Point(0, 0);
        ListView1.Margin = new System.Windows.Forms.Padding(0);
        ListView1.Name = "ListView1";
        ListView1.Size = new System.Drawing.Size(121, 97);
        ListView1.TabIndex = 0;
        ListView1.UseCompatibleStateImageBehavior = false;
        // 
        // uiRecordType
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(ListView1);
        Margin = new System.Windows.Forms.Padding(0);
        Name = "uiRecordType";
        ResumeLayout(false);
    }

    private System.Windows.Forms.ListView _ListView1;

    internal virtual System.Windows.Forms.ListView ListView1
    {
        get
        {
            return _ListView1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler doubleClickHandler = ListView1_DoubleClick;
            EventHandler selectedIndexChangedHandler = ListView1_SelectedIndexChanged;
            if (_ListView1 is not null)
            {
                _ListView1.DoubleClick -= doubleClickHandler;
                _ListView1.SelectedIndexChanged -= selectedIndexChangedHandler;
            }
            _ListView1 = value;
            if (_ListView1 is not null)
            {
                _ListView1.DoubleClick += doubleClickHandler;
                _ListView1.SelectedIndexChanged += selectedIndexChangedHandler;
            }
        }
    }

    private System.Windows.Forms.Timer _Timer1;

    internal virtual System.Windows.Forms.Timer Timer1
    {
        get
        {
            return _Timer1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            EventHandler tickHandler = Timer1_Tick;
            if (_Timer1 is not null)
            {
                _Timer1.Tick -= tickHandler;
            }
            _Timer1 = value;
            if (_Timer1 is not null)
            {
                _Timer1.Tick += tickHandler;
            }
        }
    }
}
