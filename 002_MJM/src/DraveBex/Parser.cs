/*
 * Flattens the layer tree of a composition. Each layer that is an AV layer whose source item is
 * itself a composition is expanded recursively. The output is in depth-first pre-order, each
 * parent before its children.
 */
using System.Collections.Generic;

namespace DraveBex {
	public static class Parser {
		
		public static List<AE.ILayer> FindLayerAll(AE.IComposition comp) {

			var list = new List<AE.ILayer>();

			for (int i=0; i<comp.layerCount; i++) {
				list.AddRange( parseLayerAll(comp.GetLayer(i)) );
			}

			return list;
		}


		private static List<AE.ILayer> parseLayerAll(AE.ILayer layer) {

			var list = new List<AE.ILayer>();
			list.Add(layer);
			
			// Recursion happens only through AV layers that have a comp source. Example: top
			// layers A, whose precomp holds X and Y, then B, give [A, X, Y, B]. A comp used by two
			// layers is listed twice.
			if ( layer.layerType == AE.LayerType.AV && layer.sourceItem.itemType == AE.ItemType.Comp) {
				
				AE.IComposition comp = layer.sourceItem as AE.IComposition;
				
				for (int i=0; i<comp.layerCount; i++) {
					list.AddRange( parseLayerAll(comp.GetLayer(i)) );
				}
			}
			
			return list;
		}



		public static List<AE.ILayer> FindLayerByType(AE.IComposition comp, AE.LayerType layerType) {

			var list = new List<AE.ILayer>();

			for (int i=0; i<comp.layerCount; i++) {
				list.AddRange( parseLayerByType(comp.GetLayer(i), layerType) );
			}

			return list;
		}


		private static List<AE.ILayer> parseLayerByType(AE.ILayer layer, AE.LayerType layerType) {

			var list = new List<AE.ILayer>();
			
			// A layer is added only if its type matches. Its precomp is still searched whether it
			// matches or not, so matches nested below a non-matching AV layer are found.
			if (layer.layerType == layerType) {
				list.Add(layer);
			}
			
			if ( layer.layerType == AE.LayerType.AV && layer.sourceItem.itemType == AE.ItemType.Comp) {
				
				AE.IComposition comp = layer.sourceItem as AE.IComposition;
				
				for (int i=0; i<comp.layerCount; i++) {
					list.AddRange( parseLayerByType(comp.GetLayer(i), layerType) );
				}
			}
			
			return list;
		}
	}
}
