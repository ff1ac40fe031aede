/*
 * Slides a panel sideways. While Show is true it eases the panel's horizontal offsets toward zero.
 * Otherwise it eases them toward minus the panel's own width, which moves it out to the left.
 */
using UnityEngine;

public class GUISlideBlock : MonoBehaviour {

	public float slideoutSpeed;
	
	private RectTransform transform {get {return base.transform as RectTransform; }}

	public bool visible;
	public bool Show {get { return visible; }
		set { visible = value; }}
	private float targetOffset {get
	{
		if (Show) return 0;
		return -transform.rect.width;
	}}
	private void Update()
	{
		// Each frame covers a slideoutSpeed * deltaTime fraction of the remaining gap, so the
		// motion slows near the target.
		float position = Mathf.Lerp(transform.offsetMax.x, targetOffset, slideoutSpeed * Time.deltaTime);
		
		transform.offsetMin = new Vector2(position, transform.offsetMin.y);
		transform.offsetMax = new Vector2(position, transform.offsetMax.y);
	}
}
