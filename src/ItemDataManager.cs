/*
 * Loads the item library from Resources once at Awake and publishes the manager and its library
 * through static fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Inventory;
using UnityEngine;

public class ItemDataManager : MonoBehaviour {
    ItemDataCollection library;
    public ItemDataCollection Library {
        get {
            return library;
        }
    }

    public static ItemDataManager self;

    void Load ()
    {
        // Declarations load first, because ItemData names and the type code lookups below go
        // through Item.TypeHelper.
        Item.TypeHelper.ReadRawData (Resources.Load<TextAsset> (Global.ItemsDeclarationsResource).text);
        
        var idefs = new StringReader (Resources.Load<TextAsset> (Global.ItemsDefinitionsResource).text);
        var xdefs = XDocument.Load (idefs);        
        library = xdefs.Element ("ItemList");

        var iprop = new StringReader (Resources.Load<TextAsset> (Global.ItemsPropertiesResource).text);
        var xprop = XDocument.Load (iprop);
        var props = xprop.Element ("Items").Elements ().ToList ();
        
        props.ForEach (x => {
            // Each properties element is matched to its ItemData by type_code and imported into
            // that entry's existing Item.
            int code = int.Parse (x.Attribute ("type_code").Value);
            Item item = Library.Get (code).Type;
            item.Import (x);
        });
    }
	// Use this for initialization
	void Awake () {
        self = this;
	    Load();
        // Code reading self or the library before this Awake has run sees null.
        NotEnoughException.library = library;
	}
}
