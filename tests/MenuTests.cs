using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void M1_OpeningShowsCoinsOwnedVehicleSoundAndMapLocks()
    {
        Open(("Cash", 250), ("UnlockedMode", 1), ("Sound", 0));

        Assert.Equal("250", Text("Coins"));
        Assert.Equal(1, Pref("Vehicle0"));
        Assert.Equal("SoundOff", Find("Sound").GetComponent<Image>().sprite.name);
        Assert.False(Shown("Sounds"));
        AssertLocked(false, "Map0", "Map1");
        AssertLocked(true, "Map2");
    }
}
