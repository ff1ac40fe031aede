/*
 * A write-only Item property that sets the sprite of the assigned Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIIconButton : MonoBehaviour
{
	[SerializeField]
	protected Image pic;
	
	public Sprite Item
	{
		set { pic.sprite = value; }
	}
}
