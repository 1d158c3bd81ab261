/*
 * Turns mouse or touch releases over 3D colliders into in-game button actions: replay, undo, hint
 * and back to menu. On press, a raycast picks the object under the pointer unless the GUI is
 * locked. While the button is held, moving more than 20 pixels on either axis clears the tap flag.
 * On release, the picked object's name selects the action, and undo and hint also advance the
 * level 2 and level 3 tutorials when they wait at the matching step.
 */
using UnityEngine;

public class GameButton : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so each new GameButton overwrites it.
    /// </summary>
    public static GameButton instance;
    internal GameObject currentBtn;
    internal bool oneTouch;
    internal Vector2 mousePos;
    internal RaycastHit hit;
    /// <summary>
    /// While set, presses pick nothing, releases are ignored, and Escape quits the application.
    /// </summary>
    internal bool guiLock;
    public GameScript gameScript;
    public Transform hintShopRoot;
    public Tutorial tutorialLevel2, tutorialLevel3;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Replaces any Inspector-assigned reference with the GameScript on this same object.
        gameScript = GetComponent<GameScript>();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && guiLock) Application.Quit();

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            mousePos = Input.mousePosition;
            oneTouch = true;
            // The ray reaches 100 units, and a miss or a locked GUI leaves currentBtn null.
            if (Physics.Raycast(ray, out hit, 100f) && !guiLock)
                currentBtn = hit.transform.gameObject;
            else
                currentBtn = null;
        }

        if (Input.GetMouseButton(0))
        {
            // Pressing at x 100 and dragging to x 125 exceeds 20, so the gesture stops counting as
            // a tap.
            if (Mathf.Abs(mousePos.x - Input.mousePosition.x) > 20) oneTouch = false;
            if (Mathf.Abs(mousePos.y - Input.mousePosition.y) > 20) oneTouch = false;
        }


        if (Input.GetMouseButtonUp(0))
        {
            // A drag that started on a button still fires it on release, since only the
            // tap-on-nothing case returns here.
            if (oneTouch && currentBtn == null) return;

            if (guiLock) return;

            if (currentBtn != null)
            {
                // Buttons are matched by GameObject name, so renaming one in the scene disables
                // its action.
                switch (currentBtn.transform.name)
                {
                    case "BtnReplay":
                        //флаг для отключения перестройки фона в стекле при перезапуске уровня
                        TextureRandomizer.canChange = false;
                        
                        //сохранение позиции в музыке, чтобы при запуске меню она не начиналась с начала
                        Settings.SaveMusicTime(GameObject.Find("Music").GetComponent<AudioSource>());
                        
                        StartCoroutine(AsyncLoading.Load("Game", "LoadingPanel", ThreadPriority.High));
                        break;

                    case "BtnUndo":
                        gameScript.MakeUndo();
                            
                        // Advances the level 2 tutorial when it is waiting at either undo step.
                        if (tutorialLevel2.IsPlaying() && tutorialLevel2.CurrentItemName() == "3Undo")
                        {
                            StartCoroutine(tutorialLevel2.NextItem(0f));
                        }
                        if (tutorialLevel2.IsPlaying() && tutorialLevel2.CurrentItemName() == "4Undo")
                        {
                            StartCoroutine(tutorialLevel2.NextItem(0f));
                        }
                            break;

                    case "BtnHint":
                        //если на уровне подсказка еще не исползовалась то проверяем на количество подсказок
                        //и запускаем ее
                        if(PlayerPrefs.GetInt("level" + GameScript.instance.levelToPlay + "hintused") == 0)
                        {
                            if(PlayerInventory.Instance.SpendHint()) 
                            {
                                gameScript.ShowHint();
                                PlayerPrefs.SetInt("level" + GameScript.instance.levelToPlay + "hintused", 1);
                            }
                            else // если подсказок недостаточно то вызываем магазин подскаок
                            {
                                // The flag stays 0 here, so the next press tries to spend a hint
                                // again.
                                hintShopRoot.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            //если вторая подсказка то запускаем просто так
                            gameScript.ShowHint();
                        }
                        

                        // This runs even when the shop opened instead of a hint.
                        if (tutorialLevel3.IsPlaying() && tutorialLevel3.CurrentItemName() == "1UseHint")
                            StartCoroutine(tutorialLevel3.NextItem(0f));
                        break;

                    case "BtnGameBack":
                        // Locking before the load starts blocks further presses during the scene
                        // change.
                        guiLock = true;
                        StartCoroutine(AsyncLoading.Load("Menu", "LoadingPanel", ThreadPriority.High));
                        break;
                }
            }
        }
    }
}
