/*
 * In Awake, applies the configured sorting layer and order to a renderer, falling back to this
 * object's Renderer, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LineRendererSorter : MonoBehaviour
{
	public Renderer MyRenderer;
	public string MySortingLayer;
	public int MySortingOrderInLayer;
	// Use this for initialization
	void Awake()
	{
		if (MyRenderer == null)
			MyRenderer = GetComponent<Renderer>();
		MyRenderer.sortingLayerName = MySortingLayer;
		MyRenderer.sortingOrder = MySortingOrderInLayer;
	}
}
