/*
 * Builds and caches a tree of order folders, orders and manual orders from the database, and
 * tracks which entry the user has selected. GetAuftragsbaumRoot loads the tree lazily through
 * LadeAuftragsbaum. That method builds a raw tree, prunes it with EntferneLeereOrdner, stores
 * every remaining item in Alle and then fills each item's path parts in LadePfadteile.
 * DatenNeuLaden drops the cached root and re-reads the two feature flags, so the next access
 * rebuilds the tree. The commands open the order selection page or the order info page for the
 * current selection. SetzeGewaehltenAuftrag restores a selection from stored ids, and
 * ScanCodeAsync reads a QR code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.App2.Resources;
using Fentetor.App2.Views;
using Fentetor.BusinessLayer.Data;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils.Trees;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Fentetor.Apps.Common.Helper;

namespace Fentetor.App2.ViewModels
{
    public class AuftragsBaumViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly IDatabaseService _database;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        /// <summary>
        /// Read from configuration in the constructor and in DatenNeuLaden, and handed to
        /// AuftragsBaumPage when the selection page opens.
        /// </summary>
        private bool _scanAktiv;
        private readonly AuftragsinfoViewModel _auftragsinfoViewModel;

        public delegate void WorkflowCallback();

        public delegate void AuswahlCallback(AuftragsbaumItem item);

        public WorkflowCallback CallbackWorkflow;

        public AuswahlCallback CallbackAuswahl;

        public bool HatAuftragsinfoFreischaltung { get; set; }

        /// <summary>
        /// Replaced by LadeAuftragsbaum with the items of the pruned tree. LadePfadteile reads it
        /// to find folder parents.
        /// </summary>
        public List<AuftragsbaumItem> Alle { get; set; } = new List<AuftragsbaumItem>();

        #region AuftragsPfad
        

        private readonly IApp _app;

        /// <summary>
        /// Cached tree. Null means it is not loaded yet; DatenNeuLaden sets it back to null to
        /// force a rebuild.
        /// </summary>
        private TreeNode<AuftragsbaumItem> _auftragsbaumRoot;

        public AuftragsBaumViewModel(IApp app, IDatabaseService database, AppKonfig konfig, Logger logger)
        {
            _app = app;
            _database = database;
            _konfig = konfig;
            _logger = logger;
            _auftragsinfoViewModel = new AuftragsinfoViewModel(_app, _database, _logger);
            HatAuftragsinfoFreischaltung = _konfig.GetKonfig<bool>(AppKonfig.FeatureAuftragsinfo).Wert;
            
            _scanAktiv = _konfig.GetKonfig<bool>(AppKonfig.AuftragScannen).Wert;
            
            AuftragsinfoCommand = new Command(async () => { await OeffneAuftragsinfoAsync(); });
            AuftragAuswaehlenCommand = new Command(async () => { await AuftragAuswaehlen(); });
        }

        private AuftragsbaumItem _gewaehlterAuftrag;

        /// <summary>
        /// Both notifications are raised because GewaehlterAuftragPfadTeile is derived from the
        /// selection and has no setter of its own.
        /// </summary>
        public AuftragsbaumItem GewaehlterAuftrag
        {
            get { return _gewaehlterAuftrag; }
            set
            {
                _gewaehlterAuftrag = value;
                OnPropertyChanged("GewaehlterAuftrag");
                OnPropertyChanged("GewaehlterAuftragPfadTeile");
            }
        }

        /// <summary>
        /// With no selection this yields a single placeholder label. Otherwise the path is computed
        /// from the database on every read.
        /// </summary>
        public IEnumerable<String> GewaehlterAuftragPfadTeile
        {
            get
            {
                if (this.GewaehlterAuftrag == null)
                {    
                    return new List<string>(){ AppResourcesCommon.LabelBitteWaehlen };
                }
                return this.GewaehlterAuftrag.GetAuftragspfadMitEinrueckung(_database);
            }
        }

        /// <summary>
        /// Retourniert die gecachte Root Node des Auftragsbaums
        /// </summary>
        /// <returns>Root Node</returns>
        public TreeNode<AuftragsbaumItem> GetAuftragsbaumRoot()
        {
            // LadeAuftragsbaum runs on a thread-pool thread while the caller blocks until it
            // finishes. GetAwaiter().GetResult() rethrows the load's own exception rather than an
            // AggregateException.
            if (_auftragsbaumRoot == null)
            {
                _auftragsbaumRoot = Task.Run(LadeAuftragsbaum).GetAwaiter().GetResult();
            }
            return _auftragsbaumRoot;
        }

        /// <summary>
        /// Unlike the parameterless overload, this one does no selection, folder or manual-order
        /// check before loading the info data.
        /// </summary>
        public async Task OeffneAuftragsinfoAsync(AuftragsbaumItem viewmodel)
        {
            _auftragsinfoViewModel.LadeAuftragsdaten(viewmodel.AuftragsId);
            await _app.OeffnePageAsync(new AuftragsinfoPage(_auftragsinfoViewModel));
        }

        public async Task OeffneAuftragsinfoAsync()
        {
            if (GewaehlterAuftrag == null)
            {
                await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.AuftragsinfoFehlerKeineAuswahl);
                return;
            }

            // Info data is only shown for real orders, so manual orders and folders end with a
            // notice instead.
            if (GewaehlterAuftrag.IstHandauftrag || GewaehlterAuftrag.IstOrdner)
            {
                await _app.ShowAlert(AppResourcesCommon.PopupHinweis,
                    AppResources.AuftragsinfoFehlerNichtHandauftraege);
                return;
            }
            
            _auftragsinfoViewModel.LadeAuftragsdaten(GewaehlterAuftrag?.AuftragsId); 
            await _app.OeffnePageAsync(new AuftragsinfoPage(_auftragsinfoViewModel));
        }
        
        
        /// <summary>
        /// Leaves Alle and GewaehlterAuftrag untouched; only the tree cache and the two flags are
        /// refreshed.
        /// </summary>
        public void DatenNeuLaden()
        {
            _auftragsbaumRoot = null;
            HatAuftragsinfoFreischaltung = _konfig.GetKonfig<bool>(AppKonfig.FeatureAuftragsinfo).Wert;
            _scanAktiv = _konfig.GetKonfig<bool>(AppKonfig.AuftragScannen).Wert;
        }
    
        /// <summary>
        /// Ergänzt die Augtragsbaum Items mit Pfadstrings für geladene Aufträge
        /// </summary>
        private void LadePfadteile()
        {
            DateTime t0 = DateTime.Now;
            // Groups every item that has a VaterId by that id, so each parent path is computed
            // once per group rather than once per child. For example, three orders under folder 12
            // cost one path lookup instead of three.
            var parentGroups = Alle
                .Where(a => a.VaterId.HasValue)
                .GroupBy(g => g.VaterId)
                .ToDictionary(g => g.Key, g => g.ToList());


            foreach (var kvp in parentGroups)
            {
                var exampleChild = kvp.Value.FirstOrDefault();
                if (exampleChild == null)
                    continue;

                List<string> parentParts;

                // The kind of path lookup is chosen from the group's first child only, and the
                // resulting prefix is used for every sibling in the group.
                if (exampleChild.IstOrdner)
                {
                    var ordnerParent = Alle.FirstOrDefault(a => a.AuftragsId == exampleChild.VaterId);
                    parentParts = exampleChild.GetOrdnerpfadMitEinrueckung(ordnerParent, _database).ToList();
                }
                else
                {
                    parentParts = exampleChild.GetAuftragspfadMitEinrueckung(_database).ToList();
                }
                
                // The lookup returns the example child's own path, including its last entry.
                // Removing that entry leaves the prefix that all siblings share.
                if (parentParts.Any())
                   parentParts.Remove(parentParts.Last());

                foreach (var child in kvp.Value)
                {
                    var childParts = child.GetGeladenerAuftragspfadMitEinrueckung(parentParts).ToList();
                    // A child whose computed path has at most one part shows just its own
                    // Bezeichnung.
                    child.Auftragspfadteile = childParts.Count > 1 ? childParts : new List<string> { child.Bezeichnung };
                }
            }
            
            DateTime t1 = DateTime.Now;
            _logger.Info(GetType(), $"LadePfadteile() Zeitbedarf {(int)(t1 - t0).TotalMilliseconds} ms");

        }

        /// <summary>
        /// Lädt den Auftragsbaum aus der Datenbank
        /// Auftragsbaum besteht aus Handaufträgen und datenbank-commited Aufträgen
        /// </summary>
        /// <returns>die Root Node des Auftragsbaums</returns>
        private TreeNode<AuftragsbaumItem> LadeAuftragsbaum()
        {
            DateTime t0 = DateTime.Now;
            var treeNodeBuilder = new TreeBuilder<AuftragsbaumItem>();

            // Synthetic root folder with AuftragsId 0 and no VaterId. Folders and orders whose
            // VaterId is 0 attach to it because parents are matched by AuftragsId.
            AuftragsbaumItem rootNode = new AuftragsbaumItem("", "", 0, null, false, true, "item_auftragsordner.png", null);
                
            // The root is appended first with no parent, and Build().First() below takes the first
            // built tree as the whole tree.
            treeNodeBuilder.Append(rootNode, null);
            
            List<AuftragsbaumItem> abis = new List<AuftragsbaumItem>(){ rootNode };
            
            // Zuerst Ordner hinzufügen
            IOrderedEnumerable<IAuftragLike> alleAuftragsordner = _database.GetAlleAuftragsordner().OrderBy(ao => ao.BezeichnungGeraet);
            // abis holds only the root and the folders, sorted by device label. Orders later look
            // up their parents in this list.
            abis.AddRange(from IAuftragLike ao in alleAuftragsordner select new AuftragsbaumItem(ao.BezeichnungGeraet, ao.Nummer, ao.Id, null, false, true, "item_auftragsordner.png", ao.VaterId));
            
            // dann rekursiv Aufträge dranhängen
            foreach (AuftragsbaumItem ao in abis)
            {
                // Entries without a VaterId, including the root, are skipped here, so a folder
                // with a null VaterId is never appended.
                if (ao.VaterId != null)
                {
                    AuftragsbaumItem parent = abis.Find(a => a.AuftragsId == ao.VaterId);
                    if (parent == null)
                    {
                        // The entry is still appended below with a null parent, and only a warning
                        // is logged.
                        _logger.Warn(GetType(), $"LadeAuftragsbaum() VaterId {ao.VaterId.Value} nicht gefunden für Auftrag/Ordner Id={ao.AuftragsId}");
                    }

                    treeNodeBuilder.Append(ao, parent);
                }
            }

            // Handaufträge hinzufügen
            foreach (IHandauftrag ha in _database.GetHandauftraege())
            {
                // Manual orders have no AuftragsId, carry their Uuid instead, get VaterId 0 and
                // are hung directly under the root.
                var handauftrag = new AuftragsbaumItem(ha.Bezeichnung, String.Empty, null, ha.Uuid, true, false, "item_handauftrag.png", 0);
                treeNodeBuilder.Append(handauftrag, rootNode);
            }

            IOrderedEnumerable<IAuftragLike> alleAuftraege = _database.GetAlleAuftraege().OrderBy(a => a.BezeichnungGeraet);
            foreach (IAuftragLike a in alleAuftraege)
            {
                AuftragsbaumItem anode = new AuftragsbaumItem(a.BezeichnungGeraet, a.Nummer, a.Id, null, false, false, "item_auftrag.png", a.VaterId);
                // Parents of orders are searched among folders and the root only, never among
                // other orders. If no parent is found, a null parent is passed to Append.
                AuftragsbaumItem a_viewmodel = abis.Find(item => item.AuftragsId == anode.VaterId);
                treeNodeBuilder.Append(anode, a_viewmodel);
            }
            
            TreeNode<AuftragsbaumItem> tree = treeNodeBuilder.Build().First();
            
           // The pruned tree, not the raw one, becomes the cached root and the source of Alle.
           TreeNode<AuftragsbaumItem> main = EntferneLeereOrdner(tree);
           
           Alle = new List<AuftragsbaumItem>(main.Nodes().Select(n => n.Item));
            
            DateTime t1 = DateTime.Now;
            _logger.Info(GetType(), $"LadeAuftragsbaum() Zeitbedarf {(int)(t1 - t0).TotalMilliseconds} ms");
            
            // Must run after Alle is set, because the path computation reads Alle.
            LadePfadteile();
            return main;
        }

        private TreeNode<AuftragsbaumItem> EntferneLeereOrdner(TreeNode<AuftragsbaumItem> baum)
        {
            var kinder = baum.Nodes();
            List<TreeNode<AuftragsbaumItem>> rotkinder = new List<TreeNode<AuftragsbaumItem>>();
            foreach (var kind in kinder)
            {
                // A node is kept when any node returned by its Nodes() is a manual order or an
                // order. The condition reduces to IstHandauftrag || !IstOrdner.
                if (kind.Nodes().Any(ati => ati.Item.IstHandauftrag || (!ati.Item.IstHandauftrag && !ati.Item.IstOrdner)))
                {
                    rotkinder.Add(kind);
                }
            }
            
            var treeNodeBuilder = new TreeBuilder<AuftragsbaumItem>();
            // A fresh root item replaces the old one, so the returned tree never contains the root
            // built in LadeAuftragsbaum as its root.
            AuftragsbaumItem rootNode = new AuftragsbaumItem(string.Empty, string.Empty, 0, null, false, true, "item_auftragsordner.png", null);
            
            treeNodeBuilder.Append(rootNode, null);

            foreach (var item in rotkinder)
            {
                // A kept node goes under the kept folder whose AuftragsId equals its VaterId. If
                // no such folder was kept, it goes under the fresh root.
                var parent = rotkinder.Find(a => a.Item.IstOrdner && a.Item.AuftragsId == item.Item.VaterId)?.Item ?? rootNode;
                treeNodeBuilder.Append(item.Item, parent);
            }
            
            return treeNodeBuilder.Build().First();
        }

        #endregion


        #region commands

        public Command AuftragAuswaehlenCommand { get; }

        public async Task AuftragAuswaehlen()
        {
           

            try
            {
                WartePopupPage wp = new WartePopupPage(AppResources.Laedt, true);
                await _app.OeffnePopupPageAsync(wp);
                // GetAuftragsbaumRoot blocks while the tree loads, and the waiting popup opened
                // just before stays visible during that time.
                if (_auftragsbaumRoot == null)
                {
                    GetAuftragsbaumRoot();
                }

                // When the root is still null, the null-conditional comparison yields true and the
                // page-opening branch runs.
                if (_auftragsbaumRoot?.Children.Count != 0)
                {
                    // Without a selection the page starts at 0, the AuftragsId given to the tree
                    // root. Otherwise it starts at the folder holding the selected entry.
                    int vaterId = GewaehlterAuftrag?.VaterId ?? 0;
                    await _app.OeffnePageAsync(new AuftragsBaumPage(vaterId, this, _app, _logger, _scanAktiv));
                    await _app.PopPopupPageAsync(false);
                }
                else
                {
                    await _app.PopPopupPageAsync(false);
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis,
                        AppResourcesCommon.AuftragAuswaehlenKeineVorhanden);
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading or opening the page is logged, the waiting popup is
                // removed and the user is shown the exception's type name and message.
                _logger.Error(GetType(), "Exception in AuftragAuswaehlen: " + ex?.ToString() + ": " + ex.StackTrace);
                await _app.PopPopupPageAsync(false);
                await _app.ShowAlert(AppResourcesCommon.PopupFehler, String.Format(AppResourcesCommon.AuftragsauswahlOeffnenFehler, ex.GetType().Name, ex.Message));
            }
        }

        public Command AuftragsinfoCommand { get; }

        #endregion

        /// <summary>
        /// CallerMemberName fills in the calling property's name. The GewaehlterAuftrag setter
        /// passes names explicitly because it also notifies the derived property.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region data functions

        /// <summary>
        /// Retourniert für den Ordner mit gegebener Id die VaterId
        /// Sucht im gecachten Auftragsbaum nach dem Ordner mit der Id
        /// Wenn das Item existiert, retourniert die VaterId des Items, ansonsten null
        /// </summary>
        /// <param name="itemId">Id des Ordners</param>
        /// <returns>VaterId oder null</returns>
        public int? GetVaterId(int itemId)
        {
            try
            {
                // Only folders match. An order with the same id gives null, as does an id that is
                // not in the cached tree.
                AuftragsbaumItem item = _auftragsbaumRoot.Search(abi => abi.Item.AuftragsId == itemId && abi.Item.IstOrdner)
                    .FirstOrDefault()?.Item;
                return item?.VaterId;
            }
            catch (Exception e)
            {
                // Any exception during the search is logged and then treated like a missing
                // folder.
                _logger.Error(GetType(),
                    $"Fehler beim Ermitteln der VaterId {itemId}:\n {e}:\n{e.StackTrace}");
                return null;
            }
        }

        /// <summary>
        /// Setzt die Auftragsauswahl auf Basis der gegebenen Identities von Auftrag und Handauftrag
        /// </summary>
        /// <param name="auftragsId"></param>
        /// <param name="handauftragsId"></param>
        /// <param name="setzeExplizit"></param>
        public void SetzeGewaehltenAuftrag(AuftragId? auftragsId, Guid? handauftragsId, bool setzeExplizit)
        {
            // weicht die aktuelle Auswahl ab und existiert sie noch in der Datenbank,
            // bleibt sie erhalten, sofern nicht explizit gesetzt wird
            if (setzeExplizit == false &&
                (GewaehlterAuftrag != null
                 && ((AuftragId?) GewaehlterAuftrag.AuftragsId != auftragsId
                     || GewaehlterAuftrag.HandauftragsId != handauftragsId)
                 && (
                     (GewaehlterAuftrag != null && GewaehlterAuftrag.IstAuftrag &&
                      _database.GetAuftragById((AuftragId?) GewaehlterAuftrag.AuftragsId) != null)
                     || (GewaehlterAuftrag != null && !GewaehlterAuftrag.IstAuftrag
                                                   && _database.GetHandauftragByUuid(GewaehlterAuftrag
                                                       .HandauftragsId) != null))))
            {
                return;
            }

            // Reached when setzeExplizit is true, when nothing is selected, when the current
            // selection already has the requested ids, or when it no longer exists in the
            // database. Example: selected order 5, requested order 7, not explicit, and order 5
            // still in the database, so the selection stays 5. With setzeExplizit true it becomes
            // 7.
            SetzeAuftragVonId(auftragsId, handauftragsId);
        }

        private void SetzeAuftragVonId(AuftragId? auftragsId, Guid? handauftragsId)
        {
            // An order id takes precedence; the manual-order id is only used when auftragsId is
            // null.
            if (auftragsId != null)
            {
                var a = _database.GetAuftragById(auftragsId);
                if (a != null)
                {
                    // A new item is built from the database record, so even an unchanged id
                    // replaces the instance and raises both change notifications.
                    GewaehlterAuftrag = new AuftragsbaumItem(a);
                }
                else
                {
                    // A record that can't be found clears the selection rather than keeping the
                    // previous one.
                    GewaehlterAuftrag = null;
                    _logger.Warn(GetType(),
                        $"SetzeAuswahl() Auftrag für laufende Buchung nicht gefunden! {auftragsId}");
                }
            }
            else if (handauftragsId != null)
            {
                var ha = _database.GetHandauftragByUuid(handauftragsId.Value);
                if (ha != null)
                {
                    GewaehlterAuftrag = new AuftragsbaumItem(ha);
                }
                else
                {
                    GewaehlterAuftrag = null;
                    _logger.Warn(GetType(),
                        $"SetzeAuswahl() Handauftrag für laufende Buchung nicht gefunden! UUID {handauftragsId}");
                }
            }
            else //nicht initialisiert
            {
                // With both ids null the selection is cleared and a warning is logged.
                GewaehlterAuftrag = null;
                _logger.Warn(GetType(),
                    "SetzeAuswahl() kann keinen Auftrag setzen da AuftragsId und HandauftragsId null sind");
            }
        }

        // ScanCode Druck auf normalem Button
        public async Task<string> ScanCodeAsync()
        {
            // Restricts the scanner to QR codes, so other barcode formats are not reported.
            var opts = new ZXing.Mobile.MobileBarcodeScanningOptions()
            {
                PossibleFormats = new List<ZXing.BarcodeFormat>()
                {
                    ZXing.BarcodeFormat.QR_CODE
                }
            };

            ZXing.Mobile.MobileBarcodeScanner ms = new ZXing.Mobile.MobileBarcodeScanner();

            ZXing.Result result = await ms.Scan(opts);
            // A null scan result is returned as an empty string, so callers never receive null.
            return result != null ? result.Text : "";
        }

        #endregion
    }
}
