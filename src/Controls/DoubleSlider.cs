/*
 * Provides a two-thumb range control whose template must contain Sliders named LowerSlider and
 * UpperSlider. Once the control has loaded, it handles both sliders' ValueChanged events. Each
 * change clamps LowerValue and UpperValue into [Minimum, Maximum], moves the other value so
 * LowerValue never exceeds UpperValue, and recomputes SelectedRangeMarginValue and
 * SelectedRangeWidth. RangeMin and RangeMax describe a second span, which is turned into
 * RangeMarginValue and RangeWidth once at load. All pixel values are derived from ActualWidth, so
 * they are only meaningful after layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dial.PlugIns.Standard.Offline.Controls
{
    public class DoubleSlider : Control
    {
        /// <summary>
        /// Set from the template in Slider_Loaded; both stay null until the control has loaded.
        /// </summary>
        private Slider _lowerSlider;
        private Slider _upperSlider;

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(DoubleSlider));

        public static readonly DependencyProperty LowerValueProperty =
            DependencyProperty.Register(nameof(LowerValue), typeof(double), typeof(DoubleSlider));

        public static readonly DependencyProperty UpperValueProperty =
            DependencyProperty.Register(nameof(UpperValue), typeof(double), typeof(DoubleSlider));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(DoubleSlider));

        public static readonly DependencyProperty RangeMinProperty =
            DependencyProperty.Register(nameof(RangeMin), typeof(double), typeof(DoubleSlider));

        public static readonly DependencyProperty RangeMaxProperty =
            DependencyProperty.Register(nameof(RangeMax), typeof(double), typeof(DoubleSlider));

        /// <summary>
        /// Registered under the name RangeMarginValue, which matches its CLR wrapper rather than
        /// the field name.
        /// </summary>
        public static readonly DependencyProperty RangeMarginProperty =
            DependencyProperty.Register("RangeMarginValue", typeof(Thickness), typeof(DoubleSlider));

        public static readonly DependencyProperty RangeWidthProperty =
            DependencyProperty.Register(
                nameof(RangeWidth),
                typeof(double),
                typeof(DoubleSlider),
                new UIPropertyMetadata(0d));

        public static readonly DependencyProperty SelectedRangeMarginProperty =
            DependencyProperty.Register(
                "SelectedRangeMarginValue",
                typeof(Thickness),
                typeof(DoubleSlider));

        public static readonly DependencyProperty SelectedRangeWidthProperty =
            DependencyProperty.Register(
                nameof(SelectedRangeWidth),
                typeof(double),
                typeof(DoubleSlider),
                new UIPropertyMetadata(0d));

        /// <summary>
        /// Overriding the default style key makes WPF use the style keyed by DoubleSlider, and that
        /// style supplies the template with the two named sliders.
        /// </summary>
        static DoubleSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DoubleSlider),
                new FrameworkPropertyMetadata(typeof(DoubleSlider)));
        }

        public DoubleSlider()
        {
            // Template parts are looked up only at load, when the template can be applied and
            // ActualWidth reflects layout.
            Loaded += Slider_Loaded;
        }



        private void Slider_Loaded(object sender, RoutedEventArgs e)
        {
            // ApplyTemplate builds the visual tree if needed, so that FindName can find the named
            // sliders.
            ApplyTemplate();
            _lowerSlider = Template.FindName("LowerSlider", this) as Slider;
            _upperSlider = Template.FindName("UpperSlider", this) as Slider;

            _lowerSlider.ValueChanged += LowerSlider_ValueChanged;
            _upperSlider.ValueChanged += UpperSlider_ValueChanged;
            // The handlers are attached first. Then the initial selected margin is computed,
            // RangeMin and RangeMax are validated and laid out, and SetRangeMargin also fills
            // SelectedRangeWidth.
            SetSelectedRangeMargin();
            SetRangeValues();
            SetRangeMargin();
        }

        private void LowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes raised while the control is not loaded are ignored.
            if (!IsLoaded) return;
            ValueValidation();
            // Moving the lower thumb past the upper one drags the upper value along: LowerValue 80
            // with UpperValue 75 sets UpperValue to 80.
            UpperValue = Math.Max(UpperValue, LowerValue);
            SetRangeMargin();
        }

        private void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!IsLoaded) return;
            ValueValidation();
            // This is the mirror rule: UpperValue 20 with LowerValue 25 pulls LowerValue down to
            // 20.
            LowerValue = Math.Min(UpperValue, LowerValue);
            SetRangeMargin();
        }

        /// <summary>
        /// Recomputes the pixel layout of the selected span. With ActualWidth 220, Minimum 0,
        /// Maximum 100, LowerValue 25 and UpperValue 75, the scale is 200/100 = 2. The left margin
        /// is 2*25-10 = 40 and the right margin is 220-20-150-10 = 40. SelectedRangeWidth is 140 -
        /// 40 = 100.
        /// </summary>
        private void SetRangeMargin()
        {
            SelectedRangeWidth = SelectedRangeMax - SelectedRangeMin;
            var width = (ActualWidth - 20) / (Maximum - Minimum);
            var upper = ActualWidth - 20 - width * (UpperValue - Minimum) - 10;
            var lower = width * (LowerValue - Minimum) - 10;

            SelectedRangeMarginValue = new Thickness(lower, 0, upper, 0);
        }

        /// <summary>
        /// Treats 0 as unset, replacing RangeMax with Maximum and RangeMin with Minimum, then
        /// clamps both into [Minimum, Maximum]. For example, with a range of 0..100, a RangeMax of
        /// 150 becomes 100. RangeMin and RangeMax are not ordered against each other.
        /// </summary>
        private void ValidateRangeValues()
        {
            RangeMax = RangeMax == 0 ? Maximum : RangeMax;
            RangeMin = RangeMin == 0 ? Minimum : RangeMin;

            RangeMin = RangeMin < Minimum ? Minimum : RangeMin;
            RangeMin = RangeMin > Maximum ? Maximum : RangeMin;
            RangeMax = RangeMax < Minimum ? Minimum : RangeMax;
            RangeMax = RangeMax > Maximum ? Maximum : RangeMax;
        }

        private void ValueValidation()
        {
            // A value of 0 counts as unset before both values are clamped to [Minimum, Maximum];
            // an upper value of 0 is kept where the range starts at or below 0.
            UpperValue = UpperValue == 0 && Minimum > 0 ? Maximum : UpperValue;
            LowerValue = LowerValue == 0 ? Minimum : LowerValue;

            // Each value is clamped on its own here; keeping LowerValue at or below UpperValue is
            // left to the slider handlers.
            LowerValue = LowerValue < Minimum ? Minimum : LowerValue;
            LowerValue = LowerValue > Maximum ? Maximum : LowerValue;
            UpperValue = UpperValue < Minimum ? Minimum : UpperValue;
            UpperValue = UpperValue > Maximum ? Maximum : UpperValue;
        }

        /// <summary>
        /// Uses the same margin formula as SetRangeMargin but does not update SelectedRangeWidth;
        /// it is called once at load.
        /// </summary>
        private void SetSelectedRangeMargin()
        {
            var width = (ActualWidth - 20) / (Maximum - Minimum);
            var upper = ActualWidth - 20 - width * (UpperValue - Minimum) - 10;
            var lower = width * (LowerValue - Minimum) - 10;

            SelectedRangeMarginValue = new Thickness(lower, 0, upper, 0);
        }

        /// <summary>
        /// Lays out the RangeMin..RangeMax span over the full ActualWidth, without the 20 and 10
        /// offsets. With ActualWidth 220, range 0..100, RangeMin 10 and RangeMax 60, the scale is
        /// 2.2. That gives RangeWidth = 50*2.2 = 110, a left margin of 22 and a right margin of
        /// 220-132 = 88.
        /// </summary>
        private void SetRangeValues()
        {
            ValidateRangeValues();
            var width = ActualWidth / (Maximum - Minimum);
            RangeWidth = (RangeMax - RangeMin) * width;
            var upper = ActualWidth - width * (RangeMax - Minimum);
            var lower = width * (RangeMin - Minimum);

            RangeMarginValue = new Thickness(lower, 0, upper, 0);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double LowerValue
        {
            get => (double)GetValue(LowerValueProperty);
            set => SetValue(LowerValueProperty, value);
        }

        public double UpperValue
        {
            get => (double)GetValue(UpperValueProperty);
            set => SetValue(UpperValueProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double RangeMin
        {
            get => (double)GetValue(RangeMinProperty);
            set => SetValue(RangeMinProperty, value);
        }

        public double RangeMax
        {
            get => (double)GetValue(RangeMaxProperty);
            set => SetValue(RangeMaxProperty, value);
        }

        public Thickness RangeMarginValue
        {
            get => (Thickness)GetValue(RangeMarginProperty);
            set => SetValue(RangeMarginProperty, value);
        }

        public double RangeWidth
        {
            get => (double)GetValue(RangeWidthProperty);
            set => SetValue(RangeWidthProperty, value);
        }

        /// <summary>
        /// Computed on each read from the current values, using the same scale and -10 offset as
        /// the margins. These are plain getters, not dependency properties.
        /// </summary>
        public double SelectedRangeMin => (ActualWidth - 20) / (Maximum - Minimum) * (LowerValue - Minimum) - 10;

        public double SelectedRangeMax =>
            (ActualWidth - 20) / (Maximum - Minimum) * (UpperValue - Minimum) - 10;

        public Thickness SelectedRangeMarginValue
        {
            get => (Thickness)GetValue(SelectedRangeMarginProperty);
            set => SetValue(SelectedRangeMarginProperty, value);
        }


        public double SelectedRangeWidth
        {
            get => (double)GetValue(SelectedRangeWidthProperty);
            set => SetValue(SelectedRangeWidthProperty, value);
        }
    }
}
