/*
 * Holds a cylinder renderer and a stave renderer, and BeOri puts both back on their assigned
 * original materials.
 */
using UnityEngine;

public class CylinderEntity : MonoBehaviour {

	public Renderer cylinderRenderer;
	public Renderer staveRenderer;
	public Material oriCylinderMaterial;
	public Material oriStaveMaterial;

	public void BeOri()
	{
		cylinderRenderer.material = oriCylinderMaterial;
		staveRenderer.material = oriStaveMaterial;
	}
}
