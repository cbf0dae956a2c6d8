/*
 * Shows an HTML form for the selected order inside a hybrid web view and connects the page's
 * script to native code. The constructor runs InitPage, which builds the view, registers named
 * script callbacks and, once loading finishes, sends the view model to the script and restores any
 * saved draft. Script callbacks open native time and material entry pages, whose view models are
 * kept per table id in two dictionaries. Saving reads every input, select and textarea value plus
 * those table rows into JSON stored as a draft. Finishing passes the data to the view model and
 * deletes the draft.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Fentetor.App2.Functions;
using Fentetor.App2.Models;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NodaTime.Serialization.JsonNet;
using Plugin.ExternalMaps;
using Plugin.ExternalMaps.Abstractions;
using Rg.Plugins.Popup.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fentetor.App2.Views
{
    public class FormularPage : ContentPage
    {
        /// <summary>
        /// Form file loaded as the web view's Uri. It is also stored with a new draft so the same
        /// form can be reopened later.
        /// </summary>
        private readonly string _dateiname;
        private readonly string _formulartitel;
        private readonly Apps.Common.ViewModels.AuftragsbaumItem _gewaehlterAuftrag;
        private readonly IApp _app;
        private readonly Logger _logger;
        private readonly FormularViewModel _formularViewModel;
        private readonly ZeitdatenViewModel _zeitdatenViewModel;
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        private Apps.Common.Views.HybridWebView _hybridView;
        /// <summary>
        /// Saved draft this page was opened from. It is null for a new form until the first save
        /// creates one, after which later saves update the same record.
        /// </summary>
        private IFormularzwischenstand _zwischenstand;
        private FormularZeiteneingabePage _formularZeiteneingabePage;
        private FormularMaterialeingabePage _formularMaterialeingabePage;
        /// <summary>
        /// Time entry view models keyed by the table id the page script sends. Saving, restoring
        /// and finishing all read this map, so a table's rows persist across repeated openings of
        /// its entry page.
        /// </summary>
        private Dictionary<int, FormularZeiteneingabeViewModel> _zeitenViewModels;
        /// <summary>
        /// Material entry view models keyed by table id, used the same way as the time entry map.
        /// </summary>
        private Dictionary<int, FormularMaterialeingabeViewModel> _materialViewModels;

        /// <summary>
        /// Rebuilds the order item from the draft's stored order id, hand order id and label,
        /// passing HandauftragsId.HasValue as the flag beside it. The page then opens with the
        /// draft's form file and title, and because the draft is non-null, restore and delete are
        /// enabled.
        /// </summary>
        public static FormularPage VonZwischenstand(IFormularzwischenstand zwischenstand, FormularViewModel formularViewModel, ZeitdatenViewModel zeitdatenViewModel, IApp app, Logger logger, IDatabaseService db, AppKonfig konfig)
        {
            var gewaehlterAuftrag = new Apps.Common.ViewModels.AuftragsbaumItem(zwischenstand.Auftragsbezeichnung, "", zwischenstand.AuftragsId, zwischenstand.HandauftragsId, zwischenstand.HandauftragsId.HasValue, false, string.Empty, null);
            return new FormularPage(zwischenstand.Formularname, zwischenstand.Formulartitel, zwischenstand, gewaehlterAuftrag, app, logger, formularViewModel, zeitdatenViewModel, db, konfig);
        }

        /// <summary>
        /// Set once the web view reports LoadFinished. Until then HandlePropertyChanged sends
        /// nothing to the script, because its functions don't exist yet.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Dates are written as ISO strings and read back as DateTimeOffset in local time. InitPage
        /// adds NodaTime support, so this must run before any draft is serialized or deserialized.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateParseHandling = DateParseHandling.DateTimeOffset,
            DateTimeZoneHandling = DateTimeZoneHandling.Local
        };

        /// <summary>
        /// Stores the dependencies and builds the page at once. A non-null draft means the page was
        /// opened from saved state.
        /// </summary>
        public FormularPage(string dateiname, string formulartitel, IFormularzwischenstand zwischenstand, Apps.Common.ViewModels.AuftragsbaumItem gewaehlterAuftrag, IApp app, Logger logger, FormularViewModel formularViewModel, ZeitdatenViewModel zeitdatenViewModel, IDatabaseService db, AppKonfig konfig)
        {
            _dateiname = dateiname;
            _formulartitel = formulartitel;
            _zwischenstand = zwischenstand;
            _gewaehlterAuftrag = gewaehlterAuftrag;
            _app = app;
            _logger = logger;
            _formularViewModel = formularViewModel;
            _zeitdatenViewModel = zeitdatenViewModel;
            _db = db;
            _konfig = konfig;

            InitPage(_zwischenstand != null);
        }

        /// <summary>
        /// Without a selected order, the page shows only a bold centered message and registers no
        /// web view or callbacks.
        /// </summary>
        private void InitPage(bool vonZwischenstand)
        {
            _jsonSerializerSettings.ConfigureForNodaTime(NodaTime.DateTimeZoneProviders.Tzdb);

            _zeitenViewModels = new Dictionary<int, FormularZeiteneingabeViewModel>();
            _materialViewModels = new Dictionary<int, FormularMaterialeingabeViewModel>();

            _formularViewModel.LadeMitarbeiterdaten();

            if (_gewaehlterAuftrag != null)
            {
                InitGui(vonZwischenstand);

                // Clears the checked mark on every listed time booking before a draft is restored.
                // CheckZeitbuchung then marks only the bookings the draft refers to.
                foreach (var zeitdatenListitem in _zeitdatenViewModel.ZeitdatenListitems)
                {
                    zeitdatenListitem.ForEach(zeitdaten => zeitdaten.IsChecked = false);
                }

                // The handler sends the FormularViewModel set as BindingContext in InitGui.
                // Restoring a draft has to wait for this event, because it writes values into DOM
                // elements that exist only after loading.
                _hybridView.LoadFinished += (s, e) =>
                {
                    _loaded = true;
                    _hybridView.CallJsFunction("onViewModelData", BindingContext);

                    if (_zwischenstand != null)
                    {
                        // Not awaited, because the method is async void. The wait popup it opens
                        // is what blocks the user meanwhile.
                        EingabedatenWiederherstellenAsync();
                    }
                };
            }
            else
            {
                Content = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = AppResources.FormularFehlerAuftragAuswaehlen,
                    FontAttributes = FontAttributes.Bold
                };
            }
        }

        /// <summary>
        /// Order matters here. SetzeAuftrag runs before the title reads Auftrag, and the callbacks
        /// are registered before the view becomes the page content. If Auftrag is null, the format
        /// argument is null and the title shows an empty label.
        /// </summary>
        private void InitGui(bool vonZwischenstand)
       	{
            _formularViewModel.SetzeAuftrag(_gewaehlterAuftrag);
            Title = string.Format(AppResources.FormularTitel, _formularViewModel.Auftrag?.Bezeichnung);
            InitToolbar(vonZwischenstand);

            _hybridView = new Apps.Common.Views.HybridWebView
            {
                Uri = _dateiname,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Each name is the identifier the page script uses to call back into native code. The
            // handler receives the script's string argument, which is JSON for the table and popup
            // callbacks.
            _hybridView.RegisterCallback("eingabeCallback", DateneingabeOeffnen);
            _hybridView.RegisterCallback("zeiteneingabeCallback", ZeiteneingabeOeffnen);
            _hybridView.RegisterCallback("zeiteneingabeCheckedCallback", OnZeiteneingabeChecked);
            _hybridView.RegisterCallback("materialeingabeCallback", MaterialeingabeOeffnen);
            _hybridView.RegisterCallback("materialeingabeCheckedCallback", OnMaterialeingabeChecked);
            _hybridView.RegisterCallback("abschliessenCallback", FormularAbschliessen);
            _hybridView.RegisterCallback("verwerfenCallback", FormularVerwerfenAsync);
            _hybridView.RegisterCallback("oeffnePopupCallBack", OeffnePopupCallBack);

            // Only on iOS does the page get 20 units of top padding; every other platform gets
            // none.
            if (Device.RuntimePlatform == "iOS")
            {
                this.Padding = new Thickness(0, 20, 0, 0);
            }
            else
            {
                this.Padding = new Thickness(0, 0, 0, 0);
            }
            Content = _hybridView;
            BindingContext = _formularViewModel;
        }

        /// <summary>
        /// Toolbar priorities 3 to 0 order finish, discard, save and delete. Save appears only when
        /// the FeatureFormularSpeichern setting is true, and delete only for a page opened from a
        /// draft.
        /// </summary>
        private void InitToolbar(bool vonZwischenstand)
        {
            // The parameterless FormularAbschliessen only asks the script to run
            // sendeAbschliessen. The overload taking a string is the one registered as
            // abschliessenCallback.
            ToolbarItems.Add(new ToolbarItem("Abschliessen", "formular_abschliessen", FormularAbschliessen, ToolbarItemOrder.Default, 3));
            ToolbarItems.Add(new ToolbarItem("Verwerfen", "formular_verwerfen", FormularVerwerfen, ToolbarItemOrder.Default, 2));
            if (_konfig.GetKonfig<bool>(AppKonfig.FeatureFormularSpeichern).Wert)
            {
                ToolbarItems.Add(new ToolbarItem("Speichern", "formular_speichern", FormularSpeichernAsync, ToolbarItemOrder.Default, 1));
            }
            if (vonZwischenstand)
            {
                ToolbarItems.Add(new ToolbarItem("Löschen", "formular_loeschen", ZwischenstandLoeschenAsync, ToolbarItemOrder.Default, 0));
            }
        }

        /// <summary>
        /// Deletes the stored draft by id after the user confirms, then closes this modal page. A
        /// cancelled dialog or a null draft leaves everything as it was.
        /// </summary>
        private async void ZwischenstandLoeschenAsync()
        {
            bool doDelete = _zwischenstand != null;
            if (doDelete)
            {
                doDelete = await DisplayAlert(AppResourcesCommon.PopupHinweis, AppResources.WarnungZwischenstandLoeschen, AppResourcesCommon.PopupButtonOK, AppResourcesCommon.PopupButtonAbbrechen);
            }
            if (doDelete)
            {
                _db.DeleteFormularzwischenstand(_zwischenstand.Id);
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Shows the wait popup, parses the draft JSON and writes the values back into the loaded
        /// page. It then rebuilds each time and material table view model and pushes its row JSON
        /// to the script through the same callbacks a finished entry page uses. The popup closes at
        /// the end, also when the JSON was null.
        /// </summary>
        public async void EingabedatenWiederherstellenAsync()
        {
            await OeffneWartepopupAsync();
            var eingabedaten = JsonConvert.DeserializeObject<FormularEingabedaten>(_zwischenstand.Eingabedaten, _jsonSerializerSettings);
            if (eingabedaten != null)
            {
                // Only entries with a non-empty Value are restored. RestoreInputsAsync groups
                // radio and checkbox entries by name within this filtered list, not within the
                // full saved list.
                await RestoreInputsAsync(eingabedaten.HtmlFormElements.Where(e => !string.IsNullOrEmpty(e.Value)).ToList());

                // Bookings are loaded only when the draft has time tables, so CheckZeitbuchung has
                // a list to mark.
                if (eingabedaten.ZeitenViewModels.Any())
                {
                    await _zeitdatenViewModel.LadeZeitbuchungenAsync(false);
                }

                foreach (var input in eingabedaten.ZeitenViewModels)
                {
                    input.Value.ForEach(CheckZeitbuchung);
                    var zevm = new FormularZeiteneingabeViewModel(input.Key, _formularViewModel.Mitarbeiter, _formularViewModel.BenutzerMitarbeiterId, _zeitdatenViewModel, _db, _app, _logger)
                    {
                        Zeilen = new System.Collections.ObjectModel.ObservableCollection<FormularTabellenzeileEditModel>(input.Value)
                    };
                    OnZeiteneingabeBeendet(zevm.GetDatenJson());
                    // Dictionary.Add throws if the key already exists. It relies on the maps being
                    // empty when the restore runs.
                    _zeitenViewModels.Add(input.Key, zevm);
                }
                foreach (var input in eingabedaten.MaterialViewModels)
                {
                    var mevm = new FormularMaterialeingabeViewModel(_gewaehlterAuftrag, input.Key, OnMaterialeingabeBeendet, _app, _konfig, _logger, _db)
                    {
                        Zeilen = new System.Collections.ObjectModel.ObservableCollection<FormularMaterialzeileEditModel>(input.Value)
                    };
                    OnMaterialeingabeBeendet(mevm.GetDatenJson());
                    _materialViewModels.Add(input.Key, mevm);
                }
            }
            await SchliesseWartepopupAsync();
        }

        /// <summary>
        /// Marks every listed booking whose Id matches the row's booking id, in every list. Rows
        /// without a booking id are ignored.
        /// </summary>
        private void CheckZeitbuchung(FormularZeitenzeileEditModel zeile)
        {
            if (!zeile.ZeitbuchungsId.HasValue) return;

            foreach (var zeitdatenListitem in _zeitdatenViewModel.ZeitdatenListitems)
            {
                var zeitdaten = zeitdatenListitem.FirstOrDefault(zli => zli.Id == zeile.ZeitbuchungsId);
                if (zeitdaten != null)
                {
                    zeitdaten.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// If any signature pad has been drawn on, the user is asked first; answering no cancels
        /// the save. Signature canvases aren't among the collected input, select and textarea
        /// elements. The draft is created on first save and overwritten afterwards, then stored,
        /// and the page closes.
        /// </summary>
        private async void FormularSpeichernAsync()
        {
            var showWarning = await CheckInputInSignaturePadAsync();
            if (showWarning)
            {
                // DisplayAlert returns true for the accept button. So answering yes makes
                // showWarning false and the save continues.
                showWarning = !await DisplayAlert(AppResourcesCommon.PopupWarnung, AppResources.FormularSpeichernUnterschriftVorhanden, AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein);
            }
            if (showWarning)
            {
                return;
            }

            await OeffneWartepopupAsync();

            var eingabedaten = new FormularEingabedaten();
            var elements =  await GetFormElementsByTagNameAsync("input");
            elements.AddRange(await GetFormElementsByTagNameAsync("select"));
            elements.AddRange(await GetFormElementsByTagNameAsync("textarea"));

            eingabedaten.HtmlFormElements = elements;

            eingabedaten.MaterialViewModels = new Dictionary<int, IEnumerable<FormularMaterialzeileEditModel>>();
            foreach (var item in _materialViewModels)
            {
                eingabedaten.MaterialViewModels.Add(item.Key, item.Value.Zeilen);
            }

            eingabedaten.ZeitenViewModels = new Dictionary<int, IEnumerable<FormularZeitenzeileEditModel>>();
            foreach (var item in _zeitenViewModels)
            {
                // Cast throws InvalidCastException if any row in a time table is not a
                // FormularZeitenzeileEditModel.
                eingabedaten.ZeitenViewModels.Add(item.Key, item.Value.Zeilen.Cast<FormularZeitenzeileEditModel>());
            }

            if (_zwischenstand == null)
            {
                _zwischenstand = _db.CreateFormularzwischenstand(
                        _gewaehlterAuftrag.AuftragsId,
                        _gewaehlterAuftrag.HandauftragsId,
                        _gewaehlterAuftrag.Bezeichnung,
                        _dateiname,
                        _formulartitel,
                        CommonFunctions.GetNow(),
                        JsonConvert.SerializeObject(eingabedaten, _jsonSerializerSettings)
                    );
            }
            else
            {
                _zwischenstand.Eingabedaten = JsonConvert.SerializeObject(eingabedaten, _jsonSerializerSettings);
                _zwischenstand.Zeitstempel = CommonFunctions.GetNow();
            }

            _db.StoreFormularzwischenstand(_zwischenstand);
            await Navigation.PopModalAsync();
            await SchliesseWartepopupAsync();
        }

		/// <summary>
		/// Only asks the page script to run sendeVerwerfen. Confirmation and closing happen in
		/// FormularVerwerfenAsync.
		/// </summary>
		private void FormularVerwerfen()
		{ 
			_hybridView.CallJsFunction("sendeVerwerfen");
        }

        private void FormularAbschliessen()
        {
            _hybridView.CallJsFunction("sendeAbschliessen");
        }

        /// <summary>
        /// Any view model property change resends the whole view model to the script, but only
        /// after the page has loaded.
        /// </summary>
        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_loaded)
            {
                _hybridView.CallJsFunction("onViewModelData", BindingContext);
            }
        }

        /// <summary>
        /// The script returns true when any canvas with class signature_pad has a non-zero byte in
        /// its RGBA pixel data. A blank, fully transparent canvas gives false, and a page with no
        /// such canvas gives false from the empty some().
        /// </summary>
        private async Task<bool> CheckInputInSignaturePadAsync()
        {
            return Convert.ToBoolean(await _hybridView.EvaluateJavaScriptAsync("[].map.call(document.getElementsByClassName(\"signature_pad\"),e => e.getContext(\"2d\").getImageData(0, 0, e.width, e.height).data.some(x => x > 0)).some(x => x);"));
        }

        /// <summary>
        /// Makes one script round trip for the count, then two or three per element for id, name,
        /// the input type and the value or checked state, so cost grows with the number of fields.
        /// Elements are returned in document order.
        /// </summary>
        private async Task<List<HtmlFormElement>> GetFormElementsByTagNameAsync(string tagName)
        {
            var length = await _hybridView.EvaluateJavaScriptAsync("document.getElementsByTagName(\"" + tagName + "\").length");
            var count = Convert.ToInt32(length);
            var elements = new List<HtmlFormElement>();

            for (int i = 0; i < count; i++)
            {
                var element = new HtmlFormElement
                {
                    Id = await _hybridView.EvaluateJavaScriptAsync(String.Format("document.getElementsByTagName(\"{0}\")[{1}].id", tagName, i)),
                    Name = await _hybridView.EvaluateJavaScriptAsync(String.Format("document.getElementsByTagName(\"{0}\")[{1}].name", tagName, i))
                };

                string htmlInputType;
                if (tagName.ToLower() == "input")
                {
                    // The tag and type are joined and the hyphens removed before parsing. For
                    // example, input with type datetime-local becomes "inputdatetimelocal", which
                    // the case-insensitive parse matches to InputDateTimeLocal.
                    htmlInputType = tagName + (await _hybridView.EvaluateJavaScriptAsync(String.Format("document.getElementsByTagName(\"{0}\")[{1}].type", tagName, i))).Replace("-", "");
                }
                else
                {
                    htmlInputType = tagName;
                }

                // Elements whose tag and type don't name a FormElementType member are left out of
                // the result and are not saved.
                if (Enum.TryParse(htmlInputType, true, out FormElementType formElementType))
                {
                    element.Type = formElementType;

                    switch (element.Type)
                    {
                        case FormElementType.InputCheckbox:
                        case FormElementType.InputRadio:
                            // Checkboxes and radios store the checked state as returned by the
                            // script, not their value attribute. RestoreInputsAsync writes this
                            // string back into the script unquoted.
                            element.Value = await _hybridView.EvaluateJavaScriptAsync(String.Format("document.getElementsByTagName(\"{0}\")[{1}].checked", tagName, i));
                            break;

                        case FormElementType.InputText:
                        case FormElementType.InputHidden:
                        case FormElementType.InputNumber:
                        case FormElementType.InputDate:
                        case FormElementType.InputTime:
                        case FormElementType.InputDateTimeLocal:
                        case FormElementType.InputEmail:
                        case FormElementType.InputMonth:
                        case FormElementType.InputPassword:
                        case FormElementType.InputRange:
                        case FormElementType.InputSearch:
                        case FormElementType.InputTel:
                        case FormElementType.TextArea:
                        case FormElementType.InputUrl:
                        case FormElementType.InputWeek:
                        case FormElementType.Select:
                            element.Value = await _hybridView.EvaluateJavaScriptAsync(String.Format("document.getElementsByTagName(\"{0}\")[{1}].value", tagName, i));
                            break;

                        default:
                            element.Value = await _hybridView.EvaluateJavaScriptAsync(String.Format("document.getElementsByTagName(\"{0}\")[{1}].value", tagName, i));
                            break;
                    }

                    elements.Add(element);
                }
            }

            return elements;
		}

        /// <summary>
        /// Elements with an id are found with getElementById. Elements without one are found by
        /// name, using the first match, or by position within a same-named radio or checkbox group.
        /// Text-like values are JSON-serialized, so they arrive in the script as quoted strings.
        /// </summary>
        private async Task RestoreInputsAsync(List<HtmlFormElement> htmlFormElements)
        {
            for (int index = 0; index < htmlFormElements.Count; index++)
            {
                var htmlInput = htmlFormElements[index];

                if (!string.IsNullOrEmpty(htmlInput.Id))
                {
                    switch (htmlInput.Type)
                    {
                        case FormElementType.InputCheckbox:
                        case FormElementType.InputRadio:
                            await _hybridView.EvaluateJavaScriptAsync("document.getElementById(\"" + htmlInput.Id + "\").checked = " + htmlInput.Value);
                            break;

                        case FormElementType.InputText:
                        case FormElementType.InputHidden:
                        case FormElementType.InputNumber:
                        case FormElementType.InputDate:
                        case FormElementType.InputTime:
                        case FormElementType.InputDateTimeLocal:
                        case FormElementType.InputEmail:
                        case FormElementType.InputMonth:
                        case FormElementType.InputPassword:
                        case FormElementType.InputRange:
                        case FormElementType.InputSearch:
                        case FormElementType.InputTel:
                        case FormElementType.TextArea:
                        case FormElementType.InputUrl:
                        case FormElementType.InputWeek:
                        case FormElementType.Select:
                            await _hybridView.EvaluateJavaScriptAsync("document.getElementById(\"" + htmlInput.Id + "\").value = " + JsonConvert.SerializeObject(htmlInput.Value));
                            break;

                        default:
                            await _hybridView.EvaluateJavaScriptAsync("document.getElementById(\"" + htmlInput.Id + "\").value = " + JsonConvert.SerializeObject(htmlInput.Value));
                            break;
                    }
                }
                else
                {
                    switch (htmlInput.Type)
                    {
                        case FormElementType.InputCheckbox:
                        case FormElementType.InputRadio:
                            // Counts entries with this name across the whole list, not just from
                            // index onward.
                            var count = htmlFormElements.Count(i => i.Name == htmlInput.Name);
                            // GetRange(index, count) expects all elements with this name to sit
                            // next to each other, starting at index. That holds when they were
                            // read in document order. Each checked entry in the group is
                            // restored at its position within the group.
                            if (count > 1)  // More than 1 input with the same name. Probably a list of checkboxes foreach row in a table
                            {
                                var group = htmlFormElements.GetRange(index, count);
                                for (int pos = 0; pos < group.Count; pos++)
                                {
                                    // Only checked entries are written. Unchecked group members
                                    // keep whatever state the freshly loaded page gives them.
                                    if (Convert.ToBoolean(group[pos].Value))
                                    {
                                        await _hybridView.EvaluateJavaScriptAsync("document.getElementsByName(\"" + htmlInput.Name + "\")" + String.Format("[{0}].checked = \"{1}\"", pos, true));
                                    }
                                }

                                // Skips the rest of the group. For example, with three same-named
                                // checkboxes at indices 4 to 6, count is 3, index becomes 6, and
                                // the loop continues at 7.
                                index = index + count - 1;
                            }
                            else
                            {
                                await _hybridView.EvaluateJavaScriptAsync("document.getElementsByName(\"" + htmlInput.Name + "\")[0].checked = " + htmlInput.Value);
                            }
                            break;

                        case FormElementType.InputText:
                        case FormElementType.InputHidden:
                        case FormElementType.InputNumber:
                        case FormElementType.InputDate:
                        case FormElementType.InputTime:
                        case FormElementType.InputDateTimeLocal:
                        case FormElementType.InputEmail:
                        case FormElementType.InputMonth:
                        case FormElementType.InputPassword:
                        case FormElementType.InputRange:
                        case FormElementType.InputSearch:
                        case FormElementType.InputTel:
                        case FormElementType.TextArea:
                        case FormElementType.InputUrl:
                        case FormElementType.InputWeek:
                        case FormElementType.Select:
                            await _hybridView.EvaluateJavaScriptAsync("document.getElementsByName(\"" + htmlInput.Name + "\")[0].value = " + JsonConvert.SerializeObject(htmlInput.Value));
                            break;

                        default:
                            await _hybridView.EvaluateJavaScriptAsync("document.getElementsByName(\"" + htmlInput.Name + "\")[0].value = " + JsonConvert.SerializeObject(htmlInput.Value));
                            break;
                        }
                    }
            }
        }

        /// <summary>
        /// The open and close tasks are started but not awaited. Every action other than Oeffnen
        /// closes the top popup.
        /// </summary>
        private void HandlePopupEvent(object sender, PopupEventArgs e)
        {
            switch (e.Aktion)
            {
                case PopupEventArgs.EAktion.Oeffnen:
                    OeffneWartepopupAsync();
                    break;
                case PopupEventArgs.EAktion.Schliessen:
                default:
                    SchliesseWartepopupAsync();
                    break;
            }
        }

        /// <summary>
        /// Pushes a new WartePopupPage through the app. SchliesseWartepopupAsync pops whatever
        /// popup is on top, so each open is expected to be followed by exactly one close.
        /// </summary>
        private async Task OeffneWartepopupAsync()
        {
            await _app.OeffnePopupPageAsync(new WartePopupPage());
        }

        private async Task SchliesseWartepopupAsync()
        {
            await _app.PopPopupPageAsync();
        }

        /// <summary>
        /// Subscriptions are added here and removed in OnDisappearing, so each appearance adds the
        /// handlers exactly once.
        /// </summary>
        protected override void OnAppearing()
        {
            _formularViewModel.PropertyChanged += HandlePropertyChanged;
            _formularViewModel.PopupEvent += HandlePopupEvent;
        }

        protected override void OnDisappearing()
        {
            _formularViewModel.PropertyChanged -= HandlePropertyChanged;
            _formularViewModel.PopupEvent -= HandlePopupEvent;
        }

        /// <summary>
        /// This callback opens nothing. It logs the data and shows an error alert from resources on
        /// the UI thread.
        /// </summary>
        protected void DateneingabeOeffnen(string data)
        {
            _logger.Info(GetType(), $"DateneingabeOeffnen(data='{data}')");
            Device.BeginInvokeOnMainThread(async () => { await DisplayAlert(AppResourcesCommon.PopupFehler , AppResources.FormularDateneingabeVeraltet, AppResourcesCommon.ButtonOK); });
        }

        /// <summary>
        /// Reads TabellenId and the Spalten column array from the script's JSON. The table's view
        /// model is created on first use and then reused, while a new entry page is built each time
        /// and shown modally on the UI thread.
        /// </summary>
        protected void ZeiteneingabeOeffnen(string data)
        {
            _logger.Info(GetType(), $"ZeiteneingabeOeffnen(data='{data}')");
            JObject jsonData = JObject.Parse(data);
            var tabellenId = jsonData.Value<int>("TabellenId");
            var spalten = jsonData.Value<JArray>("Spalten");
            if (!_zeitenViewModels.ContainsKey(tabellenId))
            {
                _zeitenViewModels.Add(tabellenId, new FormularZeiteneingabeViewModel(tabellenId, _formularViewModel.Mitarbeiter, _formularViewModel.BenutzerMitarbeiterId, _zeitdatenViewModel, _db, _app, _logger));
            }
            // This field is overwritten with each opening, so checked callbacks from the script
            // always reach the latest time entry page.
            _formularZeiteneingabePage = new FormularZeiteneingabePage(_zeitenViewModels[tabellenId], _logger, spalten, OnZeiteneingabeBeendet, _db, _konfig);
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(new NavigationPage(_formularZeiteneingabePage) { BarTextColor = FentetorStyle.FarbeTextActionbar, BarBackgroundColor = FentetorStyle.FarbeFentetorRot });
            });
        }

        /// <summary>
        /// Works like ZeiteneingabeOeffnen. The column configuration is set only while the view
        /// model has none, and a fresh MaterialBaumViewModel with its own MaterialService is
        /// attached each time.
        /// </summary>
        protected void MaterialeingabeOeffnen(string data)
        {
            _logger.Info(GetType(), $"MaterialeingabeOeffnen(data='{data}')");
            JObject jsonData = JObject.Parse(data);
            var tabellenId = jsonData.Value<int>("TabellenId");
            var spalten = jsonData.Value<JArray>("Spalten");

            if (!_materialViewModels.ContainsKey(tabellenId))
            {
                _materialViewModels.Add(tabellenId, new FormularMaterialeingabeViewModel(_gewaehlterAuftrag, tabellenId, OnMaterialeingabeBeendet, _app, _konfig, _logger, _db));
            }
            if (!_materialViewModels[tabellenId].SpaltenKonfig.Any())
            {
                _materialViewModels[tabellenId].SetzeSpaltenKonfig(spalten);
            }
            _materialViewModels[tabellenId].MaterialBaumViewModel = new MaterialBaumViewModel(new MaterialService(_app, _db, _konfig), _app, _logger);
            _formularMaterialeingabePage = new FormularMaterialeingabePage(_materialViewModels[tabellenId]);
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(new NavigationPage(_formularMaterialeingabePage) { BarTextColor = FentetorStyle.FarbeTextActionbar, BarBackgroundColor = FentetorStyle.FarbeFentetorRot });
            });
        }

        /// <summary>
        /// Forwards a table's row JSON to the script. It is called when an entry page finishes and
        /// when a draft is restored.
        /// </summary>
        private void OnZeiteneingabeBeendet(string eingabe)
        {
            _hybridView.CallJsFunction("onZeiteneingabeBeendet", eingabe);
        }

        /// <summary>
        /// Forwards the script's validation result to the last opened time entry page. Nothing
        /// happens if none has been opened.
        /// </summary>
        private void OnZeiteneingabeChecked(string fehler)
        {
            _formularZeiteneingabePage?.OnEingabeChecked(fehler);
        }

        private void OnMaterialeingabeBeendet(string eingabe)
        {
            _hybridView.CallJsFunction("onMaterialeingabeBeendet", eingabe);
        }

        private void OnMaterialeingabeChecked(string fehler)
        {
            _formularMaterialeingabePage?.OnEingabeChecked(fehler);
        }

        /// <summary>
        /// Runs on the UI thread. The view model receives the script's data, the web view, and the
        /// rows of all material and time tables flattened into single sequences, with time rows
        /// cast as when saving. The draft is deleted and callbacks removed only after processing
        /// succeeds.
        /// </summary>
        protected void FormularAbschliessen(string data)
        {
            _logger.Info(GetType(), $"FormularAbschliessen(data='{data}')");

            Device.BeginInvokeOnMainThread(async () => 
			{
                try
                {
	                await _formularViewModel.VerarbeiteFormulardatenAsync(data, _hybridView,
	                    _materialViewModels.Select(mvm => mvm.Value).Select(mevm => mevm.Zeilen).SelectMany(ftzem => ftzem),
	                    _zeitenViewModels.Select(zvm => zvm.Value).Select(zevm => zevm.Zeilen).SelectMany(ftzem => ftzem).Cast<FormularZeitenzeileEditModel>());
	                if (_zwischenstand != null)
	                {
	                    _db.DeleteFormularzwischenstand(_zwischenstand.Id);
	                }
	                RemoveCallbacks();
				} catch (Exception ex)
				{
					_logger.Error(GetType(), string.Format(AppResources.FormularAbschliessenException, ex.Message) + ": " + ex.StackTrace);
					await DisplayAlert(AppResourcesCommon.PopupFehler, string.Format(AppResources.FormularAbschliessenException, ex.Message), AppResourcesCommon.ButtonOK);
				}
			});
        }

        /// <summary>
        /// Shows a yes/no dialog; only yes removes the callbacks and closes the modal page. The
        /// data argument is logged nowhere and not used, so a null value works here.
        /// </summary>
        protected async void FormularVerwerfenAsync(string data)
        {
            _logger.Info(GetType(), "FormularVerwerfen()");
            if (await DisplayAlert(AppResources.PopupFormularVerwerfen, AppResources.FormularVerwerfen, AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein))
            {
                RemoveCallbacks();
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Shows a native alert whose title, message and button text come from the script's JSON.
        /// </summary>
        protected async void OeffnePopupCallBack(string data)
        {
            _logger.Info(GetType(), $"OeffnePopupCallBack(data = '{data}')");
            var popupData = JsonConvert.DeserializeObject<PopupFromJs>(data);
            await DisplayAlert(popupData.Title, popupData.Message, popupData.ButtonText);
        }

        /// <summary>
        /// Unregisters the listed callback names so the script can't reach those handlers after the
        /// form is finished or discarded.
        /// </summary>
        protected void RemoveCallbacks()
        {
            _hybridView.RemoveCallback("eingabeCallback");
            _hybridView.RemoveCallback("eingabeCheckedCallback");
            _hybridView.RemoveCallback("zeiteneingabeCallback");
            _hybridView.RemoveCallback("zeiteneingabeCheckedCallback");
            _hybridView.RemoveCallback("abschliessenCallback");
            _hybridView.RemoveCallback("verwerfenCallback");
            _hybridView.RemoveCallback("oeffnePopupCallBack");
		}

        /// <summary>
        /// Returning true stops the platform's default back navigation. Leaving the page then
        /// depends on the discard dialog.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            FormularVerwerfenAsync(null);
            return true;
        }

        /// <summary>
        /// Shape of the JSON the script sends to oeffnePopupCallBack.
        /// </summary>
        protected class PopupFromJs
        {
            public string Title { get; set; }
            public string Message { get; set; }
            public string ButtonText { get; set; }
        }
    }
}
