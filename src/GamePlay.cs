/*
 * Runs one parking level. Start reads the saved volume levels and starts Initializ, which picks
 * the camera, keeps one car, reads the level number and time limit, sets up lives and the first
 * parking area, then counts down before unfreezing the car and setting GameStart. Other code
 * drives play through the public methods: enemyDown moves through parkingArea in array order,
 * playerHit spends lives until levelFailed, and carReset returns the car to respawnObject.
 * LeveComplete, Timeup and levelFailed end play by clearing GameStart and showing one UI panel.
 * Scores and unlocked progress are kept in PlayerPrefs, and the static fields let other scripts
 * read shared state without a reference to this component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DarkTonic.MasterAudio;


public class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Only indexes 0 and 1 are used; changeCamera enables one and disables the other.
    /// </summary>
    public GameObject[] cam_;
    /// <summary>
    /// Panels are addressed by index through SetActiveItem: 6 is the countdown, 5 and 7 show during
    /// play, 3 on pause, 0 on level complete, 2 on completing Level20, 4 on time up and 1 on
    /// failure.
    /// </summary>
    public GameObject[] UI;
    /// <summary>
    /// Zones are taken in array order; the current one is at index totalParking - ParkingAreaLeft,
    /// which the arrow points at and enemyDown activates.
    /// </summary>
    public GameObject[] parkingArea;
    /// <summary>
    /// Only the element at CarNumber - 1 survives DeleteUnusedItem; the others are destroyed and
    /// must not be used afterwards.
    /// </summary>
    public GameObject[] Players;
    public GameObject arrow;
    public GameObject shadow;
    public GameObject[] D_obj;

    /// <summary>
    /// While false, during the countdown and after the level ends, playerHit, carReset and
    /// LeveComplete return without doing anything.
    /// </summary>
    public static bool GameStart=false;
    public static float heightLimit;
    public static float totalContainer;
    public static float totalObject;
    /// <summary>
    /// Counts down from parkingArea.Length as enemyDown is called; LeveComplete only proceeds once
    /// it reaches 0.
    /// </summary>
    public static int ParkingAreaLeft;
    /// <summary>
    /// Created by loadCar at the level's start transform; carReset puts the car back here.
    /// </summary>
    public static GameObject respawnObject;
    public static GameObject objContainer;
    public static GameObject parkingBG;

    private Image CollisionSprite;
    private Text TargetText;
    private Text PText;
    private int[] tempObj;
    private int CarNumber;

    private int currentlevel;
    private int totalParking = 0;
    private int totalParked = 0;
    private int life;

    private bool vehicleInMotion=false;
    public bool takeLoad = false;
    public bool camA = true;

    /// <summary>
    /// One row per car: column 0 is the camera distance and column 1 its height, copied into both
    /// camera scripts by loadGameAssets.
    /// </summary>
    private float[,] cameraP = new float[,] { {8, 3},
                                              {5.8f,1.5f},
                                              {12, 4.5f},
                                              {12,4.5f} };

    /// <summary>
    /// Indexed by currentlevel - 1. Only zero versus nonzero matters: a nonzero entry makes
    /// carReset turn the car 180 degrees from the respawn heading.
    /// </summary>
    private int[] levelTarget= new int[]
    {   0,
		0,
		1,
		0,
		0,
		0,
		1,
		0,
		1,
		0,
        11,
		12,
		13,
		14,
		15,
        16,
        17,  
        18,  
		19, 
		20, 
    }; 

    /// <summary>
    /// Row is CarNumber - 1 and column is currentlevel - 1. loadGameAssets adds 30, so level 7 with
    /// car 1 starts with 160 + 30 = 190.
    /// </summary>
    private int[,] levelTimer =new int[,]
    {
                        {50,70,70,80,120,160,160,170,170,170,220,220,220,220,240,300,300,500,500,600},
                        {100,130,210,310,380,430,450,450,450,450,450,500,520,520,620,650,750 ,750 ,750 ,750}
    };

    private GameObject closest;
    private GameObject player;
    private GameObject dust;
    private AD Ad;

    // Use this for initialization
    void Start ()
    {
        // Must be set here because Initializ uses it one second into the countdown.
        Ad = (AD)GetComponent(typeof(AD));
        GameStart = false;


        // PlayerPrefs.GetFloat returns 0 for a key that was never saved, so without stored
        // settings both volumes start at 0.
        MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat("VolumeLevel");
        MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat("SFXVolumeLevel");

        StartCoroutine(Initializ());


    }


    void Update()
    {

        // Arrow for next place to go
        if (totalParking - ParkingAreaLeft < parkingArea.Length)
        {
            // While the current zone reference is missing, this return also skips the motion check
            // and the Escape key below.
            if (parkingArea[totalParking - ParkingAreaLeft]==null)
                return;
            arrow.transform.LookAt(parkingArea[totalParking - ParkingAreaLeft].transform);
        }

        // Activate parking area trigger zone after vehicle is in motion.
        if (!vehicleInMotion)
        {
            // Only the kept car is read; once its speed passes 1 unit per second the flag stays
            // set for the rest of the level.
            if (Players[CarNumber-1].rigidbody.velocity.magnitude > 1f)
            {
                vehicleInMotion = true;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
             Time.timeScale = 1.0f;
             Application.LoadLevel("LevelSelection");
           
        }
    }

    /// <summary>
    /// Order matters: loadCar sets CarNumber, which loadGameAssets uses to index cameraP,
    /// levelTimer and D_obj, and loadConfigure needs PText and life from loadGameAssets.
    /// </summary>
    IEnumerator Initializ()
    {
        // camA starts true, so this first call selects cam_[0] and labels it Camera Auto.
        changeCamera();
        loadCar();
        loadGameAssets();
        loadConfigure();

        // Shows only the countdown panel; its first child holds the text that the steps below
        // change.
        tempObj = new int[] { 6 }; SetActiveItem(tempObj);

        // First it will start countdown.
        UI[6].gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "3";
        yield return new WaitForSeconds(1);

        Ad.RequestInterstitial();

        UI[6].gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "2";
        yield return new WaitForSeconds(1);
        UI[6].gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "1";
        yield return new WaitForSeconds(1);
        UI[6].gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "GO!";
        yield return new WaitForSeconds(1);


        // loadCar made the car kinematic, so it stays in place until this point.
        Players[CarNumber-1].rigidbody.isKinematic = false;
        GameStart = true; // Game is ready to run

        // So that player can move the car.
        tempObj = new int[] { 5, 7 }; SetActiveItem(tempObj);
        yield return new WaitForSeconds(1);
        Ad.ShowInterstitial();
        yield return new WaitForSeconds(2);
        Ad.RequestInterstitial();

    }

    /// <summary>
    /// CarNumber is fixed at 1, so Players[0] is kept and placed at this object's transform.
    /// </summary>
    public void loadCar()
    {
        CarNumber = 1;

        DeleteUnusedItem(Players);
        Players[CarNumber-1].transform.rotation = this.transform.rotation;
        Players[CarNumber-1].transform.position = this.transform.position;
        Players[CarNumber-1].rigidbody.isKinematic = true;

        // Until a zone is cleared, the car respawns where the level placed it.
        respawnObject = new GameObject("Respawn");
        respawnObject.transform.position = transform.position;
        respawnObject.transform.rotation = transform.rotation;

        // From here this object moves with the car, and carReset reaches the car through
        // transform.parent, so carReset depends on this step having run.
        transform.parent = Players[CarNumber-1].transform;
        // Shared through a static field so ParkingTrigger can reach the player's car.
        ParkingTrigger.PlayerCar = Players[CarNumber-1];
        // Initializ sets GameStart at "GO!", so hits, resets and the timer wait for the countdown.
        GameStart = false;
    }

    public void loadGameAssets()
    {
        // Unity Camera System
        PlayerCameraATM._distance = cameraP[CarNumber-1,0];
        PlayerCameraATM._height = cameraP[CarNumber-1,1];
        PlayerCamera._distance = cameraP[CarNumber-1,0];
        PlayerCamera._height = cameraP[CarNumber-1,1];

        // Countdown timer
        string[] nameParts = Application.loadedLevelName.Split('l');
        // The level number is whatever follows the first lowercase l in the scene name: Level7
        // splits into Leve and 7, giving currentlevel 7. A name with no l throws here, because
        // index 1 does not exist.
        currentlevel = int.Parse(nameParts[1]);
        timer.currentLevel = currentlevel;
        timer.timeLeft = levelTimer[CarNumber-1,currentlevel - 1] + 30;

        // visual 3 lives limit
        life = 3;
        // The heart image starts dark red for three lives; playerHit changes its color as lives
        // drop.
        Image healthIcon = GameObject.Find("SP_Health_bttn").transform.GetChild(0).GetComponent<Image>();
        healthIcon.color = new Color32(180, 36, 36, 255);

        // Collision Sprite
        CollisionSprite = GameObject.Find("CollisionSprite").GetComponent<Image>();
        CollisionSprite.enabled = false;

        // Both totals start from the same child count of the kept car's D_obj entry.
        totalContainer = D_obj[CarNumber-1].transform.childCount;
        totalObject = D_obj[CarNumber-1].transform.childCount;

        // Next parking
        PText = GameObject.Find("P_txt").GetComponent<Text>();
        shadow.SetActive(true);

    }

    public void loadConfigure()
    {

        // Next Targeted Parking setup
        totalParking = parkingArea.Length;
        // All zones are counted and none is cleared, so the index below is 0 and the first zone is
        // switched on.
        ParkingAreaLeft = totalParking;

        // Activating parking area according to the needs.
        parkingArea[totalParking - ParkingAreaLeft].SetActive(true);

        // visual for total parking and lives left
        PText.text = life + "  /  E : " + ParkingAreaLeft;
    }



    /// <summary>
    /// With 3 zones, the first call leaves 2, updates the text and activates index 3 - 2 = 1. The
    /// call that reaches 0 returns before indexing, since index 3 would be past the end.
    /// </summary>
    public void enemyDown()
    {
        Debug.Log("enemyDown");
        ParkingAreaLeft--;
        PText.text = life + "  /  E : " + ParkingAreaLeft;
        if (ParkingAreaLeft == 0)
            return;
       
        parkingArea[totalParking - ParkingAreaLeft].SetActive(true);
    }


    /// <summary>
    /// Hides every panel, then shows each one whose index is listed; listed indexes outside UI are
    /// ignored. Passing {5, 7} leaves exactly panels 5 and 7 on.
    /// </summary>
    public void SetActiveItem(int[] obj)
    {
        for (int i = 0; i < UI.Length; i++)
        {
            UI[i].SetActive(false);
            for (int n = 0; n < obj.Length; n++)
            {
                if (obj[n] == i)
                {
                    UI[i].SetActive(true);
                }
            }
        }
    }


    /// <summary>
    /// With 2 lives left the heart turns pink, with 1 yellow, and at 0 levelFailed runs. That
    /// clears GameStart, so later hits change nothing.
    /// </summary>
    public void playerHit()
    {
        if (!GameStart)
            return;

        life--;

        // visual for lives and total parking left
        PText.text = life + "  /  E : " + ParkingAreaLeft;

        Image healthIcon = GameObject.Find("SP_Health_bttn").transform.GetChild(0).GetComponent<Image>();

        // Visual for ling according to lives left
        if (life == 2)
        {
            healthIcon.color = new Color32(255, 150, 150, 255);
        }
        if (life == 1)
        {
            healthIcon.color = Color.yellow;
        }

        if (life == 0)
        {
            levelFailed();
        }
    }

    /// <summary>
    /// The counter is raised before the compare, so it is 1-based: with CarNumber 1 the first
    /// element is activated and every other one is destroyed.
    /// </summary>
    public void DeleteUnusedItem(GameObject[] obj)
    {
        int i = 0;
        foreach (GameObject player in obj)
        {
            i++;
            if (i == CarNumber)
            {
                player.SetActive(true);
            }
            else
            {
                Destroy(player);
            }
        }
    }


    /// <summary>
    /// Must be run with StartCoroutine. The 1.5 second wait uses scaled time, so pausing stretches
    /// how long the sprite stays on.
    /// </summary>
    public IEnumerator collisioneffect()
    {
        CollisionSprite.enabled = true;
        yield return new WaitForSeconds(1.5f);
        CollisionSprite.enabled = false;
    }

    /// <summary>
    /// Zeroes both velocities so the car does not keep moving after the jump. Only the yaw is taken
    /// from respawnObject, plus 180 for a level whose levelTarget entry is nonzero, such as level
    /// 3. The car is placed 2 units above the respawn point.
    /// </summary>
    public void carReset()
    {
        if (!GameStart)
            return;
        float tempAdd;
        if (levelTarget[currentlevel-1] == 0)
        {
            tempAdd = 0;
        }
        else
        {
            tempAdd = 180;
        }
        gameObject.transform.parent.rigidbody.velocity = Vector3.zero;
        gameObject.transform.parent.rigidbody.angularVelocity = Vector3.zero;
        gameObject.transform.parent.transform.eulerAngles = new Vector3(0, respawnObject.transform.eulerAngles.y + tempAdd, 0);
        gameObject.transform.parent.transform.position = new Vector3(respawnObject.transform.position.x, respawnObject.transform.position.y + 2, respawnObject.transform.position.z);
    }

    // Call whenever we pause
    public void Pause()
    {
        Ad.ShowInterstitial();
        // visual
        Debug.Log("Pause");
        // Time scale 0 also freezes WaitForSeconds and physics. Retry, Level, Menu and the back key
        // set it back to 1 so the next scene isn't frozen.
        Time.timeScale = 0.0f;
        tempObj = new int[] { 3 };
        SetActiveItem(tempObj);
    }

    // All functions bottom will use during pause screen
    public void Resume()
    {
        Debug.Log("Resume");
        // Restores the same panels shown after the countdown.
        Time.timeScale = 1.0f;
        tempObj = new int[] { 5, 7 }; SetActiveItem(tempObj);
        Ad.RequestInterstitial();
    }
    public void Next()
    {
        Debug.Log("Next");
        // Loads the scene that follows the current one in build order.
        Application.LoadLevel(Application.loadedLevel + 1);

    }
    public void Retry()
    {
        Time.timeScale = 1.0f;
        Application.LoadLevel(Application.loadedLevelName);
        Debug.Log("Retry");
    }
    public void Level()
    {
        Debug.Log("Level");
        Time.timeScale = 1.0f;
        Application.LoadLevel("LevelSelection");
    }
    public void Menu()
    {
        Debug.Log("Menu");
        Time.timeScale = 1.0f;
        Application.LoadLevel("MainMenu");
    }

    // For level Completed
    public void LeveComplete()
    {
        Debug.Log(ParkingAreaLeft);
        // Runs only once every zone is cleared and while GameStart is set. Clearing GameStart
        // below makes later calls return early, and the car is frozen again.
        if (ParkingAreaLeft != 0)
            return;

        if (!GameStart)
            return;
        GameStart = false;

        Players[CarNumber-1].rigidbody.isKinematic = true;

        // Visual for next available btn.
        if (Application.loadedLevelName=="Level20")
        {
            // Level20 shows panel 2 instead of panel 0.
            tempObj = new int[] { 2 }; SetActiveItem(tempObj);
        }
        else
        {
            tempObj = new int[] { 0 }; SetActiveItem(tempObj);
        }
        // Unlocking the next level; replaying an earlier level keeps the progress as it is.
        int completed = PlayerPrefs.GetInt("LevelCompleted");
        if (currentlevel > completed)
            PlayerPrefs.SetInt("LevelCompleted", currentlevel);

        // Total Score
        int tempScore = (PlayerPrefs.GetInt("TotalScore") + ((int)timer.timeLeft) * 50);
        // Each whole second left is worth 50: with 42.7 seconds left, 42 * 50 = 2100 is added to
        // the saved total and also shown below.
        PlayerPrefs.SetInt("TotalScore", tempScore);

        // Score (level completed score)
        Text tempText = GameObject.Find("score_txt").GetComponent<Text>();
        tempText.text = "Score : " + ((int)timer.timeLeft) * 50;
        Ad.ShowInterstitial();
    }

    /// <summary>
    /// Ends play with panel 4 and a shown score of zero; unlike the other endings, it adds nothing
    /// to TotalScore.
    /// </summary>
    public void Timeup()
    {
        GameStart = false;
        tempObj = new int[] { 4 }; SetActiveItem(tempObj);
        Debug.Log("Timeup");
        Text tempText = GameObject.Find("score_txt").GetComponent<Text>();
        tempText.text = "Score : 00";
        Ad.ShowInterstitial();
    }

    public void levelFailed()
    {
        GameStart = false;
        tempObj = new int[] { 1 }; SetActiveItem(tempObj);
        Debug.Log("levelFailed");
        // The extra drag slows the car to a stop while the failure panel is shown.
        Players[CarNumber-1].rigidbody.drag = 2;

        Text tempText = GameObject.Find("score_txt").GetComponent<Text>();
        // The cast applies before the division, so 43.9 seconds gives 43 / 2 = 21, times 10 = 210,
        // which is both shown and added to TotalScore.
        tempText.text = "Score : " + ((int)timer.timeLeft / 2) * 10;

        int tempScore = PlayerPrefs.GetInt("TotalScore") + ((int)timer.timeLeft / 2) * 10;
        PlayerPrefs.SetInt("TotalScore", tempScore);
        Ad.ShowInterstitial();
    }

    // Camera change in car
    public void changeCamera()
    {
        // Keeps exactly one Camera and one AudioListener enabled and flips camA, so the next call
        // switches to the other camera.
        if (camA)
        {
            cam_[0].GetComponent<Camera>().enabled = true;
            cam_[1].GetComponent<Camera>().enabled = false;

            cam_[0].GetComponent<AudioListener>().enabled = true;
            cam_[1].GetComponent<AudioListener>().enabled = false;

            camA = !camA;
            Text tempText = GameObject.Find("CAM").GetComponent<Text>();
            tempText.text = "Camera Auto";
        }
        else
        {
            cam_[0].GetComponent<Camera>().enabled = false;
            cam_[1].GetComponent<Camera>().enabled = true;

            cam_[0].GetComponent<AudioListener>().enabled = false;
            cam_[1].GetComponent<AudioListener>().enabled = true;
            camA = !camA;
            Text tempText = GameObject.Find("CAM").GetComponent<Text>();
            tempText.text = "Camera Manual";
        }
    }

    // Cross promotion Buttons
    public void AD1()
    {
        // Each of these buttons logs its own name and opens a fixed external page through
        // Application.OpenURL.
        Debug.Log("AD1");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dordelix.BlockyCarParking");
    }
    public void AD2()
    {
        Debug.Log("AD2");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dordelix.boatparking");
    }
    public void AD3()
    {
        Debug.Log("AD3");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dordelix.sniperzombiewar");
    }
    public void AD4()
    {
        Debug.Log("AD4");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dordelix.BlockyCarParking");
    }
    public void AD5()
    {
        Debug.Log("AD5");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dordelix.ballbalance");
    }
}
