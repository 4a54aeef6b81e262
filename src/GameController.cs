/*
 * Runs one level of the driving game. Start reads the player's choices from PlayerPrefs and uses
 * them to activate the environment, skybox, truck, level and steering scheme. A chain of Invoke
 * calls then shows a search step and opens the start panel. StartGame unfreezes the truck and
 * starts the countdown, and from then on Update polls DestinationTrigger's static flags and the
 * Carhit flag for pick-up, delivery, failure and damage. A delivery adds cash and later calls
 * Complete, which records unlocks. Restart, Next and Menu clear the static flags before loading a
 * scene, because static fields outlive a scene load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;       //Allows us to use Lists.

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Start and read by VehicleCollissions to raise Carhit; it refers to whichever
    /// controller started last.
    /// </summary>
    public static GameController _instance;

    /// <summary>
    /// Pause shows 1, Complete 2, Fail 3, StartGame closes 4, and 5 holds the delivery summary; 0
    /// is hidden on pick-up, delivery and failure.
    /// </summary>
    public GameObject[] Panels;
    /// <summary>
    /// Levels, TruckStartPosition, LevelsTime and Destination are indexed by LevelNo, so each needs
    /// an entry per level. Child 0 of a level is activated and destroyed by the start and pick-up
    /// steps, and after each Destroy the next child takes index 0.
    /// </summary>
    public GameObject[] Levels;
    /// <summary>
    /// Environments and Skyboxmat are indexed by SelectedMode and Trucks by SelectedTruck.
    /// </summary>
    public GameObject[] Environments;
    public GameObject[] Trucks;
    public GameObject[] TruckStartPosition;
    /// <summary>
    /// Cameras[1] is on while driving; Cameras[0] replaces it during the pick-up wait and after
    /// delivery.
    /// </summary>
    public GameObject[] Cameras;
    public GameObject[] Map;
    public GameObject[] Destination;
    public GameObject Soundobj;
    public GameObject Searching;
    public int[] LevelsTime;
    public Text Timetext;
    /// <summary>
    /// Receives coin, bonus and total, in that order, on delivery.
    /// </summary>
    public Text[] Completetxt;
    public GameObject CashDelivered;
    /// <summary>
    /// Lowered by one on each frame in which Carhit is seen; reaching 0 fails the level.
    /// </summary>
    public Slider Damage;

    public int LevelNo;
    /// <summary>
    /// Seconds left, loaded from LevelsTime and counted down only while Starttime is set.
    /// </summary>
    public float currenttime;
    public bool Carhit = false;
    int initialdamage = 3;

    /// <summary>
    /// Set by StartGame and cleared on delivery; it gates the countdown.
    /// </summary>
    bool Starttime;
    /// <summary>
    /// Stops the countdown from calling Fail again on later frames once time has run out.
    /// </summary>
    bool failed;

    public Object Mapinst;
    public Material[] Skyboxmat;
    // Use this for initialization
    void Start()
    {
        _instance = this;

        // The mode index picks both the environment and the skybox, so both arrays need an entry
        // per mode.
        Environments[PlayerPrefs.GetInt("SelectedMode", 0)].SetActive(true);
        RenderSettings.skybox = Skyboxmat[PlayerPrefs.GetInt("SelectedMode", 0)];

        // Static flags survive scene reloads, so they are reset here before the level begins.
        DestinationTrigger.Comp = false;
        DestinationTrigger.Fail = false;
        failed = false;
        // timeScale persists across scene loads, so a scene that ended frozen by Fail, Complete or
        // Pause would otherwise stay frozen.
        Time.timeScale = 1;
        LevelNo = PlayerPrefs.GetInt("SelectedLevel", 0);

        Trucks[PlayerPrefs.GetInt("SelectedTruck", 0)].SetActive(true);
        Trucks[PlayerPrefs.GetInt("SelectedTruck", 0)].transform.position = TruckStartPosition[LevelNo].transform.position;
        Trucks[PlayerPrefs.GetInt("SelectedTruck", 0)].transform.rotation = TruckStartPosition[LevelNo].transform.rotation;
        Levels[LevelNo].SetActive(true);
        // The truck stays kinematic, unmoved by physics, until StartGame releases it.
        Trucks[PlayerPrefs.GetInt("SelectedTruck", 0)].GetComponent<Rigidbody>().isKinematic = true;
        currenttime = LevelsTime[LevelNo];

        Cameras[0].SetActive(false);
        Cameras[1].SetActive(true);

        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            Cameras[0].GetComponent<AudioListener>().enabled = true;
            Cameras[1].GetComponent<AudioListener>().enabled = true;
        }
        else if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            Cameras[0].GetComponent<AudioListener>().enabled = false;
            Cameras[1].GetComponent<AudioListener>().enabled = false;
        }

        // Controls 0 uses neither tilt nor wheel, 1 uses tilt and 2 the steering wheel;
        // MenuManager.Conrols writes this value.
        if (PlayerPrefs.GetInt("Controls", 0) == 0)
        {
            RCC_Settings.instance.useAccelerometerForSteering = false;
            RCC_Settings.instance.useSteeringWheelForSteering = false;
        }
        else if (PlayerPrefs.GetInt("Controls", 0) == 1)
        {
            RCC_Settings.instance.useAccelerometerForSteering = true;
            RCC_Settings.instance.useSteeringWheelForSteering = false;
        }
        else if (PlayerPrefs.GetInt("Controls", 0) == 2)
        {
            RCC_Settings.instance.useAccelerometerForSteering = false;
            RCC_Settings.instance.useSteeringWheelForSteering = true;
        }

        Map[0].SetActive(true);

        // After 1 s Startwait shows Searching. 3 s later Startwait1 activates the level's child 0,
        // and 1 s after that Startwait2 hides Searching, destroys that child and opens Panels[4].
        Invoke("Startwait", 1f);
    }
    void Startwait()
    {
        Searching.SetActive(true);
        Invoke("Startwait1", 3f);
    }
    void Startwait1()
    {
        Levels[LevelNo].transform.GetChild(0).gameObject.SetActive(true);
        Invoke("Startwait2", 1f);
    }
    void Startwait2()
    {
        Searching.SetActive(false);
        // Destroy takes effect at the end of the frame, after which the level's next child becomes
        // the child 0 that StartGame activates.
        Destroy(Levels[LevelNo].transform.GetChild(0).gameObject);
        Panels[4].SetActive(true);
    }
    public void StartGame()
    {
        Panels[4].SetActive(false);
        Map[0].GetComponent<Animator>().enabled = true;
        Starttime = true;
        Time.timeScale = 1f;
        Levels[LevelNo].transform.GetChild(0).gameObject.SetActive(true);
        Trucks[PlayerPrefs.GetInt("SelectedTruck", 0)].GetComponent<Rigidbody>().isKinematic = false;
        Panels[0].SetActive(true);

        // After 1 s Mapposon enables the minimap marker on the child 0 activated above.
        Invoke("Mapposon", 1f);
    }
    void Mapposon()
    {
        Levels[LevelNo].transform.GetChild(0).gameObject.GetComponent<bl_MiniMapItem>().enabled = true;
    }
    void Update()
    {
        if (Starttime == true)
        {
            if (DestinationTrigger.Comp == false)
            {
                // While the level runs, these flags are cleared every frame; the vehicle keeps
                // whatever kinematic state StartGame, the pick-up or passengerentercar gave it.
                DestinationTrigger.Comp = false;
                DestinationTrigger.Fail = false;
                // For example, with 0.01 s left and a 0.02 s frame, one frame takes currenttime to
                // -0.01 and the next frame calls Fail once.
                if (currenttime <= 0 && !failed)
                {
                    failed = true;
                    Panels[0].SetActive(false);
                    Fail();
                }
                else
                {
                    currenttime -= Time.deltaTime;
                }
                // The cast truncates, so 9.8 shows as 9 and anything between -1 and 1 shows 0.
                Timetext.text = "" + (int)currenttime;
            }
        }

        if (DestinationTrigger.Comp == true)
        {
            DestinationTrigger.Comp = false;
            // The delivery stops the timer, so it cannot fail the level before Complete runs.
            Starttime = false;
            Trucks[PlayerPrefs.GetInt("SelectedTruck", 0)].GetComponent<Rigidbody>().isKinematic = true;
            // Integer Random.Range excludes its maximum, so Coin is 300 to 499 and Bonus 30 to 49,
            // each times LevelNo + 1; on LevelNo 2 that gives 900 to 1497 and 90 to 147.
            int Coin = Random.Range(300, 500) * (LevelNo + 1);
            int Bonus = Random.Range(30, 50) * (LevelNo + 1);
            int total = Coin + Bonus;
            Completetxt[0].text = "" + Coin;
            Completetxt[1].text = "" + Bonus;
            Completetxt[2].text = "" + total;
            Invoke("Cashpaid", 2);
            // The cash is saved at once, before the summary panel closes.
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + total);
            Panels[5].SetActive(true);
            Cameras[1].SetActive(false);
            Cameras[0].SetActive(true);
            Panels[0].SetActive(false);

            Map[0].SetActive(false);
            // Cashpaid at 2 s and Complete at 5 s run on scaled time, which is still 1 here.
            Invoke("Complete", 5f);
        }
        else if (DestinationTrigger.Fail == true)
        {
            print("fail");
            failed = true;
            DestinationTrigger.Comp = false;
            DestinationTrigger.Fail = false;
            Panels[0].SetActive(false);
            Map[0].SetActive(false);
            Fail();
        }
        // The truck is frozen and the camera switched while the level's child 0 walks and this
        // level's Destination appears; passengerentercar undoes the freeze 3 s later.
        if (DestinationTrigger.pick == true)
        {
            DestinationTrigger.pick = false;

            Panels[0].SetActive(false);
            Trucks[PlayerPrefs.GetInt("SelectedTruck", 0)].GetComponent<Rigidbody>().isKinematic = true;

            Cameras[0].SetActive(true);
            Cameras[1].SetActive(false);

            Levels[LevelNo].transform.GetChild(0).gameObject.GetComponent<Pedestrianmove>().enabled = true;
            Levels[LevelNo].transform.GetChild(0).gameObject.GetComponent<Animator>().SetBool("walk", true);
            Destination[LevelNo].SetActive(true);
            Invoke("passengerentercar", 3f);
        }
        // Several collisions before this frame count as one hit, because Carhit is a bool.
        if (Carhit == true)
        {
            Carhit = false;
            Damage.value--;
            // Starting from 3, the third frame that sees a hit brings the slider to 0 and fails
            // the level.
            if (Damage.value <= 0)
            {
                DestinationTrigger.Fail = true;
                Panels[0].SetActive(false);
                Map[0].SetActive(false);
                Fail();
            }
        }
    }
    void Cashpaid()
    {
        CashDelivered.SetActive(true);
    }
    void passengerentercar()
    {
        Panels[0].SetActive(true);
        Cameras[1].SetActive(true);
        Cameras[0].SetActive(false);
        // Removes the walker, and the level's next child then takes index 0.
        Destroy(Levels[LevelNo].transform.GetChild(0).gameObject);
        Trucks[PlayerPrefs.GetInt("SelectedTruck", 0)].GetComponent<Rigidbody>().isKinematic = false;
        Destination[LevelNo].GetComponent<bl_MiniMapItem>().enabled = true;
    }
    public void Pause()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        // timeScale 0 halts physics, the countdown (deltaTime becomes 0) and pending Invoke calls
        // until Resume sets it back to 1.
        Time.timeScale = 0;
        Map[0].SetActive(false);
        Panels[1].SetActive(true);
        AdManager._Instance.ShowUnityAds();
    }
    public void Resume()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
        Map[0].SetActive(true);
        Panels[1].SetActive(false);
    }
    public void Restart()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
        DestinationTrigger.Comp = false;
        DestinationTrigger.Fail = false;
        // Reloads the current scene, so Start rereads every PlayerPrefs setting.
        Application.LoadLevel(Application.loadedLevel);

    }
    public void Menu()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
        Application.LoadLevel(0);
        AdManager._Instance.ShowUnityAds();
    }
    public void Next()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
        // Levels 0 to 4 advance by one, and level 5 wraps to 0; a stored value above 5 is left as
        // it is.
        if (PlayerPrefs.GetInt("SelectedLevel") <= 4)
        {
            PlayerPrefs.SetInt("SelectedLevel", PlayerPrefs.GetInt("SelectedLevel") + 1);
        }
        else if (PlayerPrefs.GetInt("SelectedLevel") == 5)
        {
            // At most three modes exist, 0 to 2: the last map's level 5 goes to its own level 0.
            if (PlayerPrefs.GetInt("SelectedMode", 0) < 2)
            {
                PlayerPrefs.SetInt("SelectedMode", PlayerPrefs.GetInt("SelectedMode",0)+1);
            }
            PlayerPrefs.SetInt("SelectedLevel", 0);
        }
        DestinationTrigger.Comp = false;
        DestinationTrigger.Fail = false;
        Application.LoadLevel(Application.loadedLevel);
    }
    void Fail()
    {
        // Freezing time also stops the countdown, so the fail panel stays until a button loads a
        // scene.
        Time.timeScale = 0;
        Map[0].SetActive(false);
        Panels[3].SetActive(true);
        AdManager._Instance.ShowUnityAds();
    }
    void Complete()
    {
        Panels[5].SetActive(false);
        Time.timeScale = 0;
        Map[0].SetActive(false);
        Panels[2].SetActive(true);
        // Unlocks advance only when the finished level is the furthest one unlocked. With
        // UnlockedMode 1 and UnlockedLevel 3, finishing mode 1 level 3 sets UnlockedLevel to 4,
        // while replaying any earlier level changes nothing.
        if (PlayerPrefs.GetInt("SelectedMode", 0) == PlayerPrefs.GetInt("UnlockedMode", 0))
        {
            if (PlayerPrefs.GetInt("SelectedLevel") == PlayerPrefs.GetInt("UnlockedLevel"))
            {
                if (PlayerPrefs.GetInt("SelectedLevel") < 5)
                {
                    PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
                }
                else if (PlayerPrefs.GetInt("SelectedLevel") == 5)
                {
                    // At most three modes can be unlocked, 0 to 2; the levels lock again only on
                    // a newly unlocked mode.
                    if (PlayerPrefs.GetInt("UnlockedMode", 0) < 2)
                    {
                        PlayerPrefs.SetInt("UnlockedLevel", 0);
                        PlayerPrefs.SetInt("UnlockedMode", PlayerPrefs.GetInt("UnlockedMode", 0) + 1);
                    }
                }
            }
        }
        AdManager._Instance.ShowUnityAds();
    }
}
