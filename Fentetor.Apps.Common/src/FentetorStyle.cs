/*
 * Defines the app's shared colours, spacing values and font sizes as static fields, and turns them
 * into one ResourceDictionary of colours, font sizes, keyed styles and Thickness values. SetStyles
 * reads the fields at the moment it runs and copies their values into new Style, Setter and
 * Thickness objects. Any field a caller wants to change must therefore be changed before the call,
 * because later changes do not reach a dictionary that was already built. Every entry is added
 * under an explicit string key, so elements get a style only by naming that key, not by their
 * type. Each call builds a fresh, independent dictionary.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;
using Label = Xamarin.Forms.Label;

namespace Fentetor.Apps.Common {
    /// <summary>
    /// The class holds only static members. Because it is abstract it cannot be instantiated, so
    /// callers reach the fields and SetStyles through the type name.
    /// </summary>
    public abstract class FentetorStyle {

        /// <summary>
        /// The colour fields are public and writable. Several of them use the same RGB triple (209,
        /// 22, 29), but each field holds its own copy, so reassigning one leaves the others
        /// unchanged. SetStyles does not put FarbeFentetorRot, FarbeNichtAusgewaehlterMa,
        /// MitarbeiterKachelBorder or FarbeCheckboxAktiv into the dictionary, so code can read them
        /// only through these static fields.
        /// </summary>
        public static Color FarbeFentetorRot = Color.FromRgb(209, 22, 29);
        public static Color FarbeHintergrundPage = Color.FromRgb(239, 239, 244);
        public static Color FarbeHintergrundActionbar = Color.FromRgb(209, 22, 29);
        public static Color FarbeHintergrundMenue = Color.FromRgb(32, 32, 32);
        public static Color FarbeHintergrundLabel = Color.White;
        public static Color FarbeTextbausteineLabel = Color.White;
        public static Color FarbeTextbausteineHintergrund = Color.DarkGray;
        public static Color FarbeHintergrundButton = Color.FromRgb(150, 150, 150);
        public static Color FarbeTextNormal = Color.FromRgb(96, 96, 96);
        public static Color FarbeTextTitel = Color.FromRgb(209, 22, 29);
        public static Color FarbeTextInfo = Color.Black;
        public static Color FarbeTextAusgegraut = Color.FromRgb(220, 220, 220);
        public static Color FarbeTextButton = Color.White;
        public static Color FarbeTextActionbar = Color.White;
        public static Color FarbeTextMenue = Color.White;
        public static Color FarbeListeNormal = Color.Black;
        /// <summary>
        /// This works because static initializers run in declaration order and FarbeTextNormal is
        /// declared above. Moving this line above FarbeTextNormal would copy the
        /// not-yet-initialised default Color. The value is copied once, so a later change to
        /// FarbeTextNormal does not carry over to this field.
        /// </summary>
        public static Color FarbeListeDetail = FarbeTextNormal;
        public static Color FarbeTabelleTitel = Color.Black;
        /// <summary>
        /// This field depends on declaration order in the same way as FarbeListeDetail: it copies
        /// FarbeTextNormal's value once, when the type is initialised.
        /// </summary>
        public static Color FarbeTabelleNormal = FarbeTextNormal;
        public static Color FarbeAusgewaehlterMa = Color.FromRgb(209, 22, 29);
        public static Color FarbeNichtAusgewaehlterMa = Color.LightGray;
        public static Color MitarbeiterKachelBorder = Color.LightGray;
        public static Color FarbeCheckboxAktiv = Color.FromRgb(134, 186, 24);
        public static Color FarbeSwipeLoeschen = Color.FromRgb(209, 22, 29);

        /// <summary>
        /// These spacing values are in device-independent units. They are combined below into
        /// Thickness values in left, top, right, bottom order. None of these ints is added to the
        /// dictionary, so they reach XAML only through the styles and paddings built from them.
        /// </summary>
        public static int AbstandGlobalLinks = 10;
        public static int AbstandGlobalRechts = 10;
        public static int AbstandGlobalOben = 15;
        public static int AbstandGlobalUnten = 15;
        public static int AbstandTitelOben = 10;
        public static int AbstandTitelUnten = 10;
        public static int AbstandButtonOben = 20;
        public static int AbstandButtonUnten = 10;
        public static int AbstandLabelInfoOben = 0;
        public static int AbstandLabelInfoUnten = 5;
        public static int AbstandListeObenUnten = 5;
        public static int RandEingabeOben = 5;
        public static int RandEingabeUnten = 5;
        public static int RandLabelDatenOben = 20;
        public static int RandLabelDatenUnten= 20;
        public static int AbstandLabelZuButton = 5;

        /// <summary>
        /// The d suffix keeps these values as double, which is the type of the FontSize properties
        /// the setters below target.
        /// </summary>
        public static double FontSizeGross = 24d;
        public static double FontSizeMittel = 20d;
        public static double FontSizeKlein = 15d;

        /// <summary>
        /// Field values are read here, not when a resource is looked up, so custom colours or
        /// spacing must be assigned before this call. Each Style object is built first, and all of
        /// them are registered together at the end.
        /// </summary>
        public static ResourceDictionary SetStyles() {                        
            // This style is stored under the key pageStyle, so a page gets this background only
            // when it names that key.
            Style pageStyle = new Style(typeof(Page)) {
                Setters = {
                    new Setter {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = FarbeHintergrundPage
                    },
                }
            };

            // Adds 10 units of padding at the top and bottom and none at the sides. Because it
            // targets Layout, any layout subclass that names the key can use it.
            Style pageLayoutStyle = new Style(typeof(Layout)) {
                Setters = {
                    new Setter {
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(0, 10, 0, 10)
                    },
                }
            };

            // Buttons get white text on grey, a corner radius of 6, full horizontal stretch and
            // vertical centring. FillAndExpand also claims spare space inside a StackLayout. With
            // the default fields the margin traces to Thickness(10, 20, 10, 10), so there is twice
            // as much room above the button as below it.
            Style buttonStyle = new Style(typeof(Button)) {
                Setters = {
                    new Setter {
                        Property = Button.TextColorProperty,
                        Value = FarbeTextButton
                    },
                    new Setter {
                        Property = Button.FontSizeProperty,
                        Value = FontSizeGross
                    },
                    new Setter {
                        Property = Button.BackgroundColorProperty,
                        Value = FarbeHintergrundButton
                    },
                    new Setter {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter {
                        Property = Button.CornerRadiusProperty,
                        Value = 6
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, AbstandButtonOben, AbstandGlobalRechts, AbstandButtonUnten)
                    }
                }
            };

            // Title labels use red text (FarbeTextTitel) at the middle size of 20. With the
            // default fields the margin is (10, 10, 10, 10).
            Style labelTitelStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextTitel
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = FontSizeMittel
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, AbstandTitelOben, AbstandGlobalRechts, AbstandTitelUnten)
                    }
                }
            };

            // This uses the same colour as labelTitelStyle, but at the large size of 24. Its right
            // margin is 0 instead of AbstandGlobalRechts, which gives (10, 10, 0, 10).
            Style labelTitelGrossStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextTitel
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = FontSizeGross
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, AbstandTitelOben, 0, AbstandTitelUnten)
                    }
                }
            };

            // Data labels sit on a white background with a margin of (10, 20, 10, 20) taken from
            // RandLabelDatenOben and RandLabelDatenUnten. Two data labels stacked on top of each
            // other are therefore at least 40 units apart, because their margins add up.
            Style labelDatenStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextNormal
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = FontSizeMittel
                    },
                    new Setter {
                        Property = Label.BackgroundColorProperty,
                        Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, RandLabelDatenOben, AbstandGlobalRechts, RandLabelDatenUnten)
                    }
                }
            };

            // This has the same text colour and size as labelDatenStyle, but a transparent
            // background and no margin setter, so the label keeps whatever margin it has on its
            // own.
            Style labelDatenOhneRandStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextNormal
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = FontSizeMittel
                    },
                    new Setter {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                }
            };

            // This is the same as labelDatenStyle except for the text colour: FarbeTextInfo
            // (black) instead of FarbeTextNormal.
            Style labelDatenStyleBlack = new Style(typeof(Label)) {
                Setters = {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextInfo
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = FontSizeMittel
                    },
                    new Setter {
                        Property = Label.BackgroundColorProperty,
                        Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, RandLabelDatenOben, AbstandGlobalRechts, RandLabelDatenUnten)
                    }
                }
            };

            // Info labels at the middle size use FarbeTextInfo. The margin (10, 0, 10, 5) leaves
            // no gap above the label and 5 units below it.
            Style labelInfoGrossStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextInfo
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = FontSizeMittel
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, AbstandLabelInfoOben, AbstandGlobalRechts, AbstandLabelInfoUnten)
                    }
                }
            };

            // This differs from labelInfoGrossStyle only in its colour (FarbeTextNormal) and its
            // small font size of 15. The margin stays (10, 0, 10, 5).
            Style labelInfoStyle = new Style(typeof (Label)) {
                Setters = {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextNormal
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = FontSizeKlein
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, AbstandLabelInfoOben, AbstandGlobalRechts, AbstandLabelInfoUnten)
                    }
                }
            };

            Style labelAbstandStyle = new Style(typeof(Label)) {
                Setters = {

                }
            };

            // Entry fields get the white label background and a tighter margin of (10, 5, 10, 5),
            // taken from RandEingabeOben and RandEingabeUnten.
            Style entryStyle = new Style(typeof(Entry)) {
                Setters = {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextNormal
                    },
                    new Setter {
                        Property = Entry.FontSizeProperty,
                        Value = FontSizeMittel
                    },
                    new Setter {
                        Property = Label.BackgroundColorProperty,
                        Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, RandEingabeOben, AbstandGlobalRechts, RandEingabeUnten)
                    }

                }
            };

            // This is the multi-line Editor counterpart of entryStyle, with the same colour, font
            // size, background and (10, 5, 10, 5) margin.
            Style editorStyle = new Style(typeof(Editor)) {
                Setters = {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = FarbeTextNormal
                    },
                    new Setter {
                        Property = Editor.FontSizeProperty,
                        Value = FontSizeMittel
                    },
                    new Setter {
                        Property = Label.BackgroundColorProperty,
                        Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, RandEingabeOben, AbstandGlobalRechts, RandEingabeUnten)
                    }

                }
            };


            // This time picker has no margin setter. The MitRand variant below is identical except
            // that it adds the input margin (10, 5, 10, 5).
            Style timePickerOhneRandStyle = new Style(typeof(TimePicker)) {
                Setters = {
                    new Setter {
                        Property = TimePicker.TextColorProperty,
                        Value = FarbeTextNormal
                    },
                    new Setter {
                        Property = TimePicker.BackgroundColorProperty,
                        Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                }
            };

            Style timePickerMitRandStyle = new Style(typeof(TimePicker)) {
                Setters = {
                    new Setter {
                        Property = TimePicker.TextColorProperty,
                        Value = FarbeTextNormal
                    },
                    new Setter {
                        Property = TimePicker.BackgroundColorProperty,
                        Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, RandEingabeOben, AbstandGlobalRechts, RandEingabeUnten)
                    }
                }
            };

            // This has the same four setters as timePickerMitRandStyle, targeted at Picker
            // instead.
            Style pickerStyle = new Style(typeof(Picker)) {
                Setters = {
                    new Setter {
                        Property = Picker.TextColorProperty,
                        Value = FarbeTextNormal
                    },
                    new Setter {
                        Property = Picker.BackgroundColorProperty,
                        Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(AbstandGlobalLinks, RandEingabeOben, AbstandGlobalRechts, RandEingabeUnten)
                    }
                }
            };

            // These are plain Thickness values, not styles: (10, 0, 10, 0) for stack layouts, (10,
            // 5, 10, 5) for list cells and (10, 10, 10, 10) for info boxes. They are stored by
            // key, so a consumer binds them to a Padding or Margin property rather than to Style.
            Thickness stacklayoutPadding = new Thickness(AbstandGlobalLinks, 0, AbstandGlobalRechts, 0);

            Thickness listCellPadding = new Thickness(AbstandGlobalLinks, AbstandListeObenUnten, AbstandGlobalRechts, AbstandListeObenUnten);

            Thickness infoboxPadding = new Thickness(AbstandGlobalLinks, 10, AbstandGlobalRechts, 10);

            Style listStyle = new Style(typeof(TextCell))
            {

                Setters = {
                    new Setter {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = ListView.RowHeightProperty,
                        Value = 63
                    }
                }
            };

            // A Switch is pushed to the right edge by LayoutOptions.End and centred vertically.
            // Its margin of (0, 10, 10, 10) leaves no gap on its left.
            Style listViewSwitchStyle = new Style(typeof(Switch)) {
                Setters = {
                    new Setter {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.End
                    },
                    new Setter {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(0, 10, 10, 10)
                    }
                }
            };


            // This gives a uniform 50-unit border on all four sides.
            Thickness popupPageRand = new Thickness(50);

            // This Grid style has a white background. The left margin of -15 pulls the grid 15
            // units past its container's left edge, and the padding of (30, 5, 30, 5) insets its
            // content.
            Style NavigationBarStyle = new Style(typeof(Grid)) {
                Setters = {
                    new Setter {
                       Property = Grid.BackgroundColorProperty,
                       Value = FarbeHintergrundLabel
                    },
                    new Setter {
                        Property = View.MarginProperty,
                        Value = new Thickness(-15, 0, 0, 0)
                    },
                    new Setter {
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(30, 5, 30, 5)
                    }
                }
            };

            // ResourceDictionary.Add throws on a duplicate key, so every key here must stay
            // unique. Keys are case-sensitive, so lookups must use exactly these strings. This
            // includes FarbeAusgewaehlterMA, which ends in an upper-case A even though its field
            // name ends in Ma.
            var res = new ResourceDictionary();
            res.Add("FarbeAusgewaehlterMA", FarbeAusgewaehlterMa);
            res.Add("FarbeHintergrundActionbar", FarbeHintergrundActionbar);
            res.Add("FarbeHintergrundButton", FarbeHintergrundButton);
            res.Add("FarbeHintergrundLabel", FarbeHintergrundLabel);
            res.Add("FarbeHintergrundMenue", FarbeHintergrundMenue);
            res.Add("FarbeHintergrundPage", FarbeHintergrundPage);
            res.Add("FarbeListeDetail", FarbeListeDetail);
            res.Add("FarbeListeNormal", FarbeListeNormal);
            res.Add("FarbeTabelleNormal", FarbeTabelleNormal);
            res.Add("FarbeTabelleTitel", FarbeTabelleTitel);
            res.Add("FarbeTextActionbar", FarbeTextActionbar);
            res.Add("FarbeTextAusgegraut", FarbeTextAusgegraut);
            res.Add("FarbeTextButton", FarbeTextButton);
            res.Add("FarbeTextInfo", FarbeTextInfo);
            res.Add("FarbeTextMenue", FarbeTextMenue);
            res.Add("FarbeTextNormal", FarbeTextNormal);
            res.Add("FarbeTextTitel", FarbeTextTitel);
            res.Add("FarbeSwipeLoeschen", FarbeSwipeLoeschen);
            res.Add("FarbeTextbausteineLabel", FarbeTextbausteineLabel);
            res.Add("FarbeTextbausteineHintergrund", FarbeTextbausteineHintergrund);
            // The font sizes are stored as double under the same names as their fields, so XAML
            // can use them directly for FontSize.
            res.Add("FontSizeGross", FontSizeGross);
            res.Add("FontSizeMittel", FontSizeMittel);
            res.Add("FontSizeKlein", FontSizeKlein);

            // Because the styles are stored under string keys, they are explicit styles: an
            // element of the target type gets one only when it names the key, for example through
            // a StaticResource lookup of buttonStyle.
            res.Add("pageStyle", pageStyle);
            res.Add("pageLayoutStyle", pageLayoutStyle);
            res.Add("buttonStyle", buttonStyle);
            res.Add("labelTitelStyle", labelTitelStyle);
            res.Add("labelTitelGrossStyle", labelTitelGrossStyle);
            res.Add("labelDatenStyle", labelDatenStyle);
            res.Add("labelDatenOhneRandStyle", labelDatenOhneRandStyle);
            res.Add("labelDatenStyleBlack", labelDatenStyleBlack);
            res.Add("labelInfoGrossStyle", labelInfoGrossStyle);
            res.Add("labelInfoStyle", labelInfoStyle);
            res.Add("labelAbstandStyle", labelAbstandStyle);
            res.Add("entryStyle", entryStyle);
            res.Add("editorStyle", editorStyle);
            res.Add("timePickerMitRandStyle", timePickerMitRandStyle);
            res.Add("timePickerOhneRandStyle", timePickerOhneRandStyle);
            res.Add("pickerStyle", pickerStyle);
            res.Add("listStyle", listStyle);
            res.Add("stacklayoutPadding", stacklayoutPadding);
            res.Add("listCellPadding", listCellPadding);
            res.Add("infoboxPadding", infoboxPadding);
            res.Add("popupPageRand", popupPageRand);
            res.Add("listViewSwitchStyle", listViewSwitchStyle);
            res.Add("NavigationBarStyle", NavigationBarStyle);

            // The caller receives the new dictionary. Nothing in this class keeps a reference to
            // it, so the results of separate calls do not affect each other.
            return res;
        }
    }

}
