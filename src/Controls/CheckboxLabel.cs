using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BitrateTool.Controls
{
    /// <summary>
    /// Contains a custon control that is a combination of a checkbox and a label 
    /// </summary>
    public class CheckboxLabel : Control
    {
        /// <summary>
        /// The checkbox and label come from the control template; both stay null until
        /// OnApplyTemplate runs.
        /// </summary>
        public CheckBox _checkBox;
        private Label _label;

        /// <summary>
        /// The style of the label. This can be used for example to setup the textstyle of the control
        /// </summary>
        public Style labelStyle
        {
            get { return (Style)GetValue(labelStyleProperty); }
            set { SetValue(labelStyleProperty, value); }
        }
        
        /// <summary>
        /// Controls whether the checkbox should be checked
        /// </summary>
        public bool isCheckboxChecked
        {
            get { return (bool)GetValue(isCheckboxCheckedProperty); }
            set { SetValue(isCheckboxCheckedProperty, value); }
        }
        
        /// <summary>
        /// The text that should be dispayed beside the checkbox
        /// </summary>
        public string checkboxText
        {
            get { return (string)GetValue(checkboxTextProperty); }
            set { SetValue(checkboxTextProperty, value); }
        }
        
        /// <summary>
        /// Controls whether the checkbox is enabled
        /// </summary>
        public bool isCheckboxEnabled
        {
            get { return (bool)GetValue(isCheckboxEnabledProperty); }
            set { SetValue(isCheckboxEnabledProperty, value); }
        }

        public static readonly DependencyProperty labelStyleProperty =
            DependencyProperty.Register("labelStyle", typeof(System.Windows.Style), typeof(CheckboxLabel),
                new PropertyMetadata(null));

        public static readonly DependencyProperty isCheckboxCheckedProperty =
            DependencyProperty.Register("isCheckboxChecked", typeof(bool), typeof(CheckboxLabel),
                new PropertyMetadata(false));
        
        public static readonly DependencyProperty checkboxTextProperty =
            DependencyProperty.Register("checkboxText", typeof(string), typeof(CheckboxLabel),
                new PropertyMetadata(""));
        
        public static readonly DependencyProperty isCheckboxEnabledProperty =
            DependencyProperty.Register("isCheckboxEnabled", typeof(bool), typeof(CheckboxLabel),
                new PropertyMetadata(false));

        public event EventHandler CheckAllCheckBoxesState;

        static CheckboxLabel()
        {
            // Points the default style key at this type, so the template must be defined in a
            // theme style keyed to CheckboxLabel.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckboxLabel), new FrameworkPropertyMetadata(typeof(CheckboxLabel)));
            // The outer control never takes focus, so keyboard focus goes to the inner checkbox.
            FocusableProperty.OverrideMetadata(typeof(CheckboxLabel), new FrameworkPropertyMetadata(false));
        }

        public override void OnApplyTemplate()
        {
            
            // The template must name its parts "chbFrequencies" and "label". If either is missing,
            // an exception is thrown.
            _checkBox = GetTemplateChild("chbFrequencies") as CheckBox;
            _label = GetTemplateChild("label") as Label;
            

            if (_checkBox == null || _label == null)
                throw new NullReferenceException();
            
            
            // Handlers are attached each time the template is applied. Re-applying the same
            // template parts would attach them a second time.
            _checkBox.Click += onCheckbox_Checked;
            _label.PreviewMouseDown += OnMouseDown_Label;
        }

        /// <summary>
        /// Raises the CheckAllCheckBoxesState event, if there is at least one event handler attached
        /// </summary>
        protected virtual void OnCheckAllCheckBoxesState()
        {
            CheckAllCheckBoxesState?.Invoke(this, EventArgs.Empty);
        }

        private void OnMouseDown_Label(object sender, MouseEventArgs e)
        {
            if (!isCheckboxEnabled)
                return;
            
             // A null (indeterminate) state becomes unchecked; otherwise the value is inverted, so
             // a click on the label toggles the box.
             _checkBox.IsChecked = _checkBox.IsChecked.HasValue && !_checkBox.IsChecked.Value;
             // The bound property is toggled independently of the checkbox, so it is correct only
             // while the two start out in step.
             isCheckboxChecked = !isCheckboxChecked;
             OnCheckAllCheckBoxesState();
        }

       private void onCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            if (!isCheckboxEnabled)
                return;
            
            // Click fires after the checkbox has changed itself, so only the dependency property
            // needs to be toggled here.
            isCheckboxChecked = !isCheckboxChecked;
            OnCheckAllCheckBoxesState();
        }
    }
}
