/*
 * A creatable asset that wraps one VFXObject: a prefab list and an audio clip.
 */
using Bomberman.VFX;
using UnityEngine;

namespace Bomberman.VFX {
[CreateAssetMenu(menuName = "VFX/Object VFX")]
public class ObjectVFX : ScriptableObject {

	public VFXObject vfxObject;
}
}
