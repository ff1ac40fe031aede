/*
 * Declares the item_name field of the serializable ItemModel partial class.
 */
using UnityEngine;

[System.Serializable]
public partial class ItemModel
{
    public string item_name;
}
