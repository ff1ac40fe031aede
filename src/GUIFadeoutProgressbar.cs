/*
 * A bar or caption that appears at full opacity whenever Value or Name is set. It then fades out
 * over about one second of fixed updates and deactivates itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GUIFadeoutProgressbar : MonoBehaviour
{
	[SerializeField]
	private Slider slider;
	
	[SerializeField]
	private Material transparentUIMaterial;
	
	[SerializeField]
	private Text text;
	
	private float alpha;

	private void Awake()
	{
		// Each bar gets its own copy of the material, and every graphic under it uses that copy.
		// This keeps fading one bar from changing others that share the asset.
		transparentUIMaterial = Instantiate(transparentUIMaterial);
		transform.GetComponentsInChildren<MaskableGraphic>().ToList().ForEach(x => x.material = transparentUIMaterial);
	}
	
	public bool Show
	{
		set
		{
			if (value)
			{
				gameObject.SetActive(true);
				alpha = 1;
			}
			else
			{
				gameObject.SetActive(false);
				alpha = 0;
			}
		}
	}

	public void Hide()
	{
		Show = false;
	}

	public float Value
	{
		get { return slider.value; }
		set
		{
			Show = true;
			if (slider != null)
				slider.value = value;
		}
	}

	public string Name
	{
		get { return text.text; }
		set
		{
			Show = true;
			if (text != null)
				text.text = value;
		}
	}
	
	private void FixedUpdate()
	{
		if (alpha < 0.001f)
			Show = false;
		alpha = Mathf.Max(0, alpha - Time.fixedDeltaTime * 1f);
		transparentUIMaterial.color = new Color(1, 1, 1, alpha);
	}
}
