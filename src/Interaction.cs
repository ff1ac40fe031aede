/*
 * Drives the player's hands, tools and building on a Unity character. Inventory slots are mapped
 * to hand models, and camera raycasts pick what to loot, talk to, chop or mine. Coroutines started
 * in Start run the oxygen and arm-layer updates. Equipping goes UpdateState, ChangeWeapon, an
 * animator trigger, then WeaponTakeout, which turns the pending hand models into the current ones.
 * Building runs as one coroutine at a time: BeginBuilding starts it, and CommitBuilding or
 * AbortBuilding only set flags that it polls each fixed step. Resources gained by chopping or
 * mining are rolled here and added to the shared container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Inventory;
using Random=UnityEngine.Random;

[RequireComponent (typeof (Animator))]
public class Interaction : MonoBehaviour, IInventoryHolder {
	/* UnityEditor fields */
	public GameObject activationButton;
	/// <summary>
	/// Parent whose direct children are the candidate save points that SaveSpot chooses among.
	/// </summary>
	public Transform SaveSpots;
	public float interactionRange;
	public Transform pov;
	public Animator animationController;
	public float oxygen;
	public GUIFadeoutProgressbar GUIox;
	[Space(5), Header("Weapons list")]
	[SerializeField] GameObject _crossbow;
	[SerializeField] GameObject _bow;
	[SerializeField] GameObject _axe;
	[SerializeField] GameObject _pickaxe;
	[SerializeField] GameObject _sword;
	[SerializeField] GameObject _hammer;
	[SerializeField] GameObject _torch;
	[Space(5)]
	public Dictionary<Item, ItemModel> item_models;

	// cached hands
	private ItemModel leftArm;
	private ItemModel rightArm;
	private ItemModel pendingLeft;
	private ItemModel pendingRight;

	public CharacterMovement character;

	/// <summary>
	/// Picks the child of SaveSpots nearest to this object by straight-line distance; First throws
	/// when SaveSpots has no children.
	/// </summary>
	public Transform SaveSpot { get {
			return SaveSpots.Cast<Transform>().OrderBy(x => Vector3.Distance(x.position,transform.position)).First();
		} }
	public float Oxygen {
		get {
			return oxygen;
		}
		set {
			// Writes the field and the bar together, so values set through this property also show
			// on the oxygen bar.
			oxygen = GUIox.Value =  value;
			// set obtained value to ox-bar
		}
	}
	/// <summary>
	/// Every half second underwater, oxygen drops by 0.015, so a full tank of 1 lasts 67 ticks,
	/// about 33.5 s. Once oxygen goes below zero it is held at 0 and HP loses 5 each tick. Above
	/// water it refills to 1 at once.
	/// </summary>
	IEnumerator oxygen_step() {
		while(true) {
			yield return new WaitForSeconds(0.5f);
			if(pov.GetComponent<CameraTriggerFog>().Underwater) {
				Oxygen -= 0.015f;
				if(oxygen < 0) {
					oxygen = 0;
					inventory.HP -= 5f;
				}
			}
			else {
				if(Oxygen < 1)
					Oxygen = 1;
			}
		}
	}
	/// <summary>
	/// Built once, on first read, from the item library, keyed by each entry's Type object. Later
	/// reads return the cached dictionary, so library changes after the first read are not picked
	/// up.
	/// </summary>
	public Dictionary<Item, ItemModel> ItemModels {
		get {
			if(item_models == null) {
				item_models = new Dictionary<Item, ItemModel>();
				foreach(var p in ItemDataManager.self.Library) {
					if(p.Value.Type as Inventory.ActiveItem != null) {
						ItemModel model = new ItemModel();
						// The weapon kind comes from substrings of the library key; a key naming
						// no known weapon is skipped via continue.
						if(p.Key.Contains("Crossbow")) {
							model.model = _crossbow.GetComponent<MaterialPicker>();
							model.type = ItemModel.Type.Crossbow;
						}
						else if(p.Key.Contains("Bow")) {
							model.model = _bow.GetComponent<MaterialPicker>();
							model.type = ItemModel.Type.Bow;
						}
						else {
							model.type = ItemModel.Type.Onehand;
							if(p.Key.Contains("Axe"))
								model.model = _axe.GetComponent<MaterialPicker>();
							else if(p.Key.Contains("Pickaxe"))
								model.model = _pickaxe.GetComponent<MaterialPicker>();
							else if(p.Key.Contains("Sword"))
								model.model = _sword.GetComponent<MaterialPicker>();
							else if(p.Key.Contains("Hammer"))
								model.model = _hammer.GetComponent<MaterialPicker>();
							else
								continue;
						}
						// Stage is the material tier, from Wood 0 up to Diamond 9, with Stone and
						// Leather sharing 1. For example, a key containing Iron and Sword becomes
						// a one-hand sword model at stage 3. A key with no listed material is
						// skipped.
						if(p.Key.Contains("Wood"))
							model.stage = 0;
						else if(p.Key.Contains("Stone") || p.Key.Contains("Leather"))
							model.stage = 1;
						else if(p.Key.Contains("Copper"))
							model.stage = 2;
						else if(p.Key.Contains("Iron"))
							model.stage = 3;
						else if(p.Key.Contains("Gold"))
							model.stage = 4;
						else if(p.Key.Contains("Platinum"))
							model.stage = 5;
						else if(p.Key.Contains("Emerald"))
							model.stage = 6;
						else if(p.Key.Contains("Sapphire"))
							model.stage = 7;
						else if(p.Key.Contains("Ruby"))
							model.stage = 8;
						else if(p.Key.Contains("Diamond"))
							model.stage = 9;
						else
							continue;
						item_models[p.Value.Type] = model;
					}
					// Passive items only get a model when their key names a torch; no stage is
					// set, so it stays 0.
					if(p.Value.Type as Inventory.PassiveItem != null) {
						ItemModel model = new ItemModel();
						if(p.Key.Contains("Torch"))
							model.model = _torch.GetComponent<MaterialPicker>();
						else
							continue;
						model.type = ItemModel.Type.Torch;
						item_models[p.Value.Type] = model;
					}
				}
			}
			return item_models;
		}
	}
	public bool Swim {
		get {
			return character.swim;
		}
	}
	/// <summary>
	/// Recomputes the wanted hand models from the active and passive slots; items with no entry in
	/// ItemModels count as empty hands. Until WeaponTakeout commits the pending pair, every call
	/// still sees a difference and fires Deselect and ChangeWeapon again.
	/// </summary>
	public void UpdateState() {
		if(inventory.ActiveSlot != null && ItemModels.ContainsKey(inventory.ActiveSlot))
			pendingRight = ItemModels[inventory.ActiveSlot]; else pendingRight = null;
		if(inventory.PassiveSlot != null && ItemModels.ContainsKey(inventory.PassiveSlot))
			pendingLeft = ItemModels[inventory.PassiveSlot]; else pendingLeft = null;
		if(pendingLeft != leftArm || pendingRight != rightArm) {
			animationController.SetTrigger("Deselect");
			ChangeWeapon();
		}
	}
	/// <summary>
	/// Runs every fixed step for the component's lifetime. It moves animator layer 1 toward weight
	/// at 10 units per second: 0.2 per step with a 0.02 s fixed step, so a full switch takes five
	/// steps.
	/// </summary>
	IEnumerator setWeight() {
		while(true) {
			yield return new WaitForFixedUpdate();
			float w = weight;
			// Swimming empties the passive slot and refreshes the models, so the left-hand item is
			// put away in water.
			if(Swim && inventory.PassiveSlot != null) {
				inventory.PassiveSlot = null;
				UpdateState();
			}
			animationController.SetLayerWeight(1,Mathf.MoveTowards(animationController.GetLayerWeight(1),w,10f * Time.fixedDeltaTime));
			if(activationButton != null) {
				// The activation button shows only when the nearest interactible within 2 units,
				// on the hit object or its parents, is an unlocked container or a talkable.
				GameObject g = RaycastType<InteractibleObject>();
				if(g) {
					var io = g.GetComponents<Component>().Where (x => x as InteractibleObject != null).Cast<InteractibleObject>();
					io = io.Concat(g.GetComponentsInParent<Component>().Where (x => x as InteractibleObject != null).Cast<InteractibleObject>());
					if(io.Any(x => x as InteractibleContainer != null && !(x as InteractibleContainer).locked))
						activationButton.SetActive (true);
					else if(io.Any (x => x as TalkableObject != null))
						activationButton.SetActive (true);
					else activationButton.SetActive (false);
				}
				else activationButton.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Hides the old hand models, shows the pending ones and makes them current. Weight is raised
	/// to 1 here only when the left hand goes from empty to filled, which brings in animator layer
	/// 1; ChangeWeapon lowers it to 0 when the left hand empties.
	/// </summary>
	public void WeaponTakeout() {
		if(leftArm != null)
			leftArm.model.gameObject.SetActive(false);
		if(pendingLeft != null)
			pendingLeft.model.gameObject.SetActive(true);
		if(rightArm != null)
			rightArm.model.gameObject.SetActive(false);
		if(pendingRight != null)
			pendingRight.model.gameObject.SetActive(true);
		if(leftArm == null && pendingLeft != null) {
			weight = 1;
			pendingLeft.UpdateState();
		}
		leftArm = pendingLeft;
		rightArm = pendingRight;
	}
	/// <summary>
	/// Pushes material stages into the pending models and fires the animator trigger for the
	/// pending right-hand kind. An empty right hand selects bare hands; only Bow, Crossbow and
	/// Onehand have select triggers.
	/// </summary>
	void ChangeWeapon() {
		if(leftArm != null && pendingLeft == null) {
			weight = 0f;
		}
		else if(pendingLeft != null) {
			pendingLeft.UpdateState();
		}
		if(pendingRight == null) {
			animationController.SetTrigger ("SelectHands");
			return;
		}
		pendingRight.UpdateState();
		switch(pendingRight.type) {
		case ItemModel.Type.Bow:
			animationController.SetTrigger ("SelectBow");
			break;
		case ItemModel.Type.Crossbow:
			animationController.SetTrigger ("SelectCrossbow");
			break;
		case ItemModel.Type.Onehand:
			animationController.SetTrigger ("SelectOneHand");
			break;
		}
	}

	// Use this for initialization
	void Awake() {
		animationController = GetComponent<Animator>();
	}
	/// <summary>
	/// ChangeWeapon runs once before the loops start, so the animator begins in a select state
	/// matching pendingRight.
	/// </summary>
	void Start() {
		ChangeWeapon();
		StartCoroutine(setWeight());
		StartCoroutine(oxygen_step());
	}
	/// <summary>
	/// Returns the nearest collider's object within 2 units along the view direction, or null.
	/// </summary>
	GameObject Raycast() {
		var hits = Physics.RaycastAll(pov.position,pov.forward,2.0f).OrderBy(x=>x.distance);
		if (hits.Count() != 0)
			return hits.First().collider.gameObject;
		else
			return null;
	}
	/// <summary>
	/// Like Raycast, but it ignores hits whose collider has no T on itself or a parent, so a plain
	/// object in front does not hide an interactible behind it within 2 units.
	/// </summary>
	GameObject RaycastType<T>() {
		var hits = Physics.RaycastAll(pov.position,pov.forward,2.0f).Where (x =>x.collider.GetComponentInParent<T>() != null).OrderBy(x=>x.distance);
		if (hits.Count() != 0)
			return hits.First().collider.gameObject;
		else
			return null;
	}
	/// <summary>
	/// Has unlimited range and signals no hit by throwing RaycastFailedException, which HitTarget
	/// catches.
	/// </summary>
	GameObject Raycast(out RaycastHit hit) {
		var hits = Physics.RaycastAll(pov.position,pov.forward).OrderBy(x => x.distance);
		if (hits.Count() != 0) {
			hit = hits.First();
			return hit.collider.gameObject;
		}
		else
			throw new RaycastFailedException();
	}
	public float weight;
	public ActivatorInventory inventory;
	public Inventory.Container Inv {
		get { return inventory.Inv; }
		set { inventory.bag = value; }
	}
	/// <summary>
	/// Gives the code for the held tool: an axe chops Wood, a pickaxe Mines, any other active item
	/// gives None, and an empty active slot means Talk.
	/// </summary>
	InteractionCode actionCode() {
		if(inventory.ActiveSlot) {
			if(inventory.ActiveSlot.type == ActiveItem.Type.Axe) return InteractionCode.Wood;
			if(inventory.ActiveSlot.type == ActiveItem.Type.Pickaxe) return InteractionCode.Mine;
			return InteractionCode.None;
		}
		else return InteractionCode.Talk;
	}
	/// <summary>
	/// Truncates toward zero to whole units, e.g. 2.7 to 2 and -2.7 to -2.
	/// </summary>
	float snap(float x) {
		return (int)x;
	}
	/// <summary>
	/// Truncates height to thirds: 1.5 becomes (int)4.5 = 4, then 4/3 ≈ 1.333.
	/// </summary>
	float snapy(float x) {
		return (int)(x * 3f) / 3f;
	}
	Vector3 snap(Vector3 x) {
		return new Vector3(snap(x.x), snapy(x.y), snap(x.z));
	}
	/// <summary>
	/// Keeps only yaw, truncated to a multiple of 90 degrees: 135 becomes 90 and 359 becomes 270.
	/// </summary>
	Quaternion snap(Quaternion x) {
		return Quaternion.Euler(0f,90 * (int)(x.eulerAngles.y / 90f),0f);
	}
	/// <summary>
	/// Set by CommitBuilding and AbortBuilding; the running BuildingState polls both and clears
	/// both when it exits.
	/// </summary>
	bool buildingCommit = false;
	bool buildingAbort = false;
	/*
	 * floor, wall, roof
	 * 
	 * floor fields: Wood, Stone, Farm
	 * wall fields: Wood, Stone, Door, Window
	 * roof field absence
	 */
	public enum BuildingType {
		/// <summary>
		/// The high nibble selects the category and the low nibble indexes floors or walls; Roof
		/// uses the low bits instead.
		/// </summary>
		Floor = 0x10,
		FloorWood = Floor + 0,
		FloorStone = Floor + 1,
		FloorFarm = Floor + 2,
		Wall = 0x20,
		WallWood = Wall + 0,
		WallStone = Wall + 1,
		WallDoorWood = Wall + 2,
		WallDoorStone = Wall + 3,
		WallWindowWood = Wall + 4,
		WallWindowStone = Wall + 5,
		Roof = 3, 
	}
	UnityEngine.Coroutine building;
	/// <summary>
	/// Runs one placement session: it spawns a preview, then each fixed step moves the preview to
	/// the aimed spot within 10 units and checks the commit and abort flags. On commit it spawns
	/// the real piece at the preview's pose, removes one of the item, clears the interaction slot
	/// and records the piece in the save data. On abort it only removes the preview. Both exits
	/// hide the options GUI and clear building, so a new session can start. A commit set while
	/// CanBuild is false stays pending and takes effect once a valid spot is aimed at.
	/// </summary>
	IEnumerator BuildingState(BuildingType type, Item item) {
		if((type & BuildingType.Floor) == BuildingType.Floor) {
			GameObject preview;
			// Farm floors use preview 5, other floors preview 0.
			if(type == BuildingType.FloorFarm) {
				preview = GameObject.Instantiate(previews[5]);
			}
			else {
				preview = GameObject.Instantiate(previews[0]);
			}
			while(true) {
				// raycast point
				var hits = from x in Physics.RaycastAll(pov.position,pov.forward,10.0f).OrderBy(x=>x.distance)
					where x.collider.gameObject.layer == LayerMask.NameToLayer("Terrain")
						select x;
				Debug.DrawRay(pov.position,pov.forward * 10,Color.green);
				var pv = preview.GetComponentInChildren<BuildingPreview>();
				if(hits.Count() > 0) {
					// create object appropriately
					var hit = hits.First();
					preview.transform.position = snap(hit.point);
					preview.transform.rotation = snap(pov.rotation);
					// Building is allowed only on nearly flat terrain: a normal y above 0.98
					// allows a slope of about 11 degrees.
					if(Vector3.Normalize(hit.normal).y > 0.98f) pv.CanBuild = true; else pv.CanBuild = false;
				}
				else {
					pv.CanBuild = false;
					// Parks the preview far below the world while nothing valid is aimed at,
					// instead of destroying it.
					preview.transform.position = new Vector3(0,-1000,0);
				}
				if(pv.CanBuild && buildingCommit) {
					buildingCommit = false;
					buildingAbort = false;
					// The low nibble picks the prefab, e.g. FloorFarm 0x12 uses floors[2].
					GameObject g = Instantiate<GameObject>(floors[(int)type & 0xF]);
					g.transform.position = preview.transform.position;
					g.transform.rotation = preview.transform.rotation;
					Destroy(preview);
					BuildingOptionsGUI.SetActive(false);
					Inv.Remove(item.typecode,1);
					inventory.InteractionSlot = null;
					building = null;
					SaveManager.self.buildings.Add(new BuildingData(g.transform,type));
					yield break;
				}
				else if(buildingAbort) {
					buildingCommit = false;
					buildingAbort = false;
					Destroy(preview);
					BuildingOptionsGUI.SetActive(false);
					building = null;
					yield break;
				}
				yield return new WaitForFixedUpdate();
			}
		}
		else if((type & BuildingType.Wall) == BuildingType.Wall) {
			GameObject preview = GameObject.Instantiate(previews[1]);
			while(true) {
				// raycast point
				var hits = Physics.RaycastAll(pov.position,pov.forward,10.0f).OrderBy(x=>x.distance).Where(x => x.collider.name.Length == 1 && x.collider.isTrigger == true).ToList();
				Debug.DrawRay(pov.position,pov.forward * 10,Color.green);
				var pv = preview.GetComponentInChildren<BuildingPreview>();
				if(hits.Count > 0) {
					// create object over the collider
					var hit = hits.First();
					preview.transform.position = hit.collider.gameObject.transform.position;
					preview.transform.rotation = hit.collider.gameObject.transform.rotation;
					if(pv != null) pv.CanBuild = true;
				}
				else {
					preview.transform.position = new Vector3(0,-1000,0);
					pv.CanBuild = false;
				}
				if(pv.CanBuild && buildingCommit) {
					buildingCommit = false;
					buildingAbort = false;
					// For example, WallWindowStone 0x25 uses walls[5].
					GameObject g = Instantiate<GameObject>(walls[(int)type & 0xF]);
					g.transform.position = preview.transform.position;
					g.transform.rotation = preview.transform.rotation;
					Destroy(preview);
					BuildingOptionsGUI.SetActive(false);
					Inv.Remove(item.typecode,1);
					inventory.InteractionSlot = null;
					building = null;
					SaveManager.self.buildings.Add(new BuildingData(g.transform,type));
					yield break;
				}
				else if(buildingAbort) {
					buildingCommit = false;
					buildingAbort = false;
					Destroy(preview);
					BuildingOptionsGUI.SetActive(false);
					building = null;
					yield break;
				}
				yield return new WaitForFixedUpdate();
			}
		}
		else if((type & BuildingType.Roof) == BuildingType.Roof) {
			GameObject preview = GameObject.Instantiate(previews[4]);
				while(true) {
					// raycast point
					var hits = Physics.RaycastAll(pov.position,pov.forward,10.0f).OrderBy(x=>x.distance).Where(x => x.collider.name == "Roof" && x.collider.isTrigger == true).ToList();
					Debug.DrawRay(pov.position,pov.forward * 10,Color.green);
					var pv = preview.GetComponentInChildren<BuildingPreview>();
					if(hits.Count > 0) {
						// create object over the collider
						var hit = hits.First();
						preview.transform.position = hit.collider.gameObject.transform.position;
						preview.transform.rotation = hit.collider.gameObject.transform.rotation;
						if(pv != null) pv.CanBuild = true;
					}
					else {
						preview.transform.position = new Vector3(0,-1000,0);
						pv.CanBuild = false;
					}
					if(pv.CanBuild && buildingCommit) {
						buildingCommit = false;
						buildingAbort = false;
						GameObject g = Instantiate<GameObject>(roof);
						g.transform.position = preview.transform.position;
						g.transform.rotation = preview.transform.rotation;
						Destroy(preview);
						BuildingOptionsGUI.SetActive(false);
						Inv.Remove(item.typecode,1);
						inventory.InteractionSlot = null;
						building = null;
						SaveManager.self.buildings.Add(new BuildingData(g.transform,type));
						yield break;
					}
					else if(buildingAbort) {
						buildingCommit = false;
						buildingAbort = false;
						Destroy(preview);
						building = null;
						BuildingOptionsGUI.SetActive(false);
						yield break;
					}
					yield return new WaitForFixedUpdate();
				}
		}
	}
	/// <summary>
	/// Maps a stored type back to its prefab with the same category tests BuildingState uses; it
	/// returns null for a type in no category.
	/// </summary>
	public GameObject getBuildingPrefab(Interaction.BuildingType type) {
		// The roof test comes last, because WallDoorStone (0x23) also has both low bits set.
		if((type & BuildingType.Floor) == BuildingType.Floor) {
			return floors[(int)type & 0xF];
		}
		else if((type & BuildingType.Wall) == BuildingType.Wall) {
			return walls[(int)type & 0xF];
		}
		else if((type & BuildingType.Roof) == BuildingType.Roof) {
			return roof;
		}
		else return null;
	}
	/// <summary>
	/// Rebuilds a saved piece from its recorded pose on the AdditionalGeometry layer.
	/// </summary>
	public void Emplace(BuildingData data) {
		GameObject g = getBuildingPrefab(data.type);
		GameObject b = GameObject.Instantiate(g);
		b.transform.position = data.position;
		b.transform.rotation = data.rotation;
		b.layer = LayerMask.NameToLayer("AdditionalGeometry");
		b.SetActive(true);
	}
	/// <summary>
	/// Derives the building type from the item's category and name. Farm floors, doors and windows
	/// are found by substring, and other items fall to plain Floor. A Stone name then adds one, so
	/// Floor 0x10 becomes FloorStone 0x11 and WallDoorWood 0x22 becomes WallDoorStone 0x23.
	/// </summary>
	BuildingType specialize(UseableItem item) {
		var name = Inventory.Item.TypeHelper.Get(item.typecode);
		BuildingType type;
		switch(item.type) {
		case UseableItem.Type.Building:
		case UseableItem.Type.Floor:
		default:
			if(name.Contains("Farm"))
				type = BuildingType.FloorFarm;
			else
				type = BuildingType.Floor;
			break;
		case UseableItem.Type.Walls:
			type = BuildingType.Wall;
			if(name.Contains("Door")) type = BuildingType.WallDoorWood;
			else if(name.Contains("Window")) type = BuildingType.WallWindowWood;
			// windows and doors done
			break;
		case UseableItem.Type.Roof:
			type = BuildingType.Roof;
			break;
		}
		if(Inventory.Item.TypeHelper.DataReversed[item.typecode].Contains("Stone"))
			type = (BuildingType)((int)type + 1);
		return type;
	}
	/// <summary>
	/// Starts a placement session for the interaction slot's item unless one is already running;
	/// the options GUI is shown either way.
	/// </summary>
	public void BeginBuilding() {
		UseableItem item = inventory.InteractionSlot;
		if(item == null) return;
		if(building == null) {
			actionAborted = false;

			building = this.StartCoroutine(BuildingState(specialize(item), item)); 
		}
		BuildingOptionsGUI.SetActive(true);
	}
	public void CommitBuilding() {
		buildingCommit = true;
	}
	public void AbortBuilding() {
		buildingAbort = true;
	}

	/// <summary>
	/// Collects InteractibleObject components on the target and its parents. If any has code None,
	/// those are activated with the active item's Damage, or 1 bare-handed, stopping at the first
	/// that returns something other than -1. Otherwise only Wood or Mine targets that match the
	/// held tool are worked, and each return value becomes the yield code for _AddWood or
	/// _AddStones. A mismatched tool hides the progress bar.
	/// </summary>
	public void Activate(GameObject target) {
		var Objs = target.GetComponents<Component>().Where(x => x as InteractibleObject != null).Cast<InteractibleObject>();
		Objs = Objs.Concat(target.GetComponentsInParent<Component>().Where(x => x as InteractibleObject != null).Cast<InteractibleObject>());
		if(Objs != null && Objs.Count() > 0) {
			// if return codes none
			// we're looting or talking
			var NoneObjs = Objs.Where(x => x.code == InteractionCode.None);
			if(NoneObjs.Count() != 0) {
				if(inventory.ActiveSlot) {
					if(NoneObjs.Any(x => x.Activate(this,InteractionCode.None,inventory.ActiveSlot.Damage) != -1)) {
						// peachy
					}
				}
				else if(NoneObjs.Any(x => x.Activate(this,InteractionCode.None,1f) != -1)) {
					// peachy
				}
			}
			else {// we do something constructive
				var SpecialObjs = Objs.Where(x => x.code == InteractionCode.Mine || x.code == InteractionCode.Wood);
				if(inventory.ActiveSlot) {
					foreach(var s in SpecialObjs) {
						if(actionCode() == InteractionCode.Wood && s.code == InteractionCode.Wood) {
							_AddWood(s.Activate(this,actionCode(),inventory.ActiveSlot.Efficiency));
						}
						else if(actionCode() == InteractionCode.Mine && s.code == InteractionCode.Mine) {
							_AddStones(s.Activate(this, actionCode(), inventory.ActiveSlot.Efficiency));
						}
						else
							progressbar.Hide();
					}	
				}
			}
		}
	}
	/* Inventory */
	public void InitInventory(Container container) {
		Inv = new Container(container);
	}
	/// <summary>
	/// Each type check is independent, so an item matching more than one fills each matching slot.
	/// Food is eaten at once; any other useable item enters building mode and closes the inventory
	/// window.
	/// </summary>
	public void UseAction(Item item) {
		if(item as ActiveItem != null) {
			inventory.ActiveSlot = item as ActiveItem;
		}
		if(item as PassiveItem != null) {
			inventory.PassiveSlot = item as PassiveItem;
		}
		if(item as ArmorItem != null) {
			inventory.BodySlot = item as ArmorItem;
		}
		if(item as UseableItem != null) {
			var useable = item as UseableItem;
			if(useable.type == UseableItem.Type.Food) {
				Inv.Remove(item.typecode,1);
				Feed();
			}
			else {
				inventory.InteractionSlot = item as UseableItem;
				BeginBuilding();
				InventoryGUI.SetActive(false);
			}
		}
	}
	/* SERVICES */
	public GameObject InventoryGUI;
	public GameObject BuildingOptionsGUI;
	public void Heal() {
		inventory.HP = inventory.MaxHP;
	}
	public void Feed() {
		inventory.Hunger = 100f;
		SoundController.self.PlaySound(4);
	}
	public void AddResources(Container collection) {
		Inv.AddRange(collection);
	}
	/// <summary>
	/// A positive code grants 1 to 4 wood, because Random.Range with ints excludes its upper bound.
	/// </summary>
	void _AddWood(int code) {
		if(code <= 0) return;
		int amount = 0;
		Inv.Add(ItemDataManager.self.Library["Wood"].typecode, amount = Random.Range(1,5));
		GUIGlobal.self.EventHappened.Name = "+" + amount.ToString() + " Wood";
		SoundController.self.PlaySound(7);
	}
	/// <summary>
	/// The code selects the ore: 1 gives 1-5 stone, 2 gives 1-4 copper, 3 gives 1-3 iron, 4 gives
	/// 1-2 gold, and 5 gives exactly 1 platinum.
	/// </summary>
	void _AddStones(int code) {
		if(code <= 0) return;
		float r = Random.value;int amount = 0, gemstone = 0;
		if(code == 1) {
			Inv.Add(ItemDataManager.self.Library["Stone"].typecode,amount = Random.Range(1,6));
			GUIGlobal.self.EventHappened.Name = "+" + amount.ToString() + " Stone";
		}
		if(code == 2) {
			Inv.Add(ItemDataManager.self.Library["Copper"].typecode,amount = Random.Range (1,5));
			GUIGlobal.self.EventHappened.Name = "+" + amount.ToString() + " Copper";
		}
		if(code == 3) {
			Inv.Add(ItemDataManager.self.Library["Iron"].typecode,amount = Random.Range(1,4));
			GUIGlobal.self.EventHappened.Name = "+" + amount.ToString() + " Iron";
		}
		if(code == 4) {
			Inv.Add(ItemDataManager.self.Library["Gold"].typecode,amount = Random.Range(1,3));
			GUIGlobal.self.EventHappened.Name = "+" + amount.ToString() + " Gold";
		}
		if(code == 5) {
			Inv.Add(ItemDataManager.self.Library["Platinum"].typecode,amount = Random.Range(1,2));
			GUIGlobal.self.EventHappened.Name = "+" + amount.ToString() + " Platinum";
		}
		// Codes above 3 also roll one gem from the same r: diamond 1%, ruby 4%, sapphire 5%,
		// emerald 10%, nothing 80%. A gem replaces the ore message in the event banner.
		if(code > 3) {
			if(r > 0.99f) {
				Inv.Add(ItemDataManager.self.Library["Diamond"].typecode,gemstone = 1);
				GUIGlobal.self.EventHappened.Name = "+" + gemstone.ToString() + " Diamond";
			}
			else if(r > 0.95f) {
				Inv.Add (ItemDataManager.self.Library["Ruby"].typecode,gemstone = 1);
				GUIGlobal.self.EventHappened.Name = "+" + gemstone.ToString() + " Ruby";
			}
			else if(r > 0.90f) {
				Inv.Add (ItemDataManager.self.Library["Sapphire"].typecode,gemstone = 1);
				GUIGlobal.self.EventHappened.Name = "+" + gemstone.ToString() + " Sapphire";
			}
			else if(r > 0.80f) {
				Inv.Add(ItemDataManager.self.Library["Emerald"].typecode,gemstone = 1);
				GUIGlobal.self.EventHappened.Name = "+" + gemstone.ToString() + " Emerald";
			}
		}
		SoundController.self.PlaySound(7);
	}

	/* AMMUNITION */
	public GameObject arrowTemplate;
	public Transform arrowPoint;
	/// <summary>
	/// The nearest object of any kind in front is activated only within 2 units, and no hit at all
	/// is ignored. A ranged active item also fires an arrow from arrowPoint with the item's Damage,
	/// then hides arrowPoint until CreateArrow shows it again.
	/// </summary>
	public void HitTarget() {
		Debug.Log("HitTarget!");
		// check if there's objects close by
		try {
			RaycastHit hit;
			GameObject go = Raycast(out hit);
			if(hit.distance < 2.0f)
				Activate(go);
		}
		catch (RaycastFailedException) {
		}
		if(inventory.ActiveSlot) {
		if(inventory.ActiveSlot.type == ActiveItem.Type.Ranged) {
			GameObject arrow = GameObject.Instantiate(arrowTemplate);
			arrow.transform.position = arrowPoint.position;
			arrow.transform.rotation = arrowPoint.rotation;
			arrow.SetActive(true);
			arrow.GetComponent<ArrowInstance>().Shoot(this,inventory.ActiveSlot.Damage);
			arrowPoint.gameObject.SetActive (false);
		}
		}
	}
	public void Reload() {
	}
	public void ReadyToShot() {
	}
	public void CreateArrow() {
		arrowPoint.gameObject.SetActive (true);
	}
	private bool actionAborted;
	/// <summary>
	/// Talks to a talkable found by RaycastType; any other interactible, or nothing in range,
	/// triggers the attack animation.
	/// </summary>
	public void PressAttack() {
		// check it we're pointing to some npc
		// and talk to it
		GameObject go = RaycastType<InteractibleObject>();
		bool attack = false;
		if(go != null) {
			var talkable = go.GetComponent<TalkableObject>();
			if(talkable != null) {
				talkable.Activate(this,InteractionCode.Talk,1f);
			}
			else
				attack = true;
		}
		else
			attack = true;
		if(attack)
			animationController.SetTrigger ("Attack");
	}
	public void PressAction() {
		// The field is cleared when the next session begins.
		if(building != null && !actionAborted) {
			actionAborted = true;
			AbortBuilding();
			return;
		}
		var go = RaycastType<InteractibleObject>();
		if(go != null) {
			var talkable = go.GetComponent<TalkableObject>();
			if(talkable != null) {
				talkable.Activate(this,InteractionCode.Talk,1f);
			}
			// Prefers a container on the hit object, else any interactible on it or a parent, and
			// loots it. A talkable on the hit object is first activated for Talk.
			InteractibleObject interactive = go.GetComponent<InteractibleContainer>();
			if(interactive == null)
				interactive = go.GetComponentInParent<InteractibleObject>();
			if(interactive != null)
				interactive.Activate(this,InteractionCode.Loot,1f);
		}

	}
	/* INTERFACE ITEMS */
	public GUIFadeoutProgressbar progressbar;
	public GUIContainerView containerView;
	public GUIDialogWindow dialogWindow;
	public List<GameObject> previews;
	public List<GameObject> floors, walls;
	public GameObject roof;
}
