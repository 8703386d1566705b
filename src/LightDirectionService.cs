/*
 * Exposes an editable light rotation in Euler angles; Start and Update do nothing.
 */
using UnityEngine;

public class LightDirectionService : MonoBehaviour
{
	public Vector3 LightRotation = new Vector3(3.1f, 39.7f, 230f);

	private void Start()
	{
	}

	private void Update()
	{
	}
}
