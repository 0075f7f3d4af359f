/*
 * Builds a 40 by 40 grid of unit-spaced spheres, with x and y running from -20 to 19. All spheres
 * share one material, and a reused property block gives each sphere its own random rim value and
 * rim color.
 */
using UnityEngine;

public class RimTransparentTest : MonoBehaviour {

	public Material shaderMat;

	void Awake()
	{
		MaterialPropertyBlock sphereProperties = new MaterialPropertyBlock();
		for(int x=-20;x<20;x++)
		{
			for(int y=-20;y<20;y++)
			{
				GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				sphere.transform.position = new Vector3(x,y,0);

				sphereProperties.SetFloat("_RimValue", Random.Range(0.0f,1.0f));
				sphereProperties.SetColor("_RimColor", new Color(Random.Range(0.0f,1.0f), Random.Range(0.0f,1.0f), Random.Range(0.0f,1.0f)));

				sphere.GetComponent<Renderer>().material = shaderMat;
				sphere.GetComponent<Renderer>().SetPropertyBlock(sphereProperties);

			}
		}
	}
}
