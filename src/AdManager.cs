using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the ad service's ads; each scene has one, reached through _Instance.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager _Instance;

    void Awake()
    {
        _Instance = this;
    }
    public void ShowUnityAds()
    {
        Advertisement.Show();
    }
}
