/*
 * Builds, in code, the visual tree for one row of the material bookings list: a thin black
 * separator above a swipeable white cell whose grid shows a status icon, quantity, description,
 * article number and a price line. Item values bind through the row's own binding context, while
 * the delete and edit commands are read from the binding context of the element named
 * "CollectionView", with the row item passed as parameter via the "." path. Named elements and
 * resources are resolved through parentValues, which must be filled before LoadDataTemplate runs
 * because both lookup helpers iterate it.
 */
namespace Fentetor.App2.Views {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    
    
    public partial class MaterialbuchungenListPage : global::Xamarin.Forms.ContentPage {
        
        private sealed partial class PhoneZeile {
            /// <summary>
            /// Parent objects searched in array order by both lookup helpers; the first match wins,
            /// and a null array makes either lookup throw.
            /// </summary>
            internal object[] parentValues;
            
            /// <summary>
            /// Each call builds a fresh, unshared tree and repeats every lookup, so a missing name
            /// or resource key surfaces here as InvalidOperationException.
            /// </summary>
            internal object LoadDataTemplate() {
                // Bindings later use this element as source so that commands come from its
                // BindingContext rather than from the row item.
                object collectionView = FindByName("CollectionView");
                // Computed once and reused by the article number, both price labels, the divider
                // and the discount label.
                double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

                StackLayout root = new StackLayout();
                root.Spacing = 0D;

                // Sits beside the SwipeView in root rather than inside it, so it stays in place
                // while the cell content is swiped.
                StackLayout separator = new StackLayout();
                separator.HeightRequest = 1D;
                separator.BackgroundColor = Color.Black;
                root.Children.Add(separator);

                SwipeItem deleteItem = new SwipeItem();
                deleteItem.IconImageSource = ImageSource.FromFile("button_muelleimer.png");
                deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.LoeschenCommand", source: collectionView));
                deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                // Visibility follows IstUebertragen passed through the converter registered as
                // NegateBoolConverter.
                deleteItem.SetBinding(SwipeItem.IsVisibleProperty, new Binding("IstUebertragen", converter: (IValueConverter)FindResource("NegateBoolConverter")));
                deleteItem.BackgroundColor = (Color)FindResource("FarbeSwipeLoeschen");

                SwipeItems rightItems = new SwipeItems();
                rightItems.Add(deleteItem);

                SwipeView swipeView = new SwipeView();
                swipeView.RightItems = rightItems;

                StackLayout cell = new StackLayout();
                cell.Spacing = 0D;
                cell.BackgroundColor = Color.White;

                // Attached to the white cell only, so a tap on the separator does not run
                // BearbeitenCommand.
                TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.BearbeitenCommand", source: collectionView));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                cell.GestureRecognizers.Add(tapGesture);

                Grid grid = new Grid();
                grid.Margin = (Thickness)FindResource("ListCellPadding");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Star weights 0.7 : 3 : 10 split the width into 13.7 parts; for example, a
                // 274-unit grid gives columns of 14, 60 and 200.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

                // No column is set, so the icon sits in column 0 and spans rows 0 and 1.
                Image statusIcon = new Image();
                Grid.SetRowSpan(statusIcon, 2);
                statusIcon.VerticalOptions = LayoutOptions.Start;
                statusIcon.SetBinding(Image.SourceProperty, new Binding("IstUebertragen", converter: (IValueConverter)FindResource("Uebertragen2IconConverter")));
                grid.Children.Add(statusIcon);

                // Spans the first two rows of column 1 so the quantity is centred beside both the
                // description and the article number.
                Label mengeLabel = new Label();
                Grid.SetRow(mengeLabel, 0);
                Grid.SetColumn(mengeLabel, 1);
                Grid.SetRowSpan(mengeLabel, 2);
                mengeLabel.HorizontalOptions = LayoutOptions.Center;
                mengeLabel.HorizontalTextAlignment = TextAlignment.Center;
                mengeLabel.SetBinding(Label.TextProperty, new Binding("MengeEinheit"));
                grid.Children.Add(mengeLabel);

                Label bezeichnungLabel = new Label();
                Grid.SetRow(bezeichnungLabel, 0);
                Grid.SetColumn(bezeichnungLabel, 2);
                bezeichnungLabel.HorizontalOptions = LayoutOptions.Fill;
                bezeichnungLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
                bezeichnungLabel.FontAttributes = FontAttributes.Bold;
                bezeichnungLabel.SetBinding(Label.TextProperty, new Binding("Materialbezeichnung"));
                grid.Children.Add(bezeichnungLabel);

                Label artikelnummerLabel = new Label();
                Grid.SetRow(artikelnummerLabel, 1);
                Grid.SetColumn(artikelnummerLabel, 2);
                artikelnummerLabel.HorizontalOptions = LayoutOptions.Fill;
                artikelnummerLabel.FontSize = smallFontSize;
                artikelnummerLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
                artikelnummerLabel.SetBinding(Label.TextProperty, new Binding("Artikelnummer"));
                grid.Children.Add(artikelnummerLabel);

                // Row 2 is used only in column 2; columns 0 and 1 stay empty there.
                StackLayout preisLayout = new StackLayout();
                Grid.SetRow(preisLayout, 2);
                Grid.SetColumn(preisLayout, 2);
                preisLayout.Orientation = StackOrientation.Horizontal;

                Label gesamtPreisLabel = new Label();
                gesamtPreisLabel.HorizontalOptions = LayoutOptions.Center;
                gesamtPreisLabel.FontAttributes = FontAttributes.Bold;
                gesamtPreisLabel.FontSize = smallFontSize;
                // The "{0:c}" format renders the value as currency; both price labels are hidden
                // together whenever HatVerkaufspreis is false.
                gesamtPreisLabel.SetBinding(Label.TextProperty, new Binding("GesamtPreis", stringFormat: "{0:c}"));
                gesamtPreisLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HatVerkaufspreis"));
                preisLayout.Children.Add(gesamtPreisLabel);

                Label einzelpreisLabel = new Label();
                einzelpreisLabel.SetBinding(Label.TextProperty, new Binding("Einzelpreis", stringFormat: "{0:c}"));
                einzelpreisLabel.FontSize = smallFontSize;
                einzelpreisLabel.TextColor = (Color)FindResource("FarbeTextNormal");
                einzelpreisLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HatVerkaufspreis"));
                preisLayout.Children.Add(einzelpreisLabel);

                // The divider and the discount label bind visibility to RabattInProzent through
                // the same converter, so they always appear and disappear as a pair.
                Label trennerLabel = new Label();
                trennerLabel.Text = "|";
                trennerLabel.FontSize = smallFontSize;
                trennerLabel.TextColor = (Color)FindResource("FarbeTextNormal");
                trennerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RabattInProzent", converter: (IValueConverter)FindResource("RabattEingegeben2VisibleConverter")));
                preisLayout.Children.Add(trennerLabel);

                Label rabattLabel = new Label();
                // A RabattInProzent of 10 is shown as "-10%".
                rabattLabel.SetBinding(Label.TextProperty, new Binding("RabattInProzent", stringFormat: "-{0}%"));
                rabattLabel.FontSize = smallFontSize;
                rabattLabel.TextColor = (Color)FindResource("FarbeTextNormal");
                rabattLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RabattInProzent", converter: (IValueConverter)FindResource("RabattEingegeben2VisibleConverter")));
                preisLayout.Children.Add(rabattLabel);

                // Nesting order: grid into cell, cell into the SwipeView, and the SwipeView into
                // root after the separator, which therefore stays the first child.
                grid.Children.Add(preisLayout);
                cell.Children.Add(grid);
                swipeView.Content = cell;
                root.Children.Add(swipeView);
                return root;
            }

            /// <summary>
            /// Only parents that are BindableObjects with a name scope are checked; the first
            /// non-null match is returned.
            /// </summary>
            private object FindByName(string name) {
                foreach (object parent in parentValues) {
                    if (parent is BindableObject bindable) {
                        INameScope scope = NameScope.GetNameScope(bindable);
                        object found = scope?.FindByName(name);
                        if (found != null) {
                            return found;
                        }
                    }
                }
                // Reached when no parent scope knows the name, including when parentValues is
                // empty.
                throw new InvalidOperationException("Can not find the object referenced by " + name);
            }

            /// <summary>
            /// Searches the Resources of each VisualElement parent in order, then the application
            /// resources, so a key defined closer to the row overrides an application-wide one.
            /// </summary>
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value)) {
                        return value;
                    }
                }
                // Application.Current is checked for null, so without a running application the
                // lookup falls through to the exception.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object applicationValue)) {
                    return applicationValue;
                }
                throw new InvalidOperationException("StaticResource not found for key " + key);
            }
        }
    }
}
