/*
 * On Awake, loads each gift's prefab from Resources at Gifts/Gift<collection>_<index>; touching
 * GiftManager here also triggers its static setup.
 */
using AssemblyCSharp;
using UnityEngine;

public class GiftLoader : MonoBehaviour
{
    private void Awake()
    {
        for (int c = 0; c < GiftManager.birthdayCount; c++)
        {
            var giftArray = GiftManager.collectionArray[c].giftArray;
            for (int g = 0; g < giftArray.Length; g++)
            {
                giftArray[g].prefab = Resources.Load("Gifts/Gift" + c + "_" + g) as GameObject;
            }
        }
    }
}
