using UnityEngine;

/// <summary>
/// Debug Back button that stays alive across scene loads and returns to whichever scene was active
/// when it was created.
/// </summary>
public class WP8NativePreviewBackButton : WPNFeaturePreview {

	private string initalSceneName = "scene"; //initial menu scene name for return function

	public WP8NativePreviewBackButton() {}	
	//WP8 back button preview
	public static WP8NativePreviewBackButton Create() 
	{
		GameObject go = new GameObject ("BackButton");
		return go.AddComponent<WP8NativePreviewBackButton>();
	}

	void Awake()
	{
		DontDestroyOnLoad (gameObject);

		// The button appears only while a different scene is loaded.
		initalSceneName = Application.loadedLevelName; //scene name of the scene where WP8 features preview script attatched

	}

	
	//display back button while away from the initial scene
	void OnGUI() {
		float size = 120;
		float xPos = Screen.width - (size*1.2f);
		float yPos = size * 0.2f;
		
		if (!Application.loadedLevelName.Equals(initalSceneName)) {
			
			Color old = GUI.color;
			GUI.color = Color.green;
			
			if (GUI.Button(new Rect(xPos, yPos, size, size * .4f), "Back")) {
				
				Application.LoadLevel(initalSceneName);
			}
			
			GUI.color = old;
			
		}
	}
}
