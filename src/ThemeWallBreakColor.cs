/*
 * At start, assigns the current theme's wall particle texture to the referenced material, so every
 * renderer using that material picks it up.
 */
using UnityEngine;

public class ThemeWallBreakColor : MonoBehaviour 
{
    public Material associatedM;
    public string textureName;
	void Start () 
		{
            associatedM.mainTexture = ThemeManager.Instance.GetThemeConfig(ThemeManager.Instance.currentThemeType).wallParticleTexture;
	    }
	}
