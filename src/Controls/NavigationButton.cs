/*
 * Lookless WPF control that wraps a templated Button named navigationButton, forwards its Click
 * and recolours an icon brush from pointer and focus events. OnApplyTemplate must run before
 * anything else works, because it finds the inner Button and attaches every handler to it.
 * Hovering or focusing sets iconColor to a fixed RGB (200, 30, 60) brush. Leaving or losing focus
 * sets iconColor to an application resource chosen by reverseEnabledColor. The style, enabled and
 * command values are kept as dependency properties for bindings to use.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BitrateTool.Controls
{
    public class NavigationButton : System.Windows.Controls.Control
    {
        /// <summary>
        /// Set in OnApplyTemplate; every event this control reacts to comes from this inner Button.
        /// </summary>
        private Button _navigationButton;

        public static readonly DependencyProperty buttonStyleProperty = DependencyProperty.Register("buttonStyle", typeof(Style), typeof(NavigationButton), new PropertyMetadata(null));
        public static readonly DependencyProperty iconStyleProperty = DependencyProperty.Register("iconStyle", typeof(Style), typeof(NavigationButton), new PropertyMetadata(null));
        public static readonly DependencyProperty canvasStyleProperty = DependencyProperty.Register("canvasStyle", typeof(Style), typeof(NavigationButton), new PropertyMetadata(null));

        public static readonly DependencyProperty iconColorProperty = DependencyProperty.Register("iconColor", typeof(SolidColorBrush), typeof(NavigationButton), new PropertyMetadata(null));
        public static readonly DependencyProperty isButtonEnabledProperty = DependencyProperty.Register("isButtonEnabled", typeof(bool), typeof(NavigationButton), new PropertyMetadata(false));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(NavigationButton), new PropertyMetadata(null));
        /// <summary>
        /// Chooses which application brush the leave and lost-focus handlers restore: svgDisabled
        /// when true, svgEnabled when false.
        /// </summary>
        public static readonly DependencyProperty reverseEnabledColorProperty = DependencyProperty.Register("reverseEnabledColor", typeof(bool), typeof(NavigationButton), new PropertyMetadata(false));

        public event EventHandler<RoutedEventArgs> Click;

        static NavigationButton()
        {
            // Makes WPF look up the default style keyed by this type, which supplies the template
            // that OnApplyTemplate searches.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationButton), new FrameworkPropertyMetadata(typeof(NavigationButton)));
            // The wrapper itself takes no keyboard focus, so focus lands on the inner Button,
            // whose GotFocus and LostFocus drive the icon colour.
            FocusableProperty.OverrideMetadata(typeof(NavigationButton), new FrameworkPropertyMetadata(false));
        }

        public override void OnApplyTemplate()
        {
            _navigationButton = GetTemplateChild("navigationButton") as Button;
            // A template without a Button named navigationButton makes this throw, so the name in
            // the style and here must stay identical.
            if (_navigationButton == null)
            {
                throw new NullReferenceException();
            }

            // Forwards the inner Button's Click, and the sender passed on is that Button rather
            // than this control.
            _navigationButton.Click += (s, e) => Click?.Invoke(s, e);
            _navigationButton.MouseEnter += OnMouseEnter_NavigationButton;
            _navigationButton.MouseLeave += OnMouseLeave_NavigationButton;

            _navigationButton.GotFocus += OnGotFocus_navigationButton;
            _navigationButton.LostFocus += OnLostFocus_NavigationButton;
        }

        public Style buttonStyle
        {
            get { return (Style)GetValue(buttonStyleProperty); }
            set { SetValue(buttonStyleProperty, value); }
        }

        public Style iconStyle
        {
            get { return (Style)GetValue(iconStyleProperty); }
            set { SetValue(iconStyleProperty, value); }
        }

        public Style canvasStyle
        {
            get { return (Style)GetValue(canvasStyleProperty); }
            set { SetValue(canvasStyleProperty, value); }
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

        public bool reverseEnabledColor
        {
            get { return (bool)GetValue(reverseEnabledColorProperty); }
            set { SetValue(reverseEnabledColorProperty, value); }
        }

        private void OnMouseEnter_NavigationButton(object sender, MouseEventArgs e)
        {
            // Hover and keyboard focus share the same fixed brush, and a new brush instance is
            // created on each event.
            iconColor = new SolidColorBrush(Color.FromRgb(200, 30, 60));
        }

        private void OnMouseLeave_NavigationButton(object sender, MouseEventArgs e)
        {
            // Leaving ignores focus, so the resting colour replaces the hover colour even while
            // the inner Button still has focus. The as cast leaves iconColor null if the resource
            // entry is not a SolidColorBrush.
            if (reverseEnabledColor)
            {
                iconColor = Application.Current.Resources["svgDisabled"] as SolidColorBrush;
            }
            else
            {
                iconColor = Application.Current.Resources["svgEnabled"] as SolidColorBrush;
            }
        }

        private void OnGotFocus_navigationButton(object sender, RoutedEventArgs e)
        {
            iconColor = new SolidColorBrush(Color.FromRgb(200, 30, 60));
        }

        private void OnLostFocus_NavigationButton(object sender, RoutedEventArgs e)
        {
            // Makes the same resource choice as on mouse leave, so pointer and focus both return
            // the icon to the same resting colour.
            if (reverseEnabledColor)
            {
                iconColor = Application.Current.Resources["svgDisabled"] as SolidColorBrush;
            }
            else
            {
                iconColor = Application.Current.Resources["svgEnabled"] as SolidColorBrush;
            }
        }
    }
}
