/*
 * Passes refreshes down to child panels. Awake gathers every IUpdatable component below this
 * object, including inactive ones but not itself, and makes itself their Parent. UpdateState then
 * calls UpdateState on each of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUIUpdatableCollection : MonoBehaviour, IUpdatable
{
	public List<IUpdatable> list;

	private IUpdatable parent;

	public IUpdatable Parent
	{
		get { return parent; }
		set { parent = value; }
	}

	private void Awake()
	{
		list = GetComponentsInChildren<Component>(true).Where(x => x is IUpdatable && x != this).Cast<IUpdatable>().ToList();
		list.ForEach(x => x.Parent = this);
	}
	
	public void UpdateState()
	{
		if (list != null)
			list.ForEach(x => x.UpdateState());
	}
}
