/*
 * Lookless WPF control that wraps a templated Button named navigationButtonDocument and
 * republishes its Click as this control's Click event. Pointer and focus events on that Button
 * switch iconColor between a fixed RGB (200, 30, 60) brush on entry or focus and a fixed RGB (205,
 * 205, 205) brush on exit or blur. All wiring happens in OnApplyTemplate, so the template must be
 * applied before clicks or colour changes take effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BitrateTool.Controls
{
    public class NavigationButtonDocumentSearch : System.Windows.Controls.Control
    {
        /// <summary>
        /// Filled from the template by name in OnApplyTemplate and not reassigned anywhere else.
        /// </summary>
        private Button _navigationButtonDocument;

        public static readonly DependencyProperty buttonStyleProperty = DependencyProperty.Register("buttonStyle", typeof(Style), typeof(NavigationButtonDocumentSearch), new PropertyMetadata(null));

        public static readonly DependencyProperty iconColorProperty = DependencyProperty.Register("iconColor", typeof(SolidColorBrush), typeof(NavigationButtonDocumentSearch), new PropertyMetadata(null));
        public static readonly DependencyProperty isButtonEnabledProperty = DependencyProperty.Register("isButtonEnabled", typeof(bool), typeof(NavigationButtonDocumentSearch), new PropertyMetadata(false));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(NavigationButtonDocumentSearch), new PropertyMetadata(null));

        public event EventHandler<RoutedEventArgs> Click;

        static NavigationButtonDocumentSearch()
        {
            // Ties the control to the default style keyed by its own type, which supplies the
            // template searched below.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationButtonDocumentSearch), new FrameworkPropertyMetadata(typeof(NavigationButtonDocumentSearch)));
            // The wrapper is not focusable, so keyboard focus goes to the inner Button and its
            // focus events decide the icon colour.
            FocusableProperty.OverrideMetadata(typeof(NavigationButtonDocumentSearch), new FrameworkPropertyMetadata(false));
        }

        public override void OnApplyTemplate()
        {
            _navigationButtonDocument = GetTemplateChild("navigationButtonDocument") as Button;
            // Throws if no Button named navigationButtonDocument exists in the template, making
            // the template name a hard requirement.
            if (_navigationButtonDocument == null)
            {
                throw new NullReferenceException();
            }

            // Click is raised with the inner Button as sender.
            _navigationButtonDocument.Click += (s, e) => Click?.Invoke(s, e);
            // Pointer and focus handlers both write iconColor, so whichever event fires last
            // decides the colour shown.
            _navigationButtonDocument.MouseEnter += OnMouseEnter_NavigationButton;
            _navigationButtonDocument.MouseLeave += OnMouseLeave_NavigationButton;
            _navigationButtonDocument.GotFocus += OnGotFocus_NavigationButton;
            _navigationButtonDocument.LostFocus += OnLostFocus_NavigationButton;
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
            iconColor = new SolidColorBrush(Color.FromRgb(200, 30, 60));
        }

        private void OnMouseLeave_NavigationButton(object sender, MouseEventArgs e)
        {
            // Resets to the resting brush even when the inner Button still has focus.
            iconColor = new SolidColorBrush(Color.FromRgb(205, 205, 205));
        }

        private void OnLostFocus_NavigationButton(object sender, RoutedEventArgs e)
        {
            // Blur uses the same resting brush as mouse leave.
            iconColor = new SolidColorBrush(Color.FromRgb(205, 205, 205));
        }

        private void OnGotFocus_NavigationButton(object sender, RoutedEventArgs e)
        {
            // Focus uses the same brush as hover, so keyboard users see the same highlight.
            iconColor = new SolidColorBrush(Color.FromRgb(200, 30, 60));
        }
    }
}
