/*
 * Drives the level-select screen. On start it locks every level button, unlocks them from the
 * first up to the saved "LevelCompleted" value, and applies the saved music and effects volumes to
 * MasterAudio. Each public LevelN method, wired to a button, plays the "button" sound and then
 * loads the scene with the same name, while Escape or LevelSelection_Back returns to "MainMenu".
 * The unlock loop goes by array index, so Levels must be ordered to match level order.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class LevelSelection : MonoBehaviour{
	
	public GameObject[] Levels;
	public static int LevelCompleted = 0;
	
	
	
	// Use this for initialization
	void Start () {
		// Every button is locked first, so the unlock pass below alone decides which are usable
		// and anything past the saved value stays disabled.
		for( int i= 0 ; i<Levels.Length ; i++)
		{
			Levels[i].GetComponent<Button>().interactable=false;
		}
		
		
		Debug.Log (PlayerPrefs.GetInt("LevelCompleted"));
		// The bound is inclusive, so a stored value of 2 unlocks buttons 0 to 2, the first three
		// levels; with no saved progress only the first button is enabled. A value of Levels.Length
		// or more unlocks them all.
		for(int i=0;i<=PlayerPrefs.GetInt("LevelCompleted") && i<Levels.Length;i++)
		{
			
			Levels[i].GetComponent<Button>().interactable=true;
		}
		
		// GetFloat returns 0 for a missing key, so without saved settings both channels would be
		// silent; MainMenuBttn_Click sets both keys to 1 on its first run.
		MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat("VolumeLevel");
		MasterAudio.MasterVolumeLevel =PlayerPrefs.GetFloat("SFXVolumeLevel");//for all sfx
	}
	// Update is called once per frame
	void Update () 
	{
		// Unity also reports the Android back key as Escape; this path leaves without the button
		// sound that LevelSelection_Back plays.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("MainMenu");
		}
	}
	
	public void Level1(){
		
		Debug.Log ("Load Level 1");
		// The sound is started before the scene load, and the LoadLevel string must match a scene
		// name added to the build settings.
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level1");
	}
	public void Level2(){
		
		Debug.Log ("Load Level 2");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level2");
	}
	public void Level3(){
		
		Debug.Log ("Load Level 3");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level3");
	}
	public void Level4(){
		
		Debug.Log ("Load Level 4");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level4");
	}
	public void Level5(){
		
		Debug.Log ("Load Level 5");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level5");
	}
	public void Level6(){
		
		Debug.Log ("Load Level 6");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level6");
	}
	public void Level7(){
		
		Debug.Log ("Load Level 7");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level7");
	}
	public void Level8(){
		
		Debug.Log ("Load Level 8");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level8");
	}
	public void Level9(){
		
		Debug.Log ("Load Level 9");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level9");
	}
	public void Level10(){
		
		Debug.Log ("Load Level 10");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level10");
	}
	public void Level11(){
		
		Debug.Log ("Load Level 11");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level11");
	}
	public void Level12(){
		
		Debug.Log ("Load Level 12");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level12");
	}
	public void Level13(){
		
		Debug.Log ("Load Level 13");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level13");
	}
	public void Level14(){
		
		Debug.Log ("Load Level 14");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level14");
	}
	public void Level15(){
		
		Debug.Log ("Load Level 15");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level15");
	}
	
	public void Level16(){
		
		Debug.Log ("Load Level 16");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level16");
	}
	public void Level17(){
		
		Debug.Log ("Load Level 17");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level17");
	}
	public void Level18(){
		
		Debug.Log ("Load Level 18");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level18");
	}
	public void Level19(){
		
		Debug.Log ("Load Level 19");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level19");
	}
	public void Level20(){
		
		Debug.Log ("Load Level 20");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("Level20");
	}
	
	
	
	public void LevelSelection_Back()
	{
		
		Debug.Log ("Load Velect Selection Screen");
		MasterAudio.PlaySound("button");
		Application.LoadLevel("MainMenu");
	}
}
