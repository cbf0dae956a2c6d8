/*
 * Builds Xamarin.Forms form pieces in code: title labels, tappable data rows with an arrow,
 * editors, text and numeric entries, pickers, date and time pickers, switches, grid rows and image
 * buttons. The Add* methods append views to a caller-supplied list, usually a title label first
 * and then the control, so the list reads as title above input. The Create* methods return one
 * control inside a ContentView with the shared label background, and some also hand back the inner
 * control through an out parameter. Controls bind by path string against whatever BindingContext
 * they later inherit. Styles are read by key from Application.Current.Resources, so those keys
 * must be registered before any call.
 */
using Fentetor.Apps.Common.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Entry = Xamarin.Forms.Entry;
using Picker = Xamarin.Forms.Picker;
using Application = Xamarin.Forms.Application;
using TimePicker = Xamarin.Forms.TimePicker;
using DatePicker = Xamarin.Forms.DatePicker;

namespace Fentetor.Apps.Common.Helper
{
	/// <summary>
	/// Abstract and made only of static members, so it is never instantiated and serves as a
	/// namespace for the builders.
	/// </summary>
	public abstract class GuiFunctions
	{
		#region Labels

		/// <summary>
		/// Appends exactly one view: a horizontal row whose label shows the bound value, through
		/// the optional converter, followed by a right-pointing arrow image.
		/// </summary>
		public static void AddLabelDaten(string bindingKey, TapGestureRecognizer tap, IList<View> views, IValueConverter converter = null)
		{
			var stack = new StackLayout
			{
				BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0),
			};
			// The recognizer sits on the whole stack, so a tap on the padding, the label or the
			// arrow fires it.
			stack.GestureRecognizers.Add(tap);

			var label = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = (Style)Application.Current.Resources["labelDatenStyle"],
				Margin = new Thickness(0, FentetorStyle.RandLabelDatenOben, 0, FentetorStyle.RandLabelDatenUnten)
			};
			// The path resolves against the BindingContext the stack inherits once the list is
			// placed in a page. Nothing is shown until then.
			label.SetBinding(Label.TextProperty, bindingKey, converter: converter);
			stack.Children.Add(label);

			// The label's StartAndExpand takes the free width, which pushes this arrow to the
			// right edge. CenterAndExpand keeps it vertically centred when the label wraps to
			// several lines.
			var rightArrow = new Image { Source = "pfeil_rechts.png", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 20, WidthRequest = 20 };
			stack.Children.Add(rightArrow);

			views.Add(stack);
		}

		/// <summary>
		/// Adds two views in order, the title and then the tappable data row, so callers should not
		/// add the title themselves.
		/// </summary>
		public static void AddLabelDatenMitTitel(string titel, string bindingKey, TapGestureRecognizer tap, IList<View> views, IValueConverter converter = null)
		{
			AddLabelTitel(titel, views);
			AddLabelDaten(bindingKey, tap, views, converter);
		}

		/// <summary>
		/// Same row layout as AddLabelDaten, but the text is fixed rather than bound and the label
		/// gets no top or bottom margin.
		/// </summary>
		public static void AddLabelUntermenue(string text, TapGestureRecognizer tap, IList<View> views)
		{
			var stack = new StackLayout
			{
				BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0),
			};
			stack.GestureRecognizers.Add(tap);

			var label = new Label
			{
				Text = text,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = (Style)Application.Current.Resources["labelDatenStyle"],
			};

			stack.Children.Add(label);

			var rightArrow = new Image { Source = "pfeil_rechts.png", HorizontalOptions = LayoutOptions.End, HeightRequest = 20, WidthRequest = 20 };
			stack.Children.Add(rightArrow);

			views.Add(stack);
		}

		#endregion

		/// <summary>
		/// Appends one label styled by the "labelTitelStyle" resource. Most other Add* helpers call
		/// this first.
		/// </summary>
		public static void AddLabelTitel(string labelText, IList<View> views)
		{
			var title1 = new Label { Text = labelText, Style = (Style)Application.Current.Resources["labelTitelStyle"] };
			views.Add(title1);
		}

		/// <summary>
		/// Appends a fixed title and then a read-only label bound to bindingKey, two views in all.
		/// </summary>
		public static void AddInfoMitTitel(string labelText, string bindingKey, IList<View> views)
		{
			var title1 = new Label { Text = labelText, Style = (Style)Application.Current.Resources["labelTitelStyle"] };
			views.Add(title1);

			var title2 = new Label
			{
				Style = (Style)Application.Current.Resources["labelInfoStyle"],
			};
			title2.SetBinding(Label.TextProperty, bindingKey);
			views.Add(title2);
		}

		/// <summary>
		/// Returns one label per path part, in input order, and does not add them anywhere. An
		/// empty sequence gives an empty list.
		/// </summary>
		public static IEnumerable<View> CreateLabelsAuftrag(IEnumerable<string> pfadTeile, bool lastLabelBlack = false, double? fontsize = null)
		{
			var returnValue = new List<View>();
			foreach (var pfadTeil in pfadTeile)
			{
				// Looked up again on every iteration, so each label gets the style current at that
				// moment.
				var style =(Xamarin.Forms.Style) Xamarin.Forms.Application.Current.Resources["labelDatenOhneRandStyle"];

				var label1 = new Label
				{
					Text = pfadTeil,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					BackgroundColor = Color.Transparent,
					Style = style,
					LineBreakMode = LineBreakMode.MiddleTruncation
				};
				// Only a positive size overrides the style. With null, 0 or -3 the style's font
				// size stays in effect.
				if (fontsize != null && fontsize > 0.0) label1.FontSize = (double)fontsize;
				returnValue.Add(label1);
			}

			// With an empty input, LastOrDefault returns null and no colour is set. Otherwise only
			// the final part, for example "C" of "A","B","C", turns black.
			if (lastLabelBlack)
			{
				var letztesLabel = returnValue.LastOrDefault() as Label;
				if (letztesLabel != null)
				{
                    letztesLabel.TextColor = Color.Black;
				}
			}

			return returnValue;
		}
		#region Editor

		/// <summary>
		/// Appends the title and then the wrapped editor, two views. The editor is always enabled
		/// here.
		/// </summary>
		public static void AddEditor(string labelText, string bindingKey, Keyboard keyboard, IList<View> views, string placeholder = "")
		{
			var label = new Label { Text = labelText, Style = (Style)Application.Current.Resources["labelTitelStyle"] };
			views.Add(label);

			var content = CreateEditorView(bindingKey, keyboard, placeholder: placeholder);
			views.Add(content);
		}

		/// <summary>
		/// With AutoSize set to TextChanges, the editor grows as lines are typed instead of
		/// scrolling inside a fixed height.
		/// </summary>
		public static ContentView CreateEditorView(string bindingKey, Keyboard keyboard, bool isEnable = true, string placeholder = "")
		{
			var content = new ContentView { BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
			var editor = new Editor { Keyboard = keyboard, AutoSize = EditorAutoSizeOption.TextChanges, Placeholder = placeholder, IsEnabled = isEnable, Style = (Style)Application.Current.Resources["editorStyle"] };
			// Editor.Text binds two-way by default, so typed text is written back to the bound
			// property.
			editor.SetBinding(Editor.TextProperty, bindingKey);
			content.Content = editor;
			return content;
		}

		#endregion


		/// <summary>
		/// The wrapper goes into the list, but the inner Entry is returned so the caller can attach
		/// events or set focus on it.
		/// </summary>
		public static Entry AddEntryMitLabel(string labelText, string bindingKey, Keyboard keyboard, bool isPassword, string placeholder, IValueConverter conv, IList<View> views)
		{
			AddLabelTitel(labelText, views);

			View content = CreateEntryView(bindingKey, keyboard, true, isPassword, placeholder, conv, out var entry);
			views.Add(content);

			return entry;
		}

		/// <summary>
		/// Numeric variant of AddEntryMitLabel. The entry is always enabled, and the fraction and
		/// sign flags are passed straight to NumericEntry.
		/// </summary>
		public static Entry AddNumericEntryMitLabel(string labelText, string bindingKey, bool allowFraction, bool allowNegative,  string placeholder, IValueConverter conv, IList<View> views)
		{
			AddLabelTitel(labelText, views);

			View content = CreateNumericEntryView(bindingKey, true, allowFraction, allowNegative, placeholder, conv, out var entry);
			views.Add(content);

			return entry;
		}

        public static View CreateEntryView(string bindingKey, Keyboard keyboard, bool isEnabled, bool isPassword, string placeholder, IValueConverter conv, out Entry entry)
		{
			var content = new ContentView { BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
			entry = new Entry { Keyboard = keyboard, IsEnabled = isEnabled, IsPassword = isPassword, Placeholder = placeholder, Style = (Style)Application.Current.Resources["entryStyle"] };
            entry.SetBinding(Entry.TextProperty, bindingKey, converter: conv);
			// Element on the iOS configuration is the entry itself, so this height of 50 applies
			// on every platform, not only iOS.
			entry.On<iOS>().Element.HeightRequest = 50;
            content.Content = entry;
            return content;
		}

		public static View CreateNumericEntryView(string bindingKey, bool isEnabled, bool allowFraction, bool allowNegative, string placeholder, IValueConverter conv, out Entry entry)
		{
			var content = new ContentView { BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
			// Keyboard is forced to Numeric and IsPassword to false, whatever the caller passes
			// elsewhere.
			entry = new NumericEntry { AllowFraction = allowFraction, AllowNegative = allowNegative, Keyboard = Keyboard.Numeric, IsEnabled = isEnabled, IsPassword = false, Placeholder = placeholder, Style = (Style)Application.Current.Resources["entryStyle"] };
			entry.SetBinding(Entry.TextProperty, bindingKey, converter: conv);
			entry.On<iOS>().Element.HeightRequest = 50;
			content.Content = entry;
			return content;
		}

		/// <summary>
		/// Appends only the wrapped entry, with no title. The binding uses no converter, and
		/// IsEnabled keeps its default.
		/// </summary>
		public static Entry AddEntryOhneLabel(string bindingKey, Keyboard keyboard, bool isPassword, string placeholder, IList<View> views)
		{
			var hintergrund = new ContentView { BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
			var content = hintergrund;

			var entry = new Entry { Keyboard = keyboard, IsPassword = isPassword, Placeholder = placeholder, Style = (Style)Application.Current.Resources["entryStyle"] };
			entry.SetBinding(Entry.TextProperty, bindingKey);
			content.Content = entry;
			views.Add(content);

			return entry;
		}


		/// <summary>
		/// Binds SelectedIndex. With items "A","B", choosing "B" writes 1 to the bound property.
		/// </summary>
		public static void AddPickerIndexMitLabel(string labelText, IList items, string bindingKey, IValueConverter conv, IList<View> views)
		{
			AddPickerMitLabel(labelText, items, bindingKey, true, conv, views);
		}

		/// <summary>
		/// Binds SelectedItem. With items "A","B", choosing "B" writes the object "B" itself.
		/// </summary>
		public static void AddPickerItemMitLabel(string labelText, IList items, string bindingKey, IValueConverter conv, IList<View> views)
		{
			AddPickerMitLabel(labelText, items, bindingKey, false, conv, views);
		}

		/// <summary>
		/// Shared body of the two public picker helpers. Only the wrapper is added, and the out
		/// picker is not passed back.
		/// </summary>
		private static void AddPickerMitLabel(string labelText, IList items, string bindingKey, bool bindingIstIndex, IValueConverter conv, IList<View> views)
		{
			AddLabelTitel(labelText, views);

			View content = CreatePickerView(items, bindingKey, bindingIstIndex, true, conv, out var picker);
			views.Add(content);
		}

		public static View CreatePickerIndexView(IList items, string bindingKey, bool isEnabled, IValueConverter conv, out Picker picker)
		{
			return CreatePickerView(items, bindingKey, true, isEnabled, conv, out picker);
		}

		public static View CreatePickerItemView(IList items, string bindingKey, bool isEnabled, IValueConverter conv, out Picker picker)
		{
			return CreatePickerView(items, bindingKey, false, isEnabled, conv, out picker);
		}

		private static View CreatePickerView(IList items, string bindingKey, bool bindingIstIndex, bool isEnabled, IValueConverter conv, out Picker picker)
		{
			var content = new ContentView { BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
			picker = new Picker { ItemsSource = items, IsEnabled = isEnabled, Style = (Style)Application.Current.Resources["pickerStyle"] };
			// The flag alone decides whether the bound value is an int position in items or the
			// selected object, so the converter must match that type.
			picker.SetBinding(bindingIstIndex ? Picker.SelectedIndexProperty : Picker.SelectedItemProperty, bindingKey, converter: conv);
			picker.On<iOS>().Element.HeightRequest = 50;

			content.Content = picker;
			return content;
		}

		public static void AddDatePickerMitLabel(string labelText, string bindingKey, IList<View> views)
		{
			AddLabelTitel(labelText, views);
			View content = CreateDatePicker(bindingKey, true);
			views.Add(content);
		}

		/// <summary>
		/// Each call creates its own FentetorValueConverter for the Date binding. The caller cannot
		/// supply a different converter.
		/// </summary>
		public static ContentView CreateDatePicker(string bindingKey, bool isEnabled)
		{
			var content = new ContentView { BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
			var picker = new DatePicker { IsEnabled = isEnabled, Style = (Style)Application.Current.Resources["pickerStyle"] };
			picker.SetBinding(DatePicker.DateProperty, bindingKey, converter: new FentetorValueConverter());
			picker.On<iOS>().Element.HeightRequest = 50;
			content.Content = picker;
			return content;
		}

		public static void AddTimePickerMitRandMitLabel(string labelText, string bindingKey, String format, IList<View> views)
		{
			AddLabelTitel(labelText, views);
			View content = CreateTimePickerMitRand(bindingKey, format, true);
			views.Add(content);
		}

		/// <summary>
		/// The format string is passed directly to TimePicker.Format. Like the date picker, the
		/// binding always goes through a new FentetorValueConverter.
		/// </summary>
		public static ContentView CreateTimePickerMitRand(string bindingKey, string format, bool isEnabled)
		{
			var content = new ContentView { BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
			var picker = new TimePicker { Format = format, Style = (Style)Application.Current.Resources["timePickerMitRandStyle"] };
			picker.SetBinding(TimePicker.TimeProperty, bindingKey, converter: new FentetorValueConverter());
			picker.On<iOS>().Element.HeightRequest = 50;
			content.Content = picker;
			return content;
		}

		/// <summary>
		/// The toggle is a Switch. The isChecked value is set first, and the binding then takes
		/// over once a BindingContext supplies a value.
		/// </summary>
		public static void AddCheckboxMitTitel(string labelText, string bindingKey, bool isChecked, IValueConverter converter, IList<View> views)
		{
			AddLabelTitel(labelText, views);
			var content = new ContentView { Padding = new Thickness(FentetorStyle.AbstandGlobalLinks, FentetorStyle.AbstandGlobalOben, FentetorStyle.AbstandGlobalRechts, FentetorStyle.AbstandGlobalUnten), BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
			var checkbox = new Switch { IsToggled = isChecked, HorizontalOptions = LayoutOptions.StartAndExpand };
			// Enlarged only on Android. Scale is a render transform, so the layout still reserves
			// the unscaled size.
			if (Device.RuntimePlatform == Device.Android) checkbox.Scale = 1.5;
			checkbox.SetBinding(Switch.IsToggledProperty, bindingKey, converter: converter);
			content.Content = checkbox;
			views.Add(content);
		}

		/// <summary>
		/// Returns the same styled title label as AddLabelTitel without adding it to any list.
		/// </summary>
		public static Label CreateLabelTitel(string txt)
		{
			return new Label { Text = txt, Style = (Style)Application.Current.Resources["labelTitelStyle"] };
		}

		/// <summary>
		/// Adds one auto-height row to the grid and places a large bold bound label in column 0,
		/// spanning two columns.
		/// </summary>
		public static void AddRowBezeichnung(string bindingKey, Grid grid)
		{
			var label1 = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				TextColor = FentetorStyle.FarbeTabelleTitel,
			};

			label1.SetBinding(Label.TextProperty, bindingKey);

			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			grid.Children.Add(label1, 0, grid.RowDefinitions.Count);
			Grid.SetColumnSpan(label1, 2);
		}

		/// <summary>
		/// Adds two auto-height rows. v1 stays in column 0, and v2 spans both columns on the next
		/// row.
		/// </summary>
		public static void AddTwoViewsVertical(View v1, View v2, Grid grid)
		{
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			grid.Children.Add(v1, 0, grid.RowDefinitions.Count);
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			grid.Children.Add(v2, 0, grid.RowDefinitions.Count);
			Grid.SetColumnSpan(v2, 2);
		}

		/// <summary>
		/// v1 takes its own row in column 0. v2 and v3 then share the following row, in columns 0
		/// and 1.
		/// </summary>
		public static void AddViewAndTwoViews(View v1, View v2, View v3, Grid grid)
		{
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			grid.Children.Add(v1, 0, grid.RowDefinitions.Count);
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			grid.Children.Add(v2, 0, grid.RowDefinitions.Count);
            grid.Children.Add(v3, 1, grid.RowDefinitions.Count);
        }

		public static Label CreateLabelTextFett(string txt)
		{
			var label1 = new Label
			{
				Text = txt,
				FontAttributes = FontAttributes.Bold,
				TextColor = FentetorStyle.FarbeTabelleTitel,
			};
			return label1;
		}

		/// <summary>
		/// Same as CreateLabel with empty text, but the text comes from the binding path.
		/// </summary>
		public static Label CreateLabelBinding(string bindingKey, LineBreakMode lineBreakMode = LineBreakMode.WordWrap)
		{
			var label1 = CreateLabel("", lineBreakMode);
			label1.SetBinding(Label.TextProperty, bindingKey);

			return label1;
		}

		public static Label CreateLabel(string text = "", LineBreakMode lineBreakMode = LineBreakMode.WordWrap)
		{
			var label1 = new Label
			{
				LineBreakMode = lineBreakMode,
				Text = text,
				TextColor = FentetorStyle.FarbeTabelleNormal,
			};

			return label1;
		}

		/// <summary>
		/// Builds an image-only EnhancedButton with no border, corners or padding, drawn at 70%
		/// scale. It is returned as View, so callers need a cast to reach button members.
		/// </summary>
		public static View CreateButton(string imageName, string commandName)
		{
			var button = new EnhancedButton
			{
				BackgroundColor = FentetorStyle.FarbeHintergrundPage,
				BorderWidth = 0,
				CornerRadius = 0,
				
				ImageSource = imageName,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				Scale = 0.7,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
			};
			// The Command comes from the path commandName on the inherited BindingContext. If the
			// path does not resolve, the button has no command to run.
			button.SetBinding(Button.CommandProperty, commandName);
			return button;
		}
	}
}
