// Stand-in for the film-grain image effect of the engine's standard assets: a component on the
// main camera that the options screen switches on and off. Nothing is drawn; image effects are
// taken as supported.
using UnityEngine;

public class NoiseEffect : MonoBehaviour
{
	public static bool imageEffectSupoorted = true;
}
