/*
 * Displays one crafting recipe row. UpdateState rebuilds the container's children as ingredient
 * slots, an equals sign and product slots, all cloned from templates. It then rewires the craft
 * button to craft the recipe from the activator's inventory, and assigning Recipe triggers this
 * rebuild.
 */
using UnityEngine;
using UnityEngine.UI;
using Inventory;

public class GUICraftingRecipe : MonoBehaviour, IUpdatable
{
    public RectTransform container;
    public GUIItemSlot elementTemplate;
    public GameObject plusTemplate;
    public GameObject equalsTemplate;

    [SerializeField]
    private CraftRecipe recipe;

    public Interaction activator;

    public Button craft;

    private IUpdatable parent;

    public CraftRecipe Recipe {
        get
        {
            return recipe;
        }
        set
        {
            recipe = value;
            UpdateState();
        }
    }

    public IUpdatable Parent
    {
        get
        {
            return parent;
        }

        set
        {
            parent = value;
        }
    }

    // Use this for initialization
    void Start ()
    {
		
	}
	
	public void UpdateState()
    {
        // Only active children are destroyed, so inactive templates kept in the container survive
        // for cloning.
        foreach (Transform t in container)
            if(t.gameObject.activeSelf)
            Destroy(t.gameObject);

        foreach (Slot i in recipe.ingredients)
        {
            GameObject cur = Instantiate(elementTemplate.gameObject);
            GUIItemSlot item = cur.GetComponent<GUIItemSlot>();
            item.Item = i;
            cur.transform.SetParent(container);
            // Clones are activated explicitly because their templates may be inactive.
            cur.SetActive(true);
        }

        GameObject equal = Instantiate(equalsTemplate);
        equal.transform.SetParent(container);
        equal.SetActive(true);

        foreach (Slot i in recipe.products)
        {
            GameObject cur = Instantiate(elementTemplate.gameObject);
            GUIItemSlot item = cur.GetComponent<GUIItemSlot>();
            item.Item = i;
            cur.transform.SetParent(container);
            cur.SetActive(true);
        }

        // Clearing listeners first keeps repeated rebuilds from stacking handlers that would craft
        // several times per click.
        craft.onClick.RemoveAllListeners();
        // The lambda reads recipe and the activator's inventory at click time, not at wiring time.
        craft.onClick.AddListener(()=> { recipe.Craft(activator.inventory.Inv); });
        
    }
}
