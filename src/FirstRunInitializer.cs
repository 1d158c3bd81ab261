/*
 * On the first Start in a process, spawns the two prefabs and counts the launch in PlayerPrefs
 * under RunCount. Five seconds later it shows the rate panel on runs 2, 10 and 40, unless the menu
 * tutorial is playing.
 */
using UnityEngine;
using System.Collections;
using AssemblyCSharp;


public class FirstRunInitializer : MonoBehaviour {

	public GameObject heyzapPrefab, mcPrefab;
    public GameObject ratePanel;
    public Tutorial menuTutorial;
    /// <summary>
    /// Static, so it survives scene reloads and later instances skip the setup.
    /// </summary>
    public static bool isFirstRun = true;

	void Start () {
        if (isFirstRun) {
          
		isFirstRun = false;
			Instantiate(heyzapPrefab);
			Instantiate(mcPrefab);
            IncreaseRunCount();
            StartCoroutine(ShowRatePanel());
        }
	}

    void IncreaseRunCount()
    {   

        int c = PlayerPrefs.GetInt("RunCount",0);
        c++;
        PlayerPrefs.SetInt("RunCount",c);
    }


    int GetRunCount()
    {
        return PlayerPrefs.GetInt("RunCount",0);
    }

    IEnumerator ShowRatePanel()
    {
        yield return new WaitForSeconds(5); // wait 5 seconds
        if (menuTutorial.IsPlaying())
            yield break;
        if ((GetRunCount() == 2 || GetRunCount() == 10 || GetRunCount() == 40))
            ratePanel.SetActive(true);
    }
}
