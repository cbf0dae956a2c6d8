// Stand-in for the CarouselView.FormsPlugin package, which NuGet here does not serve: a plain control that holds its values (no renderer off a device).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    public enum IndicatorsShape
    {
        Circle,
        Square
    }

    public class CarouselViewControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl));

        public static readonly BindableProperty ShowIndicatorsProperty =
            BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public bool ShowIndicators
        {
            get => (bool)GetValue(ShowIndicatorsProperty);
            set => SetValue(ShowIndicatorsProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// In the plugin these are bindable properties. Here they are plain properties, so a
        /// binding or style cannot set them, and changing them raises no PropertyChanged.
        /// </summary>
        public CarouselViewOrientation Orientation { get; set; }
        public int InterPageSpacing { get; set; }
        public IndicatorsShape IndicatorsShape { get; set; }
        public Color CurrentPageIndicatorTintColor { get; set; }
        public bool ShowArrows { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }

    public static class IEnumerableExtensions
    {
        public static List<object> GetList(this IEnumerable source)
        {
            return source.Cast<object>().ToList();
        }
    }
}
