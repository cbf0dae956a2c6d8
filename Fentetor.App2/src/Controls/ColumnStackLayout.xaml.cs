/*
 * Lays out the items of ItemsSource in a grid of ColumnCount equal-width columns, building one
 * view per item from ItemDataTemplate with the item as its binding context. ChangeGrid rebuilds
 * the grid when ItemsSource changes or when ColumnCount or CollapsedRowCount is set through its
 * property. Collapsed mode fills only the first ColumnCount × CollapsedRowCount cells and turns
 * the last of them into a button that shows how many items are hidden. Expanded mode shows every
 * item with a full-width collapse button below. Both buttons call ToggleCollapsed, which expands
 * by appending to the existing grid and collapses by rebuilding it.
 */
using CarouselView.FormsPlugin.Abstractions;
using Fentetor.App2.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColumnStackLayout : StackLayout
    {
        public int CollapsedRowCount
        {
            get => (int)GetValue(CollapsedRowCountProperty);
            set
            {
                // Negative values are ignored; zero means no limit, so Expanded mode adds no
                // collapse button and AddChildren starts from the first item.
                if (value < 0)
                    return;
                SetValue(CollapsedRowCountProperty, value);
                ChangeGrid();
            }
        }

        public int ColumnCount
        {
            get => (int)GetValue(ColumnCountProperty);
            set
            {
                // Zero or negative counts are ignored, which keeps the modulo and column
                // arithmetic below from dividing by zero.
                if (value <= 0)
                    return;
                SetValue(ColumnCountProperty, value);
                ChangeGrid();
            }
        }

        public DataTemplate ItemDataTemplate
        {
            get => (DataTemplate)GetValue(ItemDataTemplateProperty);
            set => SetValue(ItemDataTemplateProperty, value);
        }

        public ICollection ItemsSource
        {
            get => (ICollection)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// If Collapsed the items that are parried by CollapsedRowCount will be hidden
        /// If Expanded the items that are parried by CollapsedRowCount will be visible too
        /// </summary>
        public ColumnStackMode Mode
        {
            get => (ColumnStackMode)GetValue(ModeProperty);
            set => SetValue(ModeProperty, value);
        }

        public static BindableProperty ColumnCountProperty = BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(ColumnStackLayout), 1, BindingMode.TwoWay);
        public static BindableProperty CollapsedRowCountProperty = BindableProperty.Create(nameof(CollapsedRowCount), typeof(int), typeof(ColumnStackLayout), 0, BindingMode.TwoWay);
        /// <summary>
        /// Mode has no change callback, so setting it does not rebuild the grid; ToggleCollapsed
        /// relies on this to extend or rebuild the grid itself.
        /// </summary>
        public static BindableProperty ModeProperty = BindableProperty.Create(nameof(Mode), typeof(ColumnStackMode), typeof(ColumnStackLayout), ColumnStackMode.Expanded, BindingMode.TwoWay);


        /// <summary>
        /// Needs to refresh itself
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                nameof(ItemsSource),
                typeof(ICollection),
                typeof(ColumnStackLayout),
                null,
                propertyChanged: (bindable, oldValue, newValue) => ((ColumnStackLayout)bindable).ChangeGrid(), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ItemDataTemplateProperty =
            BindableProperty.Create(
                nameof(ItemDataTemplate),
                typeof(DataTemplate),
                typeof(ColumnStackLayout),
                default(DataTemplate),
                defaultBindingMode: BindingMode.TwoWay);

        public ColumnStackLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Needs a grid to have been defined
        /// Adds the children to the grid by using the ItemDataTemplate and BindingContext as item in ItemSource
        /// In Collapsed mode it stops after the predefined amount of children,
        /// when expanding it skips the children already shown
        /// </summary>
        private void AddChildren()
        {
            // When an expanded grid already holds the collapsed items, filling resumes at the last
            // column of the last collapsed row, the cell freed by the expand button; otherwise it
            // starts at column 0.
            int column = Mode == ColumnStackMode.Collapsed || CollapsedRowCount == 0 || !ChildrenGrid.Children.Any() ? 0 : ColumnCount - 1;
            // i counts cells from the top-left, so i % ColumnCount == 0 marks the start of a new
            // row.
            int i = column;
            List<object> itemsToAdd;

            if (Mode == ColumnStackMode.Collapsed || CollapsedRowCount == 0 || !ChildrenGrid.Children.Any())
            {
                itemsToAdd = ItemsSource.GetList();
            }
            else
            {
                // Example: 3 columns and 2 collapsed rows give index 5, the item the expand button
                // replaced, so items 5 to the end are added; the button exists only with more than
                // 6 items, so the range is valid.
                var index = (ColumnCount * CollapsedRowCount) - 1;
                itemsToAdd = ItemsSource.GetList().GetRange(index, ItemsSource.Count - index);
            }

            foreach (var item in itemsToAdd)
            {
                if (i % ColumnCount == 0)
                {
                    ChildrenGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                var child = ItemDataTemplate.CreateContent() as View;
                child.BindingContext = item;

                Grid.SetColumn(child, column);
                // Items always go into the newest row, which was added when i reached a row start.
                Grid.SetRow(child, ChildrenGrid.RowDefinitions.Count - 1);
                ChildrenGrid.Children.Add(child);

                column = column + 1 < ColumnCount ? column + 1 : 0;
                // The limit counts every child in the grid, so it matches the item count only when
                // the grid was emptied before this call.
                if (Mode == ColumnStackMode.Collapsed && ChildrenGrid.Children.Count == ColumnCount * CollapsedRowCount)
                {
                    return;
                }

                i++;
            }
        }

        private void AddCollapseButton()
        {
            var button = new Button
            {
                Text = AppResources.Zuklappen
            };
            button.Clicked += ToggleCollapsed;

            ChildrenGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(button, ChildrenGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(button, 0);
            Grid.SetColumnSpan(button, ColumnCount);

            ChildrenGrid.Children.Add(button);
        }

        private void AddExpandButton()
        {
            // Removes the item in the last collapsed cell so the button can take its place; with 3
            // columns and 2 rows that is item 5 at row 1, column 2.
            ChildrenGrid.Children.Where(c => Grid.GetColumn(c) == ColumnCount - 1 && Grid.GetRow(c) == CollapsedRowCount - 1).ToList().ForEach(c => ChildrenGrid.Children.Remove(c));

            var button = new Button
            {
                BackgroundColor = Color.Transparent,
                Text = string.Format(AppResources.PlusWeitere, ItemsSource.Count - ((ColumnCount * CollapsedRowCount) - 1))
            };
            button.Clicked += ToggleCollapsed;

            Grid.SetRow(button, CollapsedRowCount - 1);
            Grid.SetColumn(button, ColumnCount - 1);

            ChildrenGrid.Children.Add(button);
        }

        private void ChangeGrid()
        {
            ChildrenGrid.Children.Clear();
            // The grid is emptied before this check, so a missing source or template, or an empty
            // source, leaves no children.
            if (ItemsSource == null || ItemDataTemplate == null || ItemsSource.Count == 0)
                return;

            SetupColumns();
            ChildrenGrid.RowDefinitions.Clear();

            if (Mode == ColumnStackMode.Collapsed)
            {
                AddChildren();
                if (ItemsSource.Count > ColumnCount * CollapsedRowCount)
                    AddExpandButton();
            }
            else
            {
                AddChildren();
                if (CollapsedRowCount > 0)
                    AddCollapseButton();
            }
        }

        private void SetupColumns()
        {
            ChildrenGrid.ColumnDefinitions.Clear();
            for (int i = 0; i < ColumnCount; i++)
                ChildrenGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        }

        private void ToggleCollapsed(object sender, EventArgs e)
        {
            if (Mode == ColumnStackMode.Collapsed)
            {
                // The expand button was added after all items, so it is the last child; removing
                // it frees its cell for AddChildren to refill.
                ChildrenGrid.Children.Remove(ChildrenGrid.Children.Last());
                Mode = ColumnStackMode.Expanded;
                AddChildren();
                AddCollapseButton();
            }
            else
            {
                // Collapsing rebuilds from scratch, because the expanded rows and the collapse
                // button must go and the limit in AddChildren counts every child.
                ChildrenGrid.Children.Clear();
                ChildrenGrid.RowDefinitions.Clear();
                Mode = ColumnStackMode.Collapsed;

                AddChildren();
                if (ItemsSource.Count > ColumnCount * CollapsedRowCount)
                    AddExpandButton();
            }
        }
    }
}
