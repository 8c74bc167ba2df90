using UnityEngine;

/// <summary>
/// Localisation: keeps the language the player's texts are picked in.
/// </summary>
public class Lo {

	public SystemLanguage currentLanguage = SystemLanguage.English;

	// the player's language is the one the system is set to
	public void PrepLocalSystemLanguage () {
		currentLanguage = Application.systemLanguage;
	}

}
