using UnityEngine;

public enum ThemeType { CLASSIC, NIGHT }

/// <summary>
/// The table material, background gradient and indicator colours of one theme.
/// </summary>
[System.Serializable]
public class ThemeDefinition {
	public ThemeType themeType;
	public Material themeMaterial;
	public Color topGradientColor;
	public Color bottomGradientColor;
	public Color dotIndicatorColor;
	public Color targetIndicatorColor;
}

public class ThemeManager : MonoBehaviour {
	[SerializeField]
	private ThemeDefinition[] themes;

	/// <summary>
	/// Null when no theme of that type is listed.
	/// </summary>
	public ThemeDefinition GetThemeDefinition(ThemeType themeType){
		for(int i = 0; i < themes.Length; i++){
			if(themes[i].themeType == themeType){
				return themes[i];
			}
		}
		return null;
	}
}
