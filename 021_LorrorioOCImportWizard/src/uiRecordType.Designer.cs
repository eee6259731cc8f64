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
            DoubleClickEventHandler DoubleClickLorrorio = DoubleClickEvent;
            DoubleClickEventHandler DoubleClickEvent2;
            do
            {
                DoubleClickEvent2 = DoubleClickLorrorio;
                DoubleClickLorrorio = System.Threading.Interlocked.CompareExchange(ref DoubleClickEvent, (DoubleClickEventHandler)global::System.Delegate.Combine(DoubleClickEvent2, value), DoubleClickEvent2);
            }
            while (DoubleClickLorrorio != DoubleClickEvent2);
        }

        remove
        {
            DoubleClickEventHandler DoubleClickLorrorio = DoubleClickEvent;
            DoubleClickEventHandler DoubleClickEvent2;
            do
            {
                DoubleClickEvent2 = DoubleClickLorrorio;
                DoubleClickLorrorio = System.Threading.Interlocked.CompareExchange(ref DoubleClickEvent, (DoubleClickEventHandler)global::System.Delegate.Remove(DoubleClickEvent2, value), DoubleClickEvent2);
            }
            while (DoubleClickLorrorio != DoubleClickEvent2);
        }
    }

    private SelectionChangedEventHandler SelectionChangedEvent;

    internal event SelectionChangedEventHandler SelectionChanged
    {
        add
        {
            SelectionChangedEventHandler SelectionChangedLorrorio = SelectionChangedEvent;
            SelectionChangedEventHandler SelectionChangedEvent2;
            do
            {
                SelectionChangedEvent2 = SelectionChangedLorrorio;
                SelectionChangedLorrorio = System.Threading.Interlocked.CompareExchange(ref SelectionChangedEvent, (SelectionChangedEventHandler)global::System.Delegate.Combine(SelectionChangedEvent2, value), SelectionChangedEvent2);
            }
            while (SelectionChangedLorrorio != SelectionChangedEvent2);
        }

        remove
        {
            SelectionChangedEventHandler SelectionChangedLorrorio = SelectionChangedEvent;
            SelectionChangedEventHandler SelectionChangedEvent2;
            do
            {
                SelectionChangedEvent2 = SelectionChangedLorrorio;
                SelectionChangedLorrorio = System.Threading.Interlocked.CompareExchange(ref SelectionChangedEvent, (SelectionChangedEventHandler)global::System.Delegate.Remove(SelectionChangedEvent2, value), SelectionChangedEvent2);
            }
            while (SelectionChangedLorrorio != SelectionChangedEvent2);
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
