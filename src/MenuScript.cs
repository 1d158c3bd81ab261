/*
 * Drives a three-page sliding menu (main, birthday and level pages) and a blinking head sprite.
 * Start finds the scene objects by name and stretches the background to the screen aspect. It also
 * derives screenWidth and stores the y and z of each page, so it must run before Menu is called.
 * Menu sets each page's target x to -screenWidth, 0 or screenWidth, and Update eases every page
 * toward its target each frame. Choosing the level page also rebuilds a grid of level buttons,
 * coloured from per-level integer prefs.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour {
    private const float menuHiz = 10f;
    public bool guiLock;
    public float gridWidth;
    public float gridHeight;
    private GameObject bgObj, mainMenuObj, birthdayMenuObj, levelMenuObj, kafaObj;
    private float gozTimer1, gozTimer2;
    private Vector3 mainPos, birthdayPos, levelPos;
    private float screenWidth;

    // Use this for initialization
    private void Start () {
        bgObj = GameObject.Find("Bg");
        mainMenuObj = GameObject.Find("MainMenu");
        birthdayMenuObj = GameObject.Find("BirthdayMenu");
        levelMenuObj = GameObject.Find("LevelMenu");
        kafaObj = GameObject.Find("CocukKafa");
        float screenRatio = Screen.height/(float)Screen.width;
        // The x scale becomes y scale divided by height/width; at 1920x1080 the ratio is 0.5625,
        // so a y scale of 10 gives an x scale of about 17.78.
        bgObj.transform.localScale = new Vector3(bgObj.transform.localScale.y/screenRatio,bgObj.transform.localScale.y,bgObj.transform.localScale.z);

        // gozTimer1 is when the blink frame appears, 2 to 5 seconds from now; gozTimer2 ends the
        // blink 0.2 seconds later.
        gozTimer1 = Time.time + Random.Range(2f,5f);
        gozTimer2 = gozTimer1 + 0.2f;

        // This offset parks inactive pages off-screen to the left or right.
        screenWidth = bgObj.transform.localScale.x*0.01f;

        mainPos = new Vector3(0f,mainMenuObj.transform.position.y,mainMenuObj.transform.position.z);
        birthdayPos = new Vector3(screenWidth,birthdayMenuObj.transform.position.y,birthdayMenuObj.transform.position.z);
        levelPos = new Vector3(screenWidth,levelMenuObj.transform.position.y,levelMenuObj.transform.position.z);
    }
	
    // Update is called once per frame
    private void Update () {
        // Between the two timers the 0.332 offset frame shows; after gozTimer2 the base frame
        // returns and both timers are rescheduled. A timer at zero or below stops the blinking.
        if(Time.time>gozTimer1&&gozTimer1>0){
            kafaObj.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.332f,0f));
            if(Time.time>gozTimer2&&gozTimer2>0){
                kafaObj.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f,0f));
                gozTimer1 = Time.time + Random.Range(2f,5f);
                gozTimer2 = gozTimer1 + 0.2f;
            }   
        }
        // Lerp with deltaTime*10 eases toward the target without quite reaching it; at 60 fps each
        // frame covers about a sixth of the gap, and a frame longer than 0.1 s snaps to the target
        // because Lerp clamps its factor to 1.
        mainMenuObj.transform.position = Vector3.Lerp(mainMenuObj.transform.position, mainPos, Time.deltaTime * menuHiz);
        birthdayMenuObj.transform.position = Vector3.Lerp(birthdayMenuObj.transform.position, birthdayPos, Time.deltaTime * menuHiz);
        levelMenuObj.transform.position = Vector3.Lerp(levelMenuObj.transform.position, levelPos, Time.deltaTime * menuHiz);
    }

    /// <summary>
    /// Page names must match exactly, and an unknown name leaves all targets as they were; birthday
    /// is only used by the level page.
    /// </summary>
    public void Menu(string page, int birthday){
        if(page=="main"){
            mainPos = new Vector3(0f,mainPos.y,mainPos.z);
            birthdayPos = new Vector3(screenWidth,birthdayPos.y,birthdayPos.z);
            levelPos = new Vector3(screenWidth,levelPos.y,levelPos.z);
        }
        if(page=="birthday"){
            mainPos = new Vector3(-screenWidth,mainPos.y,mainPos.z);
            birthdayPos = new Vector3(0f,birthdayPos.y,birthdayPos.z);
            levelPos = new Vector3(screenWidth,levelPos.y,levelPos.z);
        }
        if(page=="level"){
            mainPos = new Vector3(-screenWidth,mainPos.y,mainPos.z);
            birthdayPos = new Vector3(-screenWidth,birthdayPos.y,birthdayPos.z);
            levelPos = new Vector3(0f,levelPos.y,levelPos.z);
            // Builds a grid of 6 rows by 4 columns, which makes 24 buttons.
            LevelCreate(birthday, 6, 4);
        }
    }

    private void LevelCreate(int birthday,int pageRow,int pageColumn){
        GameObject[] levelBtn = new GameObject[pageRow*pageColumn];
        bool unlock=false;
        int levelCount=0;

        GameObject levelTmp = GameObject.Find("levelTmp");
        GameObject levelMenu = GameObject.Find("LevelMenu");

        // Removes the buttons named "1" to "24" from an earlier build so that rebuilding does not
        // stack copies.
        for(int i=1;i<pageRow*pageColumn+1;i++){
            if(levelMenu.transform.FindChild(i.ToString())!=null){
                Destroy(levelMenu.transform.FindChild(i.ToString()).gameObject);
            }
        }

        // unlock starts false and turns true after the first level with stored state 0 is drawn,
        // so that level stays open and every later one is locked. With states 1, 2, 0, 0, the
        // offsets are 0.75, 0.50, 0.25, and then 0 with the number hidden.
        for (int j = 0; j < pageRow; j++) {
            for (int k = 0; k < pageColumn; k++) {
                levelBtn[levelCount]=Instantiate(levelTmp) as GameObject;
                levelBtn[levelCount].transform.parent=levelMenu.transform;
                levelBtn[levelCount].name=string.Empty+(levelCount+1);
                levelBtn[levelCount].transform.Find("no").GetComponent<TextMesh>().text=string.Empty+(levelCount+1);

                // Centres the columns on the level menu: with gridWidth 1, column 0 sits at -1.5
                // and column 3 at +1.5, relative to the menu's x.
                float x=gridWidth*k-(gridWidth*pageColumn*0.5f)+gridWidth*0.5f + levelMenuObj.transform.position.x;
                // Rows run downward from the top and are not offset by the menu's y: row 0 is at
                // 6.5 grid heights and row 5 at 1.5.
                float y=gridHeight*(pageRow-j)+gridHeight*0.5f;
                levelBtn[levelCount].transform.position = new Vector3(x, y, levelBtn[levelCount].transform.position.z);
                levelBtn[levelCount].transform.Find("no").gameObject.SetActive(!unlock);
                levelBtn[levelCount].renderer.material.SetTextureOffset("_MainTex", (unlock)?new Vector2(0f, 0f):new Vector2(0.25f, 0f));
                // Keys are birthday plus the zero-based index, so for birthday 2 the button
                // labelled 1 reads "2_0".
                if(PlayerPrefs.GetInt(birthday + "_" + levelCount, 0) == 2)
                    levelBtn[levelCount].renderer.material.SetTextureOffset("_MainTex", new Vector2(0.50f, 0f));
                if(PlayerPrefs.GetInt(birthday + "_" + levelCount, 0) == 1)
                    levelBtn[levelCount].renderer.material.SetTextureOffset("_MainTex", new Vector2(0.75f, 0f));
                //Hint
                levelBtn[levelCount].transform.Find("hint").gameObject.SetActive((PlayerPrefs.GetInt(birthday + "_" + levelCount + "_hint", 0) > 0));

                if(PlayerPrefs.GetInt(birthday + "_" + levelCount, 0)==0){
                    unlock=true;
                }

                levelCount++;
            }
        }
    }
}
