/*
 * Each test resets PlayerPrefs to the given integers through Open, starts the host and drives the
 * menu with Do commands, then checks stored prefs, visible objects, UI text and captured console
 * output. The tests cover the coin display, sound and control settings, the garage, map and level
 * locks, the store links and stepping back with Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void OpeningShowsCoinsOwnedVehicleSoundAndMapLocks()
    {
        Open(("Cash", 250), ("UnlockedMode", 1), ("Sound", 0));

        Assert.Equal("250", Text("Coins"));
        // Vehicle0 was never set before Open, so opening the menu itself must store it as owned.
        Assert.Equal(1, Pref("Vehicle0"));
        Assert.Equal("SoundOff", Find("Sound").GetComponent<Image>().sprite.name);
        Assert.False(Shown("Sounds"));
        AssertLocked(false, "Map0", "Map1");
        AssertLocked(true, "Map2");
    }

    [Fact]
    public void SoundOffAndControlsReachTheLevel()
    {
        Open();
        Do("click Setting", "click Sound");
        Assert.Equal(0, Pref("Sound"));
        Assert.Equal("SoundOff", Find("Sound").GetComponent<Image>().sprite.name);
        // Clears the captured output so the next check sees only what Controls1 prints.
        Printed();
        Do("click Controls1");
        Assert.DoesNotContain("[sound]", Printed());
        Assert.False(Shown("SettingsPanel"));
        PlayLevel();
        // The Sound pref set in the menu carries into the level and mutes the camera's listener.
        Assert.False(Find("FollowCamera").GetComponent<AudioListener>().enabled);
        Assert.True(RCC_Settings.instance.useAccelerometerForSteering);
        // Returns from a running level to the settings through Pause and Menu, then picks the
        // other control scheme before replaying.
        Do("wait 6", "click StartGame", "click Pause", "click Menu", "click Setting", "click Controls2");
        PlayLevel();
        Assert.False(RCC_Settings.instance.useAccelerometerForSteering);
        Assert.True(RCC_Settings.instance.useSteeringWheelForSteering);
    }

    [Fact]
    public void GarageWrapsBuysOnlyWithEnoughCashAndTheLevelUsesTheSelectedTruck()
    {
        Open(("Cash", 2000), ("SelectedLevel", 1));
        // Previousveh from the first truck wraps around to the last one, Vehicle2.
        Do("click Play", "click Previousveh");
        Assert.True(Shown("Vehicle2"));
        Do("click Buy");
        // The refused buy leaves both Cash and ownership unchanged.
        Assert.Equal(2000, Pref("Cash"));
        Assert.Equal(0, Pref("Vehicle2"));
        // Two Nextveh steps wrap from Vehicle2 to Vehicle0 and then to Vehicle1.
        Do("click Nextveh", "click Nextveh");
        Assert.True(Shown("Vehicle1"));
        Assert.False(Shown("Vehicle0") || Shown("Vehicle2"));
        Do("click Buy");
        // 2000 minus 500 means Vehicle1 cost 1500.
        Assert.Equal(500, Pref("Cash"));
        Assert.Equal("500", Text("Coins"));
        Assert.Equal(1, Pref("Vehicle1"));
        Assert.True(Shown("Select") && !Shown("Buy"));
        Do("click Select", "click PlayVehicle", "click PlayMode", "click PlayLevel");
        Assert.True(Shown("Truck1") && !Shown("Truck0"));
        Assert.Equal("(100, 0, 50)", Find("Truck1").transform.position.ToString());
    }

    [Fact]
    public void LockedMapsAndLevelsAndTheChosenLevelLoads()
    {
        Open(("UnlockedMode", 1), ("UnlockedLevel", 2));
        // Map2 is locked with UnlockedMode 1, so the click keeps the maps panel up.
        Do("click Play", "click PlayVehicle", "click Map2");
        Assert.True(Shown("MapsPanel"));
        Do("click Map0");
        // Every level of Map0 is open because a later map is unlocked.
        AssertLocked(false, "Level0", "Level1", "Level2", "Level3", "Level4", "Level5");
        Do("key Escape", "click Map1");
        AssertLocked(false, "Level0", "Level1", "Level2");
        AssertLocked(true, "Level3", "Level4", "Level5");
        Do("click Level3");
        // Clicking the locked Level3 loads no scene.
        Assert.Equal(0, Application.loadedLevel);
        Do("click Level2");
        Assert.True(Shown("Environment1") && !Shown("Environment0") && Shown("Level2"));
        Assert.Equal("Skybox1", RenderSettings.skybox.name);
        Assert.Equal("(200, 0, 100)", Find("Truck0").transform.position.ToString());
        Assert.Equal(120, Find("Truck0").transform.eulerAngles.y, 1);
        Assert.Equal(80, GameController._instance.currenttime);
    }

    [Fact]
    public void RateUsAndMoreGamesOpenTheirAddresses()
    {
        Open();
        Do("click RateUs", "click More");
        string opened = Printed();
        Assert.Contains("[browser] https://play.google.com/store/apps/details?id=", opened);
        Assert.Contains("[browser] https://play.google.com/store/apps/developer?id=", opened);
    }

    [Fact]
    public void EscapeStepsBackToTheExitPromptWhichClosesAndQuits()
    {
        Open();
        Do("click Play", "click PlayVehicle", "click PlayMode");
        foreach (string panel in new[] { "LevelsPanel", "MapsPanel", "GaragePanel", "MainPanel" })
        {
            Assert.True(Shown(panel));
            // Empties the buffer each round, so the check after the loop only sees what the last
            // Escape printed.
            Printed();
            Do("key Escape");
        }
        Assert.True(Shown("ExitPanel"));
        Assert.Contains("[ad]", Printed());
        Do("click ExitNo");
        Assert.False(Shown("ExitPanel"));
        Do("click Exit", "click Exityes");
        Assert.True(Engine.Ended);
    }
}
