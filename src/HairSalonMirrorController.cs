/*
 * Renders a camera into a square texture shown on a mesh, and frees both on destroy.
 */
using UnityEngine;

public class HairSalonMirrorController : MonoBehaviour
{
	RenderTexture rt;
	public Camera ca;
	public MeshRenderer mr;
	private Material ma;

	void Awake()
	{
		int w = 512;

		// The texture is 512 pixels square, or 1024 when the screen is wider than 1024.
		if(Screen.width > 1024)
		{
			w = 1024;
		}

		rt = new RenderTexture(w, w, 24, RenderTextureFormat.ARGB32);
		rt.filterMode = FilterMode.Trilinear;
		ca.targetTexture = rt;
		ma = mr.material;
		ma.mainTexture = rt;
	}

	void OnDestroy()
	{
		if(ca != null && ca.targetTexture == rt)
		{
			ca.targetTexture = null;
		}
		if(rt != null)
		{
			rt.Release();
			Destroy(rt);
		}
		if(ma != null)
		{
			Destroy(ma);
		}
		rt = null;
		ma = null;
	}
}
