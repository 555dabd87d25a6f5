// Stand-in for the host program's WPF editor base (AutoMate.Triggers.UI.WPF): the control every trigger
// editor derives from, with the binder it edits, the events the host raises through its pane, and the
// validation marks the editors put on their controls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoMate.Triggers.UI.WPF
{
    public class TriggerEditor : UserControl
    {
        private IBinder m_DataBinder;

        /// <summary>
        /// The binder being edited, which is also the DataContext of the editor's bindings. It is set
        /// before the DataContext, since selection handlers read it as soon as the bindings move.
        /// </summary>
        public IBinder DataBinder
        {
            get { return m_DataBinder; }
            set
            {
                m_DataBinder = value;
                DataContext = value;
            }
        }

        public event TriggerChangedEventHandler TriggerChanged;
        public event TriggerChangingEventHandler TriggerChanging;
        public event TriggerValidatingEventHandler TriggerValidating;
        public event EventHandler EditorDestroying;
        public event TriggerUIErrorEventHandler UIError;

        /// <summary>Returns the condition; when it is false the control shows the message and takes the focus.</summary>
        protected bool Validate(Control control, bool condition, string message)
        {
            if (!condition)
            {
                ValidationMark.Show(control, message);
                control.Focus();
            }

            return condition;
        }

        /// <summary>As Validate, for plain WPF elements, whose mark stays until ClearPlainValidation.</summary>
        protected bool ValidatePlain(FrameworkElement element, bool condition, string message)
        {
            if (!condition)
                ValidationMark.Show(element, message);

            return condition;
        }

        protected void ClearPlainValidation(FrameworkElement element)
        {
            ValidationMark.Clear(element);
        }

        protected void RaiseUIErrorEventHandler(Exception ex)
        {
            if (UIError != null)
                UIError(this, new TriggerUIErrorEventArgs { Error = ex });
        }

        internal void Load(IBinder binder)
        {
            DataBinder = binder;
            if (TriggerChanged != null)
                TriggerChanged(this, new TriggerChangedEventArgs { Binder = binder });
        }

        internal bool Commit()
        {
            var validating = new TriggerValidatingEventArgs { Binder = DataBinder, IsValid = true };
            if (TriggerValidating != null)
                TriggerValidating(this, validating);

            if (validating.IsValid && TriggerChanging != null)
                TriggerChanging(this, new TriggerChangingEventArgs { Binder = DataBinder });

            return validating.IsValid;
        }

        internal void Destroy()
        {
            if (EditorDestroying != null)
                EditorDestroying(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A failed check shown on an element: its message as the tool tip and, on a control, a red border.
    /// Each collapsed expander around the element is opened, so the mark can be seen and take the focus.
    /// </summary>
    internal static class ValidationMark
    {
        public static void Show(FrameworkElement element, string message)
        {
            element.ToolTip = message;
            if (element is Control control)
                control.BorderBrush = Brushes.Red;

            for (DependencyObject parent = element; parent != null;
                 parent = LogicalTreeHelper.GetParent(parent) ?? (parent is Visual ? VisualTreeHelper.GetParent(parent) : null))
            {
                if (parent is Expander expander)
                    expander.IsExpanded = true;
            }

            // Lays the opened content out now, so the focus that follows reaches a visible control.
            element.UpdateLayout();
        }

        public static void Clear(FrameworkElement element)
        {
            element.ClearValue(FrameworkElement.ToolTipProperty);
            element.ClearValue(Control.BorderBrushProperty);
        }
    }
}
