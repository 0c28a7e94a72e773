using System.Collections.Generic;
using UnityEngine;

namespace VelnoLia.TunnelRush {
	public class LevelManager : MonoBehaviour {

		[Tooltip("The sections of the tunnel, in the order they are flown")]
		public LevelSection[] sections;

		[Tooltip("How far the tunnel bends either way")]
		public float bendAmplitude = 2;

		[Tooltip("How far ahead of the player blocks are laid")]
		public float viewDistance = 200;

		// Public getters and setters
		public float BendAmplitude {
			get { return bendAmplitude; }
		}

		// Distance flown in this run
		public float TotalDistance { get; set; }

		// Private vars
		private List<LevelBlock> activeBlocks = new List<LevelBlock>();
		private int currentSection;
		private float endOfTunnel;		// Where the last laid block ends

		void Awake() {
			for (int i = 0; i < sections.Length; ++i)
				sections[i].Initialise();
		}

		// Clears the tunnel and lays a fresh one ahead of the player, standing still
		public void Reset() {
			for (int i = 0; i < activeBlocks.Count; ++i)
				Destroy(activeBlocks[i].gameObject);
			activeBlocks.Clear();

			TotalDistance = 0;
			currentSection = 0;
			sections[currentSection].StartSection();
			endOfTunnel = GameManager.Player.transform.position.z;
			FillAhead();
		}

		// A fresh tunnel; the run begins when GameManager is Playing
		public void StartGame() {
			Reset();
		}

		void Update() {
			if (GameManager.CurrentState != GameManager.GameState.Playing) return;

			// The tunnel moves towards the player, who stays where it is
			float distance = GameManager.Player.Speed * Time.deltaTime;
			TotalDistance += distance;
			endOfTunnel -= distance;

			float playerZ = GameManager.Player.transform.position.z;
			for (int i = activeBlocks.Count - 1; i >= 0; --i) {
				Transform block = activeBlocks[i].transform;
				block.position -= distance * Vector3.forward;

				// Blocks wholly behind the player are removed
				if (block.position.z + activeBlocks[i].Bounds.size.z < playerZ) {
					Destroy(block.gameObject);
					activeBlocks.RemoveAt(i);
				}
			}

			FillAhead();
		}

		// Lays blocks end to end until the view distance is filled, moving on to the next section (after the
		// last, the first again) when the current one is completed
		private void FillAhead() {
			float limit = GameManager.Player.transform.position.z + viewDistance;
			while (endOfTunnel < limit) {
				if (sections[currentSection].IsSectionCompleted()) {
					currentSection = (currentSection + 1) % sections.Length;
					sections[currentSection].StartSection();
				}

				LevelBlock block = sections[currentSection].GenerateBlock(endOfTunnel);
				activeBlocks.Add(block);
				endOfTunnel += block.Bounds.size.z;
			}
		}
	}
}
