/*
 * Setting Item finds the name in names and shows the sprite at the same index. An unknown name
 * leaves the image unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIIconSelector : MonoBehaviour
{
	public Image image;

	[SerializeField]
	protected List<Sprite> sprites;
	
	[SerializeField]
	protected List<string> names;

	public string Item
	{
		set
		{
			var index = names.IndexOf(value);
			if (index >= 0)
				image.sprite = sprites[index];
		}
	}
}
