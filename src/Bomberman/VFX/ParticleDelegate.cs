/*
 * Serializable holder of a parameterless reload event; this class has no method that raises it.
 */
namespace Bomberman.VFX {

[System.Serializable]
public class ParticleDelegate {
	public delegate void OnReload ();
	public event OnReload onReload;
}
}
