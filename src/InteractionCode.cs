/*
 * Interaction kinds with an Any wildcard, plus flag values for talk actions.
 */
using UnityEngine;
using System;

public enum InteractionCode
{
    Talk = 0,
    Mine,
    Wood,
    Attack,
    Build,
    Eat,
    Loot,
    None = 3,
    Any = 255

}


[Flags]
public enum TalkActions
{
    OK = 2,
    Bye = 1
}
