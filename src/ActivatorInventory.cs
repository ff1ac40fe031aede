/*
 * Keeps a character's health, hunger and equipped items. Start launches two endless coroutines:
 * one lowers hunger every 5 seconds and, once hunger is empty, takes health; the other restores
 * health in proportion to hunger. Every health change goes through the HP setter, which applies
 * armor, caps healing at MaxHP, updates the sliders and raises onDeath. The hand slot setters keep
 * a double-handed active item and a passive item from being held together.
 */
using UnityEngine;
using Inventory;
using System.Collections.Generic;
using System.Linq;

public class ActivatorInventory : MonoBehaviour, IInventoryHolder, IDamageable {
    public Inventory.Container bag;
    public Inventory.PassiveItem hand_left;
    public Inventory.ActiveItem hand_right;
    public Inventory.ArmorItem body;
    public Inventory.UseableItem interaction;

    public UnityEngine.Events.UnityEvent onDeath;

    [SerializeField]
    float hp;
    public float HP {
        get {
            return hp;
        }
        set {
            // A positive difference counts as damage, scaled by the armor's Protection as a
            // percentage: with Protection 40, going from 50 to 40 takes 4, leaving 46. Anything
            // else, healing included, is capped at MaxHP.
            var damage = hp - value;
            if(damage > 0) {
                if(body)
                    damage *= body.Protection * 0.01f;
                hp -= damage;
                SoundController.self.PlaySound(6);
            }
            else
                hp = Mathf.Min(value, MaxHP);

            if(GUIhp)
                GUIhp.value = hp;
            // Death fires only below zero, and hp is then pinned to 0, so each later hit pushes it
            // negative again and calls Die again.
            if(hp < 0) {
                hp = 0;
                Die();
            }
        }
    }
    public float MaxHP { get { return 100; } }

    public UnityEngine.UI.Slider GUIhp;
    public UnityEngine.UI.Slider GUIex;
    [SerializeField]
    float hunger;
    public float Hunger {
        get {
            return hunger;
        }
        set {
            hunger = value;
            if(GUIex)
                GUIex.value = hunger;
        }
    }

    IEnumerator<WaitForSeconds> HungerTimer() {
        while(true) {
            yield return new WaitForSeconds(5);
            // From hunger 0 the decrement reaches -1 and is reset to 0. The 5 damage then goes
            // through the HP setter, so armor reduces it too.
            Hunger--;
            if(Hunger < 0) {
                Hunger = 0;
                HP -= 5;
            }
        }
    }

    IEnumerator<WaitForSeconds> HealTimer() {
        while(true) {
            yield return new WaitForSeconds(0.2f);
            // Every 0.2 s this adds 1% of hunger, so hunger 50 heals 0.5 per tick, or 2.5 per
            // second, up to MaxHP.
            HP += 0.01f * Hunger;
        }
    }
    public void Die() {
        onDeath.Invoke();
    }

    #region IInventoryHolder implementation

    public Inventory.PassiveItem PassiveSlot {
        get {
            return hand_left;
        }
        set {
            hand_left = value;
            // Clears a double-handed right hand. Setting ActiveSlot to null does not call back
            // here, so the two setters cannot loop.
            if(value != null && ActiveSlot != null && ActiveSlot.DoubleHanded)
                ActiveSlot = null;
        }
    }

    public Inventory.ActiveItem ActiveSlot {
        get {
            return hand_right;
        }
        set {
            hand_right = value;
            if(value && value.DoubleHanded)
                PassiveSlot = null;
        }
    }

    public Inventory.ArmorItem BodySlot {
        get {
            return body;
        }
        set {
            body = value;
        }
    }

    public Inventory.UseableItem InteractionSlot {
        get {
            return interaction;
        }
        set {
            interaction = value;
        }
    }

    public Inventory.Container Inv {
        get {
            return bag ?? (bag = new Container());
        }
    }

    /// <summary>
    /// Items of other kinds, such as ResourceItem or MiscItem, match no branch and are not
    /// equipped.
    /// </summary>
    public void Equip(Item item) {
        if(item is ActiveItem) {
            ActiveSlot = item as ActiveItem;
        }
        else if(item is PassiveItem) {
            PassiveSlot = item as PassiveItem;
        }
        else if(item is ArmorItem) {
            BodySlot = item as ArmorItem;
        }
        else if(item is UseableItem) {
            InteractionSlot = item as UseableItem;
        }
    }

    #endregion

    // Use this for initialization
    void Awake() {
    }

    void Start() {
        StartCoroutine(HungerTimer());
        StartCoroutine(HealTimer());
    }

    // Update is called once per frame
    void Update() {
    }
}
