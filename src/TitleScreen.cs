/*
 * Parents the object GameObjectControl.Instant returns for background under this transform,
 * keeping local values.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
	public GameObject background;
	GameObject backgroundGo;

	void Awake()
	{
		this.backgroundGo = GameObjectControl.Instant(background);
		this.backgroundGo.transform.SetParent(this.transform, false);
	}
}
