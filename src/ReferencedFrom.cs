/*
 * Has no fields or methods; it only marks the objects that carry it.
 */
using UnityEngine;

public class ReferencedFrom : MonoBehaviour
{
}
