// Stand-in for the CardsView (PanCardView) package, which NuGet here does not serve: a plain carousel that holds its values (no renderer off a device).
using System.Collections;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// This stub only holds its values: it builds no views from ItemsSource and ItemTemplate,
    /// handles no swipes and raises no events when SelectedIndex changes, unlike the package's
    /// CarouselView.
    /// </summary>
    public class CarouselView : AbsoluteLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), -1, BindingMode.TwoWay);

        public static readonly BindableProperty IsUserInteractionEnabledProperty =
            BindableProperty.Create(nameof(IsUserInteractionEnabled), typeof(bool), typeof(CarouselView), true);

        public static readonly BindableProperty IsVerticalSwipeEnabledProperty =
            BindableProperty.Create(nameof(IsVerticalSwipeEnabled), typeof(bool), typeof(CarouselView), true);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public bool IsUserInteractionEnabled
        {
            get => (bool)GetValue(IsUserInteractionEnabledProperty);
            set => SetValue(IsUserInteractionEnabledProperty, value);
        }

        public bool IsVerticalSwipeEnabled
        {
            get => (bool)GetValue(IsVerticalSwipeEnabledProperty);
            set => SetValue(IsVerticalSwipeEnabledProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }
    }
}
