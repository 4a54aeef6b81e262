/*
 * Drives the main menu scene: its buttons move between panels, toggle sound, pick a steering
 * scheme, browse and buy vehicles, and choose a mode and level before loading scene 1. All choices
 * are stored in PlayerPrefs under keys GameController reads, such as Sound, Controls,
 * SelectedTruck, SelectedMode and SelectedLevel. The menu also reads Cash, UnlockedMode and
 * UnlockedLevel, which GameController writes. Ownership is stored as a flag under Vehicle plus the
 * index, and the mode and level buttons are locked or opened from the unlock keys when their
 * panels are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;       //Allows us to use Lists.

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Play swaps 0 for 1, PlayVehicle swaps 1 for 6, and PlayMode and SelectMode swap 6 for 2; 3
    /// is shown while scene 1 loads, 4 is the exit prompt and 5 the settings panel.
    /// </summary>
    public GameObject[] Panels;
    public GameObject[] Vehicles;
    public GameObject[] Maps;
    public GameObject[] Levels;
    public GameObject Buybtn;
    public GameObject Selectbtn;
    public GameObject Soundbtn;
    public GameObject Soundobj;
    /// <summary>
    /// Prices by vehicle index; it must be as long as Vehicles.
    /// </summary>
    public int[] Vehicleprice;
    /// <summary>
    /// Index 0 is the sound-on image and 1 the sound-off image.
    /// </summary>
    public Sprite[] SoundsImage;

    /// <summary>
    /// Index of the vehicle shown in the carousel, starting at the saved SelectedTruck.
    /// </summary>
    public int Vehicleindex = 0;
    public Text Coinstext;
    public Text VehiclePricetext;

    void Start()
    {
        Coinstext.text = "" + PlayerPrefs.GetInt("Cash");
         Vehicleindex = PlayerPrefs.GetInt("SelectedTruck",0);
         if(Vehicleindex==0)
         {
                // Vehicle 0 is marked owned, but only when it is the saved selection, which it is
                // by default.
                PlayerPrefs.SetInt("Vehicle" + Vehicleindex, 1);
         }

        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            Soundbtn.GetComponent<Image>().sprite = SoundsImage[0];
            Soundobj.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            Soundbtn.GetComponent<Image>().sprite = SoundsImage[1];
            Soundobj.SetActive(false);
        }
        Modestatus();
    
    }
    void Update()
    {
        // On Android the back button arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }
    public void Play()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Panels[0].SetActive(false);
        Panels[1].SetActive(true);
    }
    public void RateUs()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.taxigame");
    }
    public void More()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }
    
    public void Setting()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Panels[5].SetActive(true);
    }
    public void Sound()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        // The Sound value flips between 1 and 0 and Soundobj follows it; GameController reads the
        // same key to switch its audio listeners.
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            PlayerPrefs.SetInt("Sound", 1);
            Soundbtn.GetComponent<Image>().sprite = SoundsImage[0];
            Soundobj.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
            Soundbtn.GetComponent<Image>().sprite = SoundsImage[1];
            Soundobj.SetActive(false);
        }
    }
    public void Conrols(int con)
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        // Only 0, 1 and 2 are stored; any other value keeps the old scheme but still closes
        // settings.
        if (con == 0)
        {
            PlayerPrefs.SetInt("Controls", 0);
        }
        else if (con == 1)
        {
            PlayerPrefs.SetInt("Controls", 1);
        }
        else if (con == 2)
        {
            PlayerPrefs.SetInt("Controls", 2);
        }
        Settingback();
    }
    public void Settingback()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Panels[5].SetActive(false);
    }
    public void PlayVehicle()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Panels[1].SetActive(false);
        Panels[6].SetActive(true);
        AdManager._Instance.ShowUnityAds();
    }
    public void Nextveh()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        // Only the shown vehicle is active, so the current one is hidden before the index moves.
        Vehicles[Vehicleindex].SetActive(false);
        // The index wraps around: with four vehicles, index 3 goes to 0, and Previousveh takes 0
        // to 3.
        if (Vehicleindex < Vehicles.Length - 1)
        {
            Vehicleindex++;
        }
        else
        {
            Vehicleindex = 0;
        }
        Vehicles[Vehicleindex].SetActive(true);

        Vehiclestatus();
    }
    public void Previousveh()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Vehicles[Vehicleindex].SetActive(false);
        if (Vehicleindex > 0)
        {
            Vehicleindex--;
        }
        else
        {
            Vehicleindex = Vehicles.Length - 1;
        }
        Vehicles[Vehicleindex].SetActive(true);

        Vehiclestatus();
    }
    public void SelectVehicle()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        // Stores the index without checking ownership; Vehiclestatus hides this button for
        // vehicles that are not owned.
        PlayerPrefs.SetInt("SelectedTruck", Vehicleindex);
    }
    public void BuyVehicle()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        // Cash equal to the price is enough and leaves 0; with too little cash, nothing changes.
        if (PlayerPrefs.GetInt("Cash") >= Vehicleprice[Vehicleindex])
        {
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - Vehicleprice[Vehicleindex]);
            PlayerPrefs.SetInt("Vehicle" + Vehicleindex, 1);
            Coinstext.text = "" + PlayerPrefs.GetInt("Cash");

            Vehiclestatus();
        }
    }
    void Vehiclestatus()
    {
        // Buy and Select replace each other: owned vehicles show Select and the others show Buy.
        if (PlayerPrefs.GetInt("Vehicle" + Vehicleindex) == 1)
        {
            Buybtn.SetActive(false);
            Selectbtn.SetActive(true);
        }
        else
        {
            Buybtn.SetActive(true);
            Selectbtn.SetActive(false);
        }
    }

    public void PlayMode()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Panels[2].SetActive(true);
        Panels[6].SetActive(false);
        Levelstatus();
    }
    public void SelectMode(int Modeno)
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        // Modeno is stored as is, and GameController indexes Environments and Skyboxmat with it;
        // PlayMode keeps the previously saved mode.
        PlayerPrefs.SetInt("SelectedMode", Modeno);
        Panels[2].SetActive(true);
        Panels[6].SetActive(false);
        Levelstatus();
    }
    void Modestatus()
    {
        // Maps up to UnlockedMode are clickable with child 0 hidden, and later ones are disabled
        // with child 0 shown. With UnlockedMode 1 and three maps, maps 0 and 1 are open and map 2
        // stays locked.
        for (int i = 0; i <= Maps.Length - 1; i++)
        {
            if (PlayerPrefs.GetInt("UnlockedMode", 0) >= i)
            {
                Maps[i].GetComponent<Button>().enabled = true;
                Maps[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            else if (PlayerPrefs.GetInt("UnlockedMode", 0) < i)
            {
                Maps[i].GetComponent<Button>().enabled = false;
                Maps[i].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    public void PlayLevel()
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        Panels[3].SetActive(true);
        Panels[2].SetActive(false);
        // Keeps the last saved SelectedLevel; both this and SelectLevel load scene 1, where
        // GameController reads the choice.
        Application.LoadLevel(1);
    }
    public void SelectLevel(int Levelno)
    {
        Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
        PlayerPrefs.SetInt("SelectedLevel", Levelno);
        Panels[3].SetActive(true);
        Panels[2].SetActive(false);
        Application.LoadLevel(1);
    }
    void Levelstatus()
    {
        // Modes below UnlockedMode have every level open. In the furthest unlocked mode, levels up
        // to UnlockedLevel open, so with UnlockedLevel 2, levels 0 to 2 open and the rest lock.
        // For a mode above UnlockedMode neither branch runs, and the buttons keep their current
        // state.
        if (PlayerPrefs.GetInt("SelectedMode", 0) < PlayerPrefs.GetInt("UnlockedMode", 0))
        {
            for (int i = 0; i <= Levels.Length - 1; i++)
            {
                Levels[i].GetComponent<Button>().enabled = true;
                Levels[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        else if (PlayerPrefs.GetInt("SelectedMode", 0) == PlayerPrefs.GetInt("UnlockedMode", 0))
        {
            for (int i = 0; i <= Levels.Length - 1; i++)
            {
                if (PlayerPrefs.GetInt("UnlockedLevel", 0) >= i)
                {
                    Levels[i].GetComponent<Button>().enabled = true;
                    Levels[i].transform.GetChild(0).gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("UnlockedLevel", 0) < i)
                {
                    Levels[i].GetComponent<Button>().enabled = false;
                    Levels[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
        }
    }
    public void Exit()
    {
        Panels[4].SetActive(true);
        // An ad is requested each time the exit prompt opens.
        AdManager._Instance.ShowUnityAds();
    }
    public void Exityes()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }
    public void ExitNo()
    {
        Panels[4].SetActive(false);
    }
    /// <summary>
    /// Panels are checked in order of depth so Escape closes the open screen and returns to its
    /// parent; the exit prompt opens over the main panel, so it is checked first, and on the main
    /// panel Escape opens it.
    /// </summary>
    public void Back()
    {
        if (Panels[4].activeInHierarchy == true)
        {
            ExitNo();
        }
        else if (Panels[0].activeInHierarchy == true)
        {
            Exit();
        }
        else if (Panels[1].activeInHierarchy == true)
        {
            Panels[1].SetActive(false);
            Panels[0].SetActive(true);
        }
        else if (Panels[6].activeInHierarchy == true)
        {
            Panels[6].SetActive(false);
            Panels[1].SetActive(true);
        }
        else if (Panels[2].activeInHierarchy == true)
        {
            Panels[2].SetActive(false);
            Panels[6].SetActive(true);
        }
    }
}
