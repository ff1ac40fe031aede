/*
 * Publishes the most recently awakened instance as a static. Each read of EventHappened clones the
 * template bar beside it and returns the new copy.
 */
using UnityEngine;

public class GUIGlobal : MonoBehaviour
{
	public static GUIGlobal self;

	public GUIFadeoutProgressbar eventHappened;

	private void Awake()
	{
		self = this;
	}
	
	public GUIFadeoutProgressbar EventHappened
	{
		get
		{
			var shownbar = Instantiate(eventHappened.gameObject).GetComponent<GUIFadeoutProgressbar>();
			shownbar.transform.SetParent(eventHappened.transform.parent);
			return shownbar;
		}
	}
}
