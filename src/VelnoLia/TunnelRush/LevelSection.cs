using UnityEngine;

namespace VelnoLia.TunnelRush {
	public class LevelSection : MonoBehaviour {

		[Tooltip("Total number of blocks to generate in this section")]
		public float sectionLength = 10;

		[Tooltip("Optional texture to override on the main tunnel material")]
		public Texture2D overrrideTunnelTexture;

		// Optional blocks that must always spawn at the start/end of the section
		[Tooltip("Optional LevelBlock that will always appear first in the section")]
		public LevelBlock firstBlock;

		[Tooltip("Optional LevelBlock that will always appear last in the section")]
		public LevelBlock lastBlock;


		[Tooltip("Array of LevelBlocks to build the section from")]
		public LevelBlock[] blocks;

		[Tooltip("Should the z-rotation of the blocks be randomised?")]
		public bool randomiseRotation = true;


		private Transform activeBlocks;			// For storing activated blocks
		private Transform blockPool;			// For storing deactivated blocks

		private int blockCount;

		private float oldSectionLength;

		private string defaultTunnelTextureName = "Grid";
		private string CUBE = "Cube";
		private string LOOP = "Loop";
		private string PILLAR = "Pillar";
		private string SLAB = "Slab";
		private string TRIANGLE = "Triangle";

		private string[] obstacleNames = {
			"Cube",
			"Loop",
			"Pillar",
			"Slab",
			"Triangle",
			"Rotator",
			"Obstacles"
		};

		// Initialises the section and builds the pool of blocks it is generated from
		public void Initialise() {

			// Saved before the fixed first and last blocks add to sectionLength, so ReloadMaterial
			// can restore the count instead of adding them twice.
			oldSectionLength = sectionLength;

			if (blocks.Length == 0) {
				Debug.LogError("No LevelBlock objects found in section " + gameObject.name);
				return;
			}

			// Parent empty GameObjects for deactive/active blocks
			activeBlocks = new GameObject("ActiveBlocks").transform;
			activeBlocks.SetParent(transform);

			blockPool = new GameObject("BlockPool").transform;
			// The inactive pool keeps the templates hidden and out of physics. Clones become
			// active once they are moved under activeBlocks.
			blockPool.gameObject.SetActive(false);
			blockPool.SetParent(transform);


			// Create the selection of blocks in the level for this section
			if (firstBlock != null) {
				// Pool order matters: GenerateBlock expects the first block at child 0, the last
				// block next, then the random blocks.
				InitBlock(firstBlock);
				// Add an extra block as the first block will always be spawned
				sectionLength++;
			}

			if (lastBlock != null) {
				InitBlock(lastBlock);
				// Add an extra block as the last block will always be spawned
				sectionLength++;
			}

			// Init the other blocks
			for (int i = 0; i < blocks.Length; ++i)
				InitBlock(blocks[i]);
		}

		// Creates a pool of a specific block based on the template level block.
		// Also changes the texture of the tunnel if asked to
		private void InitBlock(LevelBlock blockPrefab) {

			// Create the level block
			LevelBlock block = GameObject.Instantiate(blockPrefab);

			// Calculate bounds
			block.CalcBounds();

			// Widen the bounds to encompass the bend
			MeshFilter[] meshFilters = block.GetComponentsInChildren<MeshFilter>();

			// Bounds.Expand grows each axis by this amount, so the bounds reach one amplitude
			// further either way and culling keeps geometry moved by the bend.
			float size = 2 * GameManager.LevelManager.BendAmplitude;

			Material[] newMats = new Material[meshFilters.Length];
			for (int i = 0; i < meshFilters.Length; ++i) {
				// Reading .mesh gives this instance its own mesh copy, so widening its bounds
				// leaves the prefab asset untouched.
				Mesh mesh = meshFilters[i].mesh;
				Bounds bounds = mesh.bounds;
				bounds.Expand(size);
				mesh.bounds = bounds;

				if (overrrideTunnelTexture != null) {
					newMats[i] = meshFilters[i].GetComponent<Renderer>().material;
					// Only materials whose texture is named Grid are retextured. Others keep their
					// own texture, or none.
					if (newMats[i].mainTexture != null && newMats[i].mainTexture.name == defaultTunnelTextureName)
						newMats[i].mainTexture = overrrideTunnelTexture;
				}
			}

			block.transform.SetParent(blockPool);
		}


		// If the material settings are changed, delete and recreate this section
		public void ReloadMaterial() {
			if (blockPool != null)
				Destroy(blockPool.gameObject);

			sectionLength = oldSectionLength;
			Initialise();
		}

		// Resets the section to its base conditions so that the blocks can be
		// generated from scratch again
		public void Reset() {
			blockCount = 0;
		}

		public void StartSection() {
			Reset();
		}

		// Creates a new block from the pool of blocks and returns it
		public LevelBlock GenerateBlock(float zPos) {

			// The optional first block always starts the section
			int blockIndex;
			if (blockCount == 0 && firstBlock != null)
				blockIndex = 0;
			// The optional last block always ends the section
			else if (blockCount == sectionLength - 1 && lastBlock != null) {
				blockIndex = ((firstBlock != null) ? 1 : 0);
			}
			else {
				int firstValidIndex = 0;
				if (firstBlock != null)
					firstValidIndex++;
				if (lastBlock != null)
					firstValidIndex++;

				// Integer Random.Range excludes the max. Starting past the fixed blocks keeps them
				// out of the random picks.
				blockIndex = Random.Range(firstValidIndex, blockPool.childCount);
			}

			Transform blockT = blockPool.GetChild(blockIndex);

			// Instantiate the block
			Transform newBlock = GameObject.Instantiate(blockT);
			newBlock.SetParent(activeBlocks);

			// Position the block and rotate if required
			newBlock.position = Vector3.forward * zPos;
			if (randomiseRotation)
				newBlock.localEulerAngles = Random.Range(0, 8) * 45.0f * Vector3.forward;

			LevelBlock levelBlock = newBlock.GetComponent<LevelBlock>();
			blockCount++;

			return levelBlock;
		}

		// Checks if the specified number of blocks have been rendered
		public bool IsSectionCompleted() {
            // The count compared here includes the fixed first and last blocks.
            return blockCount >= sectionLength;
		}
	}
}
