using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each instance writes its world position into a shared array of 8 that the shader reads as
/// _ShadowPositions.
/// </summary>
public class BlobShadow : MonoBehaviour {
	static BlobShadow[] owners = new BlobShadow[8];
	static Vector4[] positions = new Vector4[8];

	private int local_index = 0;

	private void Start() {
		// Takes the first slot that no living shadow holds; with all eight held, this one is not
		// drawn.
		local_index = System.Array.FindIndex(owners, owner => owner == null);
		if (local_index >= 0) owners[local_index] = this;
	}

	private void LateUpdate() {
		if (local_index < 0) return;
		positions[local_index] = transform.position;
		Shader.SetGlobalVectorArray("_ShadowPositions", positions);
	}
}
