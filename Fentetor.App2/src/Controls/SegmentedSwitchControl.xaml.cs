/*
 * A two-sided switch: each tap flips Checked, which bolds and recolors the label on the chosen
 * side and slides runningFrame under it by half the control's width. Checked can change through
 * its setter or through CheckedProperty's change callback, and both paths end in
 * SetRunningFrameAndTextLabels. ControlWidth drives PartWidth, the slide distance, and its
 * callback repositions the frame.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SegmentedSwitchControl : ContentView
    {
        public static BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(
            "SelectedBackgroundColor", typeof(Color), typeof(SegmentedSwitchControl), defaultValue: Color.Green,
            defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty SelectedTextColorProperty = BindableProperty.Create(
            "SelectedTextColor", typeof(Color), typeof(SegmentedSwitchControl), Color.White,
            defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty UnselectedTextColorProperty = BindableProperty.Create(
            "UnselectedTextColor", typeof(Color), typeof(SegmentedSwitchControl), Color.Black,
            defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty ControlBackgroundProperty = BindableProperty.Create("ControlBackground",
            typeof(Color), typeof(SegmentedSwitchControl), Color.White, defaultBindingMode: BindingMode.TwoWay);

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            // A change from code restyles here; the changed value also reaches CheckedProperty's
            // callback, which assigns this property again.
            set
            {
                SetValue(CheckedProperty, value);
                SetRunningFrameAndTextLabels();
            }
        }

        public Color ControlBackground
        {
            get => (Color)GetValue(ControlBackgroundProperty);
            set => SetValue(ControlBackgroundProperty, value);
        }

        public int ControlWidth
        {
            get => (int)GetValue(ControlWidthProperty);
            // Raises notifications for both ControlWidth and PartWidth so that bindings on the
            // derived half width refresh along with it.
            set
            {
                SetValue(ControlWidthProperty, value);
                OnPropertyChanged(nameof(ControlWidth));
                OnPropertyChanged(nameof(PartWidth));
            }
        }

        public string LeftText
        {
            get => (string)GetValue(LeftTextProperty);
            set => SetValue(LeftTextProperty, value);
        }

        /// <summary>
        /// Integer half of ControlWidth, rounded down: 280 gives 140, and 281 also gives 140.
        /// </summary>
        public int PartWidth => ControlWidth / 2;

        public string RightText
        {
            get => (string)GetValue(RightTextProperty);
            set => SetValue(RightTextProperty, value);
        }

        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        public Color SelectedTextColor
        {
            get => (Color)GetValue(SelectedTextColorProperty);
            set => SetValue(SelectedTextColorProperty, value);
        }

        public Color UnselectedTextColor
        {
            get => (Color)GetValue(UnselectedTextColorProperty);
            set => SetValue(UnselectedTextColorProperty, value);
        }

        public SegmentedSwitchControl()
        {
            // The XAML binds to this control's own properties, so the content's context is set to
            // the control once InitializeComponent has built it; the control keeps the page's context.
            InitializeComponent();
            Content.BindingContext = this;
            // Applies the starting state; with Checked's default of true, the right label starts
            // bold and the frame starts offset by PartWidth.
            SetRunningFrameAndTextLabels();
        }

        private void SetRunningFrameAndTextLabels()
        {
            // Checked selects the right side and unchecked the left; the chosen label gets
            // SelectedTextColor and bold, the other UnselectedTextColor and normal weight.
            if (Checked)
            {
                RightTextLabel.TextColor = SelectedTextColor;
                RightTextLabel.FontAttributes = FontAttributes.Bold;
                LeftTextLabel.TextColor = UnselectedTextColor;
                LeftTextLabel.FontAttributes = FontAttributes.None;
            }
            else
            {
                RightTextLabel.TextColor = UnselectedTextColor;
                RightTextLabel.FontAttributes = FontAttributes.None;
                LeftTextLabel.TextColor = SelectedTextColor;
                LeftTextLabel.FontAttributes = FontAttributes.Bold;
            }

            // Animates the frame's translation over 120 ms to its layout X plus PartWidth when
            // checked, or plus zero when not: with width 280 and X of 0, checking moves it to 140.
            // The animation is not awaited, so the method returns as the slide begins.
            runningFrame.TranslateTo(runningFrame.X + (Checked ? PartWidth : 0), 0, 120);
        }

        private void SideTapped(object sender, System.EventArgs e)
        {
            // Only flips the value; the Checked setter does the restyling and the animation.
            Checked = !Checked;
        }

        /// <summary>
        /// Defaults to true. The callback sends bound changes through the Checked setter, so
        /// bindings restyle the control the same way code does.
        /// </summary>
        public static BindableProperty CheckedProperty =
            BindableProperty.Create("Checked", typeof(bool), typeof(SegmentedSwitchControl), true,
                BindingMode.TwoWay,
                propertyChanged: (bindable, value, newValue) =>
                {
                    ((SegmentedSwitchControl)bindable).Checked = (bool)newValue;
                });

        public static BindableProperty LeftTextProperty = BindableProperty.Create("LeftText", typeof(string),
            typeof(SegmentedSwitchControl), "Left Text", BindingMode.TwoWay);

        public static BindableProperty RightTextProperty = BindableProperty.Create("RightText", typeof(string),
            typeof(SegmentedSwitchControl), "Right Text", BindingMode.TwoWay);

        /// <summary>
        /// Defaults to 280. On a change, the callback notifies PartWidth and reruns the restyle so
        /// the frame's offset matches the new half width.
        /// </summary>
        public static BindableProperty ControlWidthProperty = BindableProperty.Create("ControlWidth", typeof(int),
            typeof(SegmentedSwitchControl), 280,
            BindingMode.TwoWay,
            propertyChanged: (bindable, value, newValue) =>
            {
                ((SegmentedSwitchControl)bindable).OnPropertyChanged(nameof(PartWidth));
                ((SegmentedSwitchControl)bindable).SetRunningFrameAndTextLabels();
            });
    }
}
