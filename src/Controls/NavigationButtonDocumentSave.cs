/*
 * Lookless WPF control that wraps a templated Button named navigationButtonDocumentSave, forwards
 * its Click and recolours an icon brush. OnApplyTemplate finds the inner Button and hooks its
 * pointer and focus events, so nothing reacts until a template has been applied. Entering or
 * focusing sets iconColor to a fixed RGB (200, 30, 60) brush. Leaving or losing focus sets a fixed
 * RGB (205, 205, 205) brush, with no resource lookup and no reverse switch.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BitrateTool.Controls
{
    public class NavigationButtonDocumentSave : System.Windows.Controls.Control
    {
        /// <summary>
        /// Assigned in OnApplyTemplate; it is the source of every event this control handles.
        /// </summary>
        private Button _navigationButtonDocumentSave;

        public static readonly DependencyProperty buttonStyleProperty = DependencyProperty.Register("buttonStyle", typeof(Style), typeof(NavigationButtonDocumentSave), new PropertyMetadata(null));

        public static readonly DependencyProperty iconColorProperty = DependencyProperty.Register("iconColor", typeof(SolidColorBrush), typeof(NavigationButtonDocumentSave), new PropertyMetadata(null));
        public static readonly DependencyProperty isButtonEnabledProperty = DependencyProperty.Register("isButtonEnabled", typeof(bool), typeof(NavigationButtonDocumentSave), new PropertyMetadata(false));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(NavigationButtonDocumentSave), new PropertyMetadata(null));

        public event EventHandler<RoutedEventArgs> Click;

        static NavigationButtonDocumentSave()
        {
            // The default style keyed by this type supplies the template that must contain the
            // inner Button.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationButtonDocumentSave), new FrameworkPropertyMetadata(typeof(NavigationButtonDocumentSave)));
            // Keeps tab focus off the wrapper, so only the inner Button raises the focus events
            // used below.
            FocusableProperty.OverrideMetadata(typeof(NavigationButtonDocumentSave), new FrameworkPropertyMetadata(false));
        }

        public override void OnApplyTemplate()
        {
            _navigationButtonDocumentSave = GetTemplateChild("navigationButtonDocumentSave") as Button;
            // Throws if the template has no Button with this exact name, so renaming it in the
            // style breaks the control when the template is applied.
            if (_navigationButtonDocumentSave == null)
            {
                throw new NullReferenceException();
            }

            // Click is raised with the inner Button as sender, not this control.
            _navigationButtonDocumentSave.Click += (s, e) => Click?.Invoke(s, e);
            // Handlers go to the Button found during this template application; a later template
            // brings a new Button, which receives its own subscriptions.
            _navigationButtonDocumentSave.MouseEnter += OnMouseEnter_NavigationButton;
            _navigationButtonDocumentSave.MouseLeave += OnMouseLeave_NavigationButton;
            _navigationButtonDocumentSave.GotFocus += OnGotFocus_NavigationButton;
            _navigationButtonDocumentSave.LostFocus += OnLostFocus_NavigationButton;
        }
        public Style buttonStyle
        {
            get { return (Style)GetValue(buttonStyleProperty); }
            set { SetValue(buttonStyleProperty, value); }
        }

        public SolidColorBrush iconColor
        {
            get { return (SolidColorBrush)GetValue(iconColorProperty); }
            set { SetValue(iconColorProperty, value); }
        }

        public bool isButtonEnabled
        {
            get { return (bool)GetValue(isButtonEnabledProperty); }
            set { SetValue(isButtonEnabledProperty, value); }
        }
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private void OnMouseEnter_NavigationButton(object sender, MouseEventArgs e)
        {
            // The hover brush is rebuilt on every entry, so iconColor holds a new instance each
            // time.
            iconColor = new SolidColorBrush(Color.FromRgb(200, 30, 60));
        }

        private void OnMouseLeave_NavigationButton(object sender, MouseEventArgs e)
        {
            // The resting brush is restored on leave regardless of focus, so a focused button
            // loses its hover colour when the pointer leaves.
            iconColor = new SolidColorBrush(Color.FromRgb(205, 205, 205));
        }

        private void OnLostFocus_NavigationButton(object sender, RoutedEventArgs e)
        {
            // Uses the same resting brush as mouse leave, so the pointer and keyboard paths end in
            // the same colour.
            iconColor = new SolidColorBrush(Color.FromRgb(205, 205, 205));
        }

        private void OnGotFocus_NavigationButton(object sender, RoutedEventArgs e)
        {
            iconColor = new SolidColorBrush(Color.FromRgb(200, 30, 60));
        }
    }
}
