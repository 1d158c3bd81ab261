using AssemblyCSharp;
using UnityEngine;

/// <summary>
/// The menu's birthday pages: birthday 2 and 3 open once every gift of the birthday before is
/// unlocked, and each birthday's level buttons are numbered with its levels.
/// </summary>
public class BirthdayPageManager : MonoBehaviour
{
    private static BirthdayPageManager instance;

    internal static BirthdayPageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(BirthdayPageManager)) as BirthdayPageManager;
            }
            return instance;
        }
    }

    /// <summary>
    /// Button_Bday2 and Button_Bday3; a child named "Lock" is shown while the birthday is locked.
    /// </summary>
    public GameObject birthday2Button;
    public GameObject birthday3Button;

    /// <summary>
    /// One parent per birthday, holding that birthday's "Button_Level_Unlocked" buttons in order.
    /// </summary>
    public Transform[] levelButtonParents;

    /// <summary>
    /// First level of birthdays 1, 2 and 3 (levels 0–39, 40–69, 70–99).
    /// </summary>
    private static readonly int[] firstLevels = { 0, 40, 70 };

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        NumberLevelButtons();
        RefreshBirthdayButtons();
    }

    internal bool IsAllBirthdayGiftsUnlocked(int birthday)
    {
        for (var g = 0; g < GiftManager.giftsPerCollection; g++)
        {
            if (!GiftGenerator.Instance.IsGiftUnlocked("Gift" + (birthday - 1) + "_" + g)) return false;
        }
        return true;
    }

    internal void RefreshBirthdayButtons()
    {
        ShowLock(birthday2Button, !IsAllBirthdayGiftsUnlocked(1));
        ShowLock(birthday3Button, !IsAllBirthdayGiftsUnlocked(2));
    }

    private void ShowLock(GameObject birthdayButton, bool isLocked)
    {
        var lockMark = birthdayButton.transform.Find("Lock");
        if (lockMark != null)
        {
            lockMark.gameObject.SetActive(isLocked);
        }
    }

    /// <summary>
    /// Each level button gets its level in LevelNum and shows it, counted from 1, on its "Label".
    /// </summary>
    private void NumberLevelButtons()
    {
        for (var b = 0; b < levelButtonParents.Length && b < firstLevels.Length; b++)
        {
            var index = 0;
            foreach (Transform child in levelButtonParents[b])
            {
                var button = child.GetComponent<ButtonEvent>();
                if (child.name != "Button_Level_Unlocked" || button == null) continue;

                button.LevelNum = firstLevels[b] + index++;
                var label = child.Find("Label");
                if (label != null && label.GetComponent<UILabel>() != null)
                {
                    label.GetComponent<UILabel>().text = (button.LevelNum + 1).ToString();
                }
            }
        }
    }
}
