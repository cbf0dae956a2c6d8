/*
 * Builds and caches a material tree for selection, and tracks the chosen item and the material it
 * stands for. GetMatierialbaumRoot builds the tree once through LadeMaterialbaum, and
 * DatenNeuLaden clears that cache. LadeMaterialbaum puts ungrouped materials under a root item
 * with Id 0. AddParentWithChild hangs groups under their parents and their materials under them.
 * EntferneLeereGruppen then rebuilds the tree without nodes that lead to no material. Selecting a
 * material item loads its IMaterial, and selecting the material looks up the unit abbreviation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Fentetor.App2.Services;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Data;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.Utils;
using Fentetor.Utils.Trees;
using Xamarin.Essentials;

namespace Fentetor.App2.ViewModels
{
	using System.Runtime.CompilerServices;
	using System.Threading.Tasks;
	
	public class MaterialBaumViewModel : INotifyPropertyChanged
	{
		private readonly Logger _logger;
		private readonly IAlertHandler _app;

		/// <summary>
		/// Flat list of every item in the last built tree, replaced by each LadeMaterialbaum run.
		/// </summary>
		public List<MaterialbaumItem> Alle { get; set; } = new List<MaterialbaumItem>();

		public readonly MaterialService MaterialService;

		private TreeNode<MaterialbaumItem> _materialbaumRoot = null;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Einheitkuerzel { get; set; }

		private MaterialbaumItem _gewaehltesItem;
		private IMaterial _gewaehltesMaterial;

		public IMaterial GewaehltesMaterial
		{
			get => _gewaehltesMaterial;
			// If the material has no StandardeinheitId, or is null, Einheitkuerzel keeps its
			// earlier value.
			set
			{ 
				_gewaehltesMaterial = value;
				OnPropertyChanged(nameof(GewaehltesMaterial));

				if (_gewaehltesMaterial?.StandardeinheitId.HasValue == true)
				{
					Einheitkuerzel = MaterialService.GetEinheitkuerzel(new EinheitId(_gewaehltesMaterial.StandardeinheitId.Value));
				}
			}
		}

		public MaterialbaumItem GewaehltesItem
		{
			get => _gewaehltesItem;
			// Selecting a group item leaves GewaehltesMaterial unchanged; only material items
			// reload it by their Id.
			set
			{
				_gewaehltesItem = value;
				OnPropertyChanged(nameof(GewaehltesItem));

				if (_gewaehltesItem?.IstMaterial == true)
				{
					GewaehltesMaterial = MaterialService.GetMaterial((MaterialId)_gewaehltesItem.Id);
				}
			}
		}

		public MaterialBaumViewModel(MaterialService materialService, IAlertHandler app, Logger logger)
		{
			_app = app;
			_logger = logger;

			MaterialService = materialService;
		}

		/// <summary>
		/// The first call runs LadeMaterialbaum on the thread pool and blocks until it finishes.
		/// Later calls return the cached tree until DatenNeuLaden clears it.
		/// </summary>
		public TreeNode<MaterialbaumItem> GetMatierialbaumRoot()
		{
			if (_materialbaumRoot != null)
			{
				return _materialbaumRoot;
			}
			
			_materialbaumRoot =  Task.Run(LadeMaterialbaum).GetAwaiter().GetResult();

			return _materialbaumRoot;

		}

		/// <summary>
		/// Clears the cached tree before reloading the service data, so the next
		/// GetMatierialbaumRoot call builds a fresh tree.
		/// </summary>
		public void DatenNeuLaden()
		{
			_materialbaumRoot = null;
			MaterialService.DatenNeuLaden();
		}
		
		private TreeNode<MaterialbaumItem> LadeMaterialbaum()
		{
			var start = DateTime.Now;

			var builder = new TreeBuilder<MaterialbaumItem>();

			// Id 0 marks the root; AddParentWithChild skips it and finds it as the parent of every
			// top-level group.
			var root = new MaterialbaumItem(0, "", "", "", false, null, null);
			builder.Append(root, null);
			var gesamtListe = new List<MaterialbaumItem>() {root};

			// Materials with no group hang directly under the root, sorted by name, with GruppeId
			// 0.
			var materialien = MaterialService.Materialstamm.Materialien
				.Where(mt => !mt.MaterialgruppenIds.Any())
				.OrderBy(mt => mt.Bezeichnung)
				.ToList();

			if (materialien.Any())
			{
				foreach (var mt in materialien)
				{
					var suchStrings = new List<string>() {mt.Bezeichnung};

					var matItem = new MaterialbaumItem(mt.Id, mt.Bezeichnung, mt.Langtext, mt.Nummer, false, (MaterialgruppeId) 0, suchStrings);
					builder.Append(matItem, root);
				}
			}

			var materialguppen = MaterialService.Materialstamm.Materialgruppe
				.OrderBy(mg => mg.Bezeichnung)
				.Select(mg =>
				{
					// A group without VaterId gets 0 as its GruppeId, so it is attached under the
					// root.
					return new MaterialbaumItem(mg.Id, mg.Bezeichnung, "", "", true, (MaterialgruppeId) (mg.VaterId ??= 0), new List<string>() {mg.Bezeichnung});
				})
				.ToList();

			gesamtListe.AddRange(materialguppen);
			
			if (gesamtListe.Any())
			{
				builder = AddParentWithChild(builder, gesamtListe);
			}
		 
			var treeWithRoot = builder.Build().First();

			// Timing covers both building the tree and pruning it.
			var treeOhneLeereGruppen = EntferneLeereGruppen(treeWithRoot);

			Alle = new List<MaterialbaumItem>(treeOhneLeereGruppen.Nodes().Select(n => n.Item));

			var ende = DateTime.Now;

			_logger.Info(GetType(), $"LadeMaterialsbaum() Zeitbedarf {(int) (ende - start).TotalMilliseconds} ms");

			return treeOhneLeereGruppen;
		}


		/// <summary>
		/// A material assigned to several groups is appended once under each of them, and each copy
		/// gets that group's name in its search strings.
		/// </summary>
		private TreeBuilder<MaterialbaumItem> AddParentWithChild(TreeBuilder<MaterialbaumItem> builder, IReadOnlyCollection<MaterialbaumItem> gruppe)
		{
			foreach (var mgi in gruppe)
			{
				if (mgi.Id != 0)
				{
					// Groups are looked up by Id among the root and the other groups; a GruppeId
					// with no match yields a null parent.
					var parent = gruppe.FirstOrDefault(mg => (MaterialgruppeId)mg.Id == mgi.GruppeId);

					builder.Append(mgi, parent);

					var materialien = MaterialService.Materialstamm.Materialien
						.Where(mt => mt.MaterialgruppenIds.Contains((MaterialgruppeId) mgi.Id)).ToList();

					if (materialien.Any())
					{
						foreach (var mt in materialien)
						{
							// Searching by group name also finds the group's materials; the second
							// string shows the material indented below its group.
							var suchStrings = new List<string>() {mgi.Bezeichnung, " └ " + mt.Bezeichnung};
							var matItem = new MaterialbaumItem(mt.Id, mt.Bezeichnung, mt.Langtext, mt.Nummer, false, (MaterialgruppeId) mgi.Id, suchStrings);
							builder.Append(matItem, mgi);
						}
					}
					
				}
			}
			return builder;
		}

		private TreeNode<MaterialbaumItem> EntferneLeereGruppen(TreeNode<MaterialbaumItem> baum)
		{
			var nodes = baum.Nodes();

			var gefuellteNodes = new List<TreeNode<MaterialbaumItem>>();

			foreach (var node in nodes)
			{
				// A node is kept only if its Nodes() contain at least one material item, so groups
				// whose whole subtree holds no material are dropped.
				if (node.Nodes().Any(ati => ati.Item.IstMaterial))
				{
					gefuellteNodes.Add(node);
				}
			}

			var neuerBuilder = new TreeBuilder<MaterialbaumItem>();

			var root = new MaterialbaumItem(0, "root", "", "", false, null, null);

			neuerBuilder.Append(root, null);

			foreach (var item in gefuellteNodes)
			{
				// Each kept item is reattached under the kept group whose Id equals its GruppeId,
				// or under the new root if there is no such group.
				var parentNode = gefuellteNodes.Find(a => a.Item.IstGruppe && (MaterialgruppeId) a.Item.Id == item.Item.GruppeId);

				neuerBuilder.Append(item.Item, parentNode?.Item ?? root);
			}

			return neuerBuilder.Build().First();
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

	
	}
}
