using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each instance writes its world position into a shared array of 8 that the shader reads as
/// _ShadowPositions.
/// </summary>
public class BlobShadow : MonoBehaviour {
	static int global_index = 0;
	static Vector4[] positions = new Vector4[8];

	private int local_index = 0;
	
	private void Awake() {
		// Every Awake resets the counter, and since Awake runs before Start, instances number from
		// 0 in Start order; a ninth shadow overflows the array.
		global_index = 0;
	}

	private void Start() {
		local_index = global_index++;
	}

	private void LateUpdate() {
		positions[local_index] = transform.position;
		Shader.SetGlobalVectorArray("_ShadowPositions", positions);
	}
}
