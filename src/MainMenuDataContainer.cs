using UnityEngine;

/// <summary>
/// Menu data shared by its buttons: the gift last tapped and the gift panel.
/// </summary>
public class MainMenuDataContainer : MonoBehaviour
{
    private static MainMenuDataContainer instance;

    internal static MainMenuDataContainer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(MainMenuDataContainer)) as MainMenuDataContainer;
            }
            return instance;
        }
    }

    internal MainMenuGift lastSelectedGift;

    public GameObject giftPanel;

    private void Awake()
    {
        instance = this;
    }
}
