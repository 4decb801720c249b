/*
 * Loads the sprite set and camera background colour of a theme from Resources and serves sprites
 * from that set by name; Awake applies the theme selected in the inspector at startup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThemeManager : MonoBehaviour
{
	public static ThemeManager Instance;
	public List<ThemeConfig> themes;
	public Sprite[] themeSprites;
	public ThemeType currentThemeType;
	public Camera mainCamera;

	private void Awake()
	{
		Instance = this;
		LoadThemeFromResource( currentThemeType );
	}

	public void LoadThemeFromResource( ThemeType themeType )
	{
		// GetThemeConfig returns null for a type not in themes, so every ThemeType passed here
		// needs an entry or the next lines throw.
		ThemeConfig theme = GetThemeConfig( themeType );
		Resources.UnloadUnusedAssets();
		themeSprites = Resources.LoadAll<Sprite>( "Themes/" + theme.resourceName );
		mainCamera.backgroundColor = theme.mainCameraBGColor;
	}

	public ThemeConfig GetThemeConfig( ThemeType themeType )
	{
		for( int i = 0 ; i < themes.Count ; i++ )
		{
			if( themes[ i ].themeType == themeType )
			{
				return themes[ i ];
			}
		}
		return null;
	}

	public Sprite GetSpriteByName( string name )
	{
		// Exact-name linear search over the last loaded theme's sprites; returns null when no
		// sprite matches.
		foreach( Sprite sprite in themeSprites )
		{
			if( sprite.name.Equals( name ) )
			{
				return sprite;
			}
		}
		return null;
	}
}

[Serializable]
public class ThemeConfig
{
	public ThemeType themeType;
	public string resourceName;
	public Color mainCameraBGColor = Color.blue;
	public Texture wallParticleTexture;
}
