/*
 * Runs the main menu. On the first launch it writes default preferences, then fills the music and
 * effects sliders from saved values and applies both volumes to MasterAudio. Escape toggles a
 * warning panel, and while it is shown the settings and instruction buttons are disabled and play,
 * Moregames and Sound do nothing. Each call to OnApply or OnApplySFX saves one slider's value and
 * pushes it to MasterAudio.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class MainMenuBttn_Click : MonoBehaviour
{
private Slider Musicslider,SFXslider;
public const float DefaultVolumeLevel = .5f;
    public GameObject temp;
    public GameObject temp1;


    // Use this for initialization
    void Start()
    {
				string _isLoginOnce = PlayerPrefs.GetString ("_isLoginOnce");
				// Any stored value other than "True", including a missing key, counts as a first
				// run, so full volume on both channels and a controller value of 3 are written
				// once.
				if (_isLoginOnce != "True") {
						PlayerPrefs.SetString ("_isLoginOnce", "True");
						PlayerPrefs.SetFloat ("SFXVolumeLevel", 1f);
						PlayerPrefs.SetFloat ("VolumeLevel", 1f);
						PlayerPrefs.SetInt ("Controller", 3);//3 accelerometer

				PlayerPrefs.SetString ("Admob", "SG");//Admob
				}
				if (_isLoginOnce == "True") {
						print (" isLoginOnce " + _isLoginOnce);
				}


        if (temp != null)
        {
            Musicslider = temp.GetComponent<Slider>();
				SFXslider = temp1.GetComponent<Slider>();
            if (Musicslider != null)
            {
                // normalizedValue maps the stored 0 to 1 value onto the slider's own range; the
                // 0.5 default applies only when a key is absent, which the first-run block above
                // normally prevents.
                Musicslider.normalizedValue = PlayerPrefs.HasKey("VolumeLevel") ? PlayerPrefs.GetFloat("VolumeLevel") : DefaultVolumeLevel;
				SFXslider.normalizedValue = PlayerPrefs.HasKey("SFXVolumeLevel") ? PlayerPrefs.GetFloat("SFXVolumeLevel") : DefaultVolumeLevel;
            }
            else
                Debug.LogError("[" + temp.name + "] - Does not contain a Slider Component!");
        }
        else
        {
            Debug.LogError("Could not find an active GameObject named Volume Slider!");
        }



				MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat("VolumeLevel");
				MasterAudio.MasterVolumeLevel =PlayerPrefs.GetFloat("SFXVolumeLevel");//for all sfx


			// The panel starts hidden, so the guards in play, Moregames and Sound let clicks
			// through until Escape opens it.
			warning_panel.SetActive (false);


    }

    // Update is called once per frame
    void Update()
    {
     if (Input.GetKeyDown(KeyCode.Escape))
    {

		// Opening the panel disables the settings and instruction buttons; closing it here or
		// through warning_cancel re-enables them, so both paths must stay in step.
		if(!warning_panel.activeSelf)
		{
			warning_panel.SetActive(true);

			Setting_bttn.GetComponent<Button>().interactable=false;
			Instruction_bttn.GetComponent<Button>().interactable=false;
		}
		else
		{
			warning_panel.SetActive(false);

			Setting_bttn.GetComponent<Button>().interactable=true;
			Instruction_bttn.GetComponent<Button>().interactable=true;
		}

    }
    }



	public static int TotalScore=0;


public GameObject warning_panel;
	public GameObject Setting_bttn;
	public GameObject Instruction_bttn;



	public void warning_cancel()
	{
		warning_panel.SetActive(false);
		Setting_bttn.GetComponent<Button>().interactable=true;
		Instruction_bttn.GetComponent<Button>().interactable=true;
	}

	public void Quit_app()
	{

		Application.Quit();
	}
	
	public void play() {
		if(!warning_panel.activeSelf)
		{
		MasterAudio.PlaySound("button");
		Application.LoadLevel("LevelSelection");
		}
	}
	public void Moregames()
	{
		
		if(!warning_panel.activeSelf)
		{
			MasterAudio.PlaySound("button");
			
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en");
		}
	}
	public void Sound () {
		if(!warning_panel.activeSelf)
		{
			MasterAudio.PlaySound("button");
		}
	
	}


    public void OnApply()
    {
        // The value is saved and then read back, so MasterAudio gets exactly what was stored and
        // the level-select screen's Start applies the same level.
        PlayerPrefs.SetFloat("VolumeLevel", Musicslider.normalizedValue);

		MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat("VolumeLevel");
    }
	public void OnApplySFX()
	{
		PlayerPrefs.SetFloat("SFXVolumeLevel", SFXslider.normalizedValue);

		MasterAudio.MasterVolumeLevel =PlayerPrefs.GetFloat("SFXVolumeLevel");//for all sfx
	}



}
