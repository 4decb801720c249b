/*
 * Carries a hero power's strength on the object that power spawns, for whoever it touches to read
 * (IceMan's freeze: the seconds a bomber it reaches stays frozen).
 */
using UnityEngine;

public class XPowerValueAttachment : MonoBehaviour
{
    public float value;
}
