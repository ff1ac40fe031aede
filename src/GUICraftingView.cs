/*
 * Lists the recipes the owner can craft now. UpdateState keeps recipes whose ingredients are all
 * in owner.Inv and resizes the container for that count. It then creates one GUICraftingRecipe row
 * per kept recipe, each anchored to an equal vertical band.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Inventory;

public class GUICraftingView : MonoBehaviour, IUpdatable
{
    public RectTransform container;

    public GUICraftingRecipe elementTemplate;

    public Interaction owner;

    public CraftingManager data;

    public IUpdatable parent;

    public int width;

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

    void SetRowCount(int count)
    {
        // Each row is the parent's width divided by width: a 400-wide parent with width 4 and 6
        // recipes gives a container 600 tall with 100-unit rows.
        container.sizeDelta = new Vector2(1f, count * (container.parent as RectTransform).rect.width / width);
    }

    public void UpdateState()
    {
        int x = 0;
        // With no matching recipes, the container collapses to zero height and no rows are made.
        List<CraftRecipe> cur = data.recipes.Where(r => owner.Inv.ContainsRange(r.ingredients)).ToList();
        SetRowCount(cur.Count);
        // Row heights come from the filtered recipe count, so the listed rows fill the container.
        Vector2 vect = new Vector2(1 , 1f / cur.Count);
        foreach(Transform t in container)
        {
            Destroy(t.gameObject);
        }
        foreach (CraftRecipe s in cur)
        {
            GameObject o = Instantiate(elementTemplate.gameObject);
            RectTransform rect = o.transform as RectTransform;
            rect.SetParent(container);
            // Stacks rows from the top: row x spans 1-(x+1)/cur.Count to 1-x/cur.Count.
            rect.anchorMin = new Vector2(0, 1 - vect.y * (x + 1));
            rect.anchorMax = new Vector2(1, 1 - vect.y * x);
            // Zero offsets make each row fill its anchor band exactly.
            rect.sizeDelta = Vector2.one;
            rect.offsetMax = Vector3.zero;
            rect.offsetMin = Vector3.zero;
            o.SetActive(true);
            ++x;
            GUICraftingRecipe item = o.GetComponent<GUICraftingRecipe>();
            // Assigning Recipe makes the row build its slots and craft button.
            item.Recipe = s;
        }
    }
}
