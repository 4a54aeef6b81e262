/*
 * Plays the level scene through typed commands and checks which objects are shown, frozen or
 * destroyed, what the screen texts and the saved prefs hold, and how many ads are printed. Each
 * test opens or completes a level with chosen pref pairs, then advances time with wait, so every
 * timing below is counted in 0.02 s frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    /// <summary>
    /// Split gives one more piece than there are matches; for example, "x[ad]y[ad]" gives three
    /// pieces, which means two ads.
    /// </summary>
    static int Ads(string printed) => printed.Split("[ad]").Length - 1;

    [Fact]
    public void TruckWaitsFrozenThroughTheIntroUntilStartGame()
    {
        // Timeline: the truck is frozen from load, Searching shows after 1 s, Intro1 after 4 s,
        // and after 5 s the intro is destroyed and the start panel is up.
        OpenLevel(("SelectedLevel", 1));
        Assert.True(Frozen("Truck0"));
        // Matches BuildLevel's start for level 1: (100 × 1, 0, 50 × 1).
        Assert.Equal("(100, 0, 50)", Find("Truck0").transform.position.ToString());
        Assert.True(Find("FollowCamera").GetComponent<AudioListener>().enabled);
        Do("wait 1");
        Assert.True(Shown("Searching"));
        Do("wait 3");
        Assert.True(Shown("Intro1"));
        Do("wait 1");
        Assert.Null(Find("Intro1"));
        Assert.True(Shown("StartPanel") && !Shown("Searching") && Frozen("Truck0"));
        Do("click StartGame");
        Assert.True(Shown("HUD") && Shown("Passenger1") && !Frozen("Truck0"));
        Assert.True(Find("Minimap").GetComponent<Animator>().enabled);
        Assert.False(Find("Passenger1").GetComponent<bl_MiniMapItem>().enabled);
        // The passenger's marker turns on only a second after StartGame.
        Do("wait 1");
        Assert.True(Find("Passenger1").GetComponent<bl_MiniMapItem>().enabled);
    }

    [Fact]
    public void TimerCountsDownAndFailsOnceAtZero()
    {
        OpenLevel();
        // "wait 6" covers the 5 s intro. Level 0 allows 60 s, so 10 s after StartGame the text
        // reads 50, or 49 depending on frame rounding.
        Do("wait 6", "click StartGame", "wait 10");
        Assert.InRange(int.Parse(Text("Time")), 49, 50);
        // Called first, so the later count covers only the output printed from here on.
        Printed();
        Do("wait 51");
        Assert.True(Shown("FailPanel") && !Shown("HUD"));
        Assert.Equal(0, Time.timeScale);
        Do("wait 2");
        Assert.Equal(1, Ads(Printed()));

        OpenLevel();
        // Delivering at about 56 s, within the 60 s limit, completes the level without failing it.
        Do("wait 6", "click StartGame", "enter Passenger0 Truck0", "wait 56", "enter Destination0 Truck0", "wait 6");
        Assert.True(Shown("CompletePanel") && !Shown("FailPanel"));
    }

    [Fact]
    public void PickUpFreezesTheTruckWhileThePassengerWalksThenGivesControlBack()
    {
        OpenLevel();
        // Only a collider tagged Player triggers a pickup, so the traffic car leaves the HUD in
        // place.
        Do("wait 6", "click StartGame", "enter Passenger0 TrafficCarBody");
        Assert.True(Shown("HUD"));
        Do("enter Passenger0 Truck0", "wait 1");
        GameObject passenger = Find("Passenger0");
        Assert.True(!Shown("HUD") && Shown("CutsceneCamera") && !Shown("FollowCamera") && Shown("Destination0"));
        Assert.True(Frozen("Truck0"));
        Assert.True(passenger.GetComponent<Animator>().GetBool("walk"));
        // The walk starts at x = 6 and moves toward Truck0 at the origin at about 1.5 units per
        // second, so after 1 s the passenger is at 4.5.
        Assert.Equal("(4.5, 0, 0)", passenger.transform.position.ToString());
        Do("wait 2");
        Assert.False(passenger);
        Assert.True(Shown("HUD") && Shown("FollowCamera") && !Shown("CutsceneCamera") && !Frozen("Truck0"));
        Assert.True(Find("Destination0").GetComponent<bl_MiniMapItem>().enabled);
    }

    [Fact]
    public void DeliveryPaysTheRewardAndUnlocksOnlyFromTheFurthestLevel()
    {
        // A level-2 delivery pays a coin of 900–1497 plus a bonus of 90–147. It raises
        // UnlockedLevel from 2 to 3, which later deliveries test against.
        Deliver(2, ("Cash", 100), ("UnlockedLevel", 2));
        int coin = int.Parse(Text("Coin")), bonus = int.Parse(Text("Bonus"));
        Assert.InRange(coin, 900, 1497);
        Assert.InRange(bonus, 90, 147);
        Assert.Equal(coin + bonus, int.Parse(Text("Total")));
        Assert.Equal(100 + coin + bonus, Pref("Cash"));
        Assert.True(Shown("RewardPanel") && !Shown("CashDelivered"));
        Do("wait 2");
        Assert.True(Shown("CashDelivered"));
        Do("wait 3");
        Assert.True(Shown("CompletePanel") && !Shown("RewardPanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(3, Pref("UnlockedLevel"));

        // Delivering a level below the furthest one leaves UnlockedLevel unchanged.
        Deliver(1, ("UnlockedLevel", 3));
        Do("wait 6");
        Assert.Equal(3, Pref("UnlockedLevel"));

        // Finishing the last level unlocks the next map and resets UnlockedLevel to 0.
        Deliver(5, ("UnlockedLevel", 5));
        Do("wait 6");
        Assert.Equal(1, Pref("UnlockedMode"));
        Assert.Equal(0, Pref("UnlockedLevel"));
    }

    [Fact]
    public void ThreeHitsEmptyTheDamageSliderAndFail()
    {
        OpenLevel();
        // The bar starts at 3 and each hit removes one, so two hits leave 1.
        Do("wait 6", "click StartGame", "hit Truck0", "hit Truck0");
        Assert.Equal(1, Find("Damage").GetComponent<Slider>().value);
        Assert.False(Shown("FailPanel"));
        Do("hit Truck0");
        Assert.True(Shown("FailPanel") && !Shown("HUD"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PauseResumeRestartMenuAndNext()
    {
        Deliver(4);
        Do("wait 6", "click Next");
        Assert.Equal(5, Pref("SelectedLevel"));
        Assert.True(Shown("Level5"));
        Do("wait 6", "click StartGame", "wait 1", "click Pause");
        Assert.True(Shown("PausePanel"));
        string time = Text("Time");
        Do("wait 2");
        Assert.Equal(time, Text("Time"));
        Do("click Resume", "wait 2");
        Assert.False(Shown("PausePanel"));
        Assert.NotEqual(time, Text("Time"));
        // Restart rebuilds the level, so damage is back to 3, the truck is frozen again and time
        // runs at scale 1.
        Do("hit Truck0", "click Pause", "click Restart");
        Assert.Equal(3, Find("Damage").GetComponent<Slider>().value);
        Assert.True(Frozen("Truck0") && !Shown("HUD") && Time.timeScale == 1);
        Do("wait 6", "click StartGame", "click Pause", "click Menu");
        Assert.True(Shown("MainPanel"));

        // Next after the last level of map 0 moves on to map 1, level 0.
        Deliver(5);
        Do("wait 6", "click Next");
        Assert.Equal(1, Pref("SelectedMode"));
        Assert.True(Shown("Environment1") && Shown("Level0"));
    }

    [Fact]
    public void TrafficCarStopsInsideTheStopZone()
    {
        OpenLevel();
        Do("enter StopZone TrafficCarBody");
        Assert.True(Frozen("TrafficCar"));
        Do("exit StopZone TrafficCarBody");
        Assert.False(Frozen("TrafficCar"));
    }

    [Fact]
    public void FollowCameraSettlesBehindAndAboveTheTruckLookingAtIt()
    {
        // The camera sits 10 behind the start and 5 above it. Level 1 faces yaw 60 from (100, 0,
        // 50), which gives x = 100 − 10·sin 60° ≈ 91.34 and z = 50 − 10·cos 60° = 45. Looking down
        // at the truck, the pitch is atan(5/10) ≈ 26.57°.
        foreach ((int level, string place) in new[] { (0, "(0, 5, -10)"), (1, "(91.34, 5, 45)") })
        {
            OpenLevel(("SelectedLevel", level));
            Do("wait 5");
            Transform camera = Find("FollowCamera").transform;
            Assert.Equal(place, camera.position.ToString());
            Assert.Equal(60 * level, camera.eulerAngles.y, 1);
            Assert.Equal(26.57, camera.eulerAngles.x, 1);
        }
    }

    [Fact]
    public void LastMapKeepsItsLevelsTruckStaysFrozenAndEscapeClosesTheExitPrompt()
    {
        // On the last map, Next stays on map 2 at level 0, and UnlockedLevel stays 5.
        Deliver(5, ("SelectedMode", 2), ("UnlockedMode", 2), ("UnlockedLevel", 5));
        Assert.True(Frozen("Truck0"));
        Do("wait 6");
        Assert.Equal(5, Pref("UnlockedLevel"));
        Do("click Next");
        Assert.Equal(2, Pref("SelectedMode"));
        Assert.True(Shown("Environment2") && Shown("Level0"));

        Do("wait 6", "click StartGame", "enter Passenger0 Truck0", "wait 1");
        Assert.True(Frozen("Truck0"));

        Do("wait 3", "click Pause", "click Menu");
        Printed();
        // Two Escape presses leave the exit prompt closed, with exactly one ad printed across
        // them.
        Do("key Escape", "key Escape");
        Assert.False(Shown("ExitPanel"));
        Assert.Equal(1, Ads(Printed()));
    }
}
