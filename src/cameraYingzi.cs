/*
 * Before each render, clears to a color and applies the replacement shader; afterwards, turns
 * clearing off.
 */
using UnityEngine;

public class cameraYingzi : MonoBehaviour {
	public Camera currC;

	public Shader shader =null; 


	void OnPreRender()
	{
		currC.clearFlags = CameraClearFlags.Color;
		currC.SetReplacementShader(shader, string.Empty);
	}

	void OnPostRender()
	{
		currC.clearFlags = CameraClearFlags.Nothing;

	}
}
