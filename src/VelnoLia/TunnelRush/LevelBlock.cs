using UnityEngine;

namespace VelnoLia.TunnelRush {
	public class LevelBlock : MonoBehaviour {

		private Bounds bounds;

		// The block's bounds as CalcBounds found them; LevelManager lays blocks end to end by their length along z
		public Bounds Bounds {
			get { return bounds; }
		}

		// Calculates the bounds of the block from all of its renderers
		public void CalcBounds() {
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			bounds = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; ++i)
				bounds.Encapsulate(renderers[i].bounds);
		}
	}
}
