/*
 * Runs a match-three board in Unity. The grid is 14 by 7: its lower rows form the playable board,
 * and its upper rows hold backup boxes that drop in as squares empty. A selection of two boxes
 * becomes a swap pair, and SwapBoxes exchanges the two boxes and waits for the animation.
 * CheckColors then finds lines of three or more, chains flame and star effects into one explosion
 * list and hands that list to StartExplosions, which scores and removes boxes and calls
 * CalculatePositionChange so boxes fall. RemoveFromMovingList refills the backup rows with types
 * rolled to avoid ready-made lines, while Update drives the countdown, combo bar, idle hints and
 * end-of-round flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Diagnostics;
using AssemblyCSharp;
using Debug = UnityEngine.Debug;

public class GridManager : MonoBehaviour
{
    /// <summary>
    /// Size of one square in world units. NewGame sets it from the defaults, CalculateBoxScale
    /// recomputes it, and GridToWorldCoordinates uses it to place squares.
    /// </summary>
    public float boxWidth;
    public float boxHeight;
    /// <summary>
    /// Seconds SwapBoxes waits after starting the move animation before it checks the swapped boxes
    /// for lines.
    /// </summary>
    public float boxAnimationDuration = 2f;

    private float playableAreaWidth;
    private float playableAreaHeight;

    /// <summary>
    /// Converts a world box size to the prefab's local scale: a 0.88 by 0.9 square becomes a scale
    /// of 88 by 90, and the prefab's own z scale is kept.
    /// </summary>
    const float   boxScaleMultiplier = 100f;

    const float defaultBoxWidth      = 0.88f;
    const float defaultBoxHeight     = 0.9f;
    const int   defaultDifficultyLevel = 5;
    /// <summary>
    /// The grid has 14 rows. Rows below playableRowCount (7 by default) are the board, and rows 7
    /// to 13 sit above it and hold the boxes that fall in.
    /// </summary>
    const int   defaultRowCount      = 14;
    const int   defaultColCount      = 7;
    const int   playableColCount     = 7;
    const int   defaultPlayableRowCount = 7;
    const int   defaultPlayableColCount = 7;
    const float defaultScoreIncrease = 1f;

    const float xpLostPerSecond      = 0.2f;
    float scoreIncrease              = defaultScoreIncrease;
    float scoreMultiplier            = 1f;
    
    int currentDifficultyLevel       = defaultDifficultyLevel;
    public int playableRowCount      = defaultPlayableRowCount;
    
    const float comboTimeBonus       = 0f;

    const float hintDuration         = 1.5f;
    const float hintDelay            = 5f;

    /// <summary>
    /// Half the default box width. FindHintPosition shifts the hint marker by this much toward the
    /// square to swap with, so the marker sits on the shared edge.
    /// </summary>
    const float halfBoxSize          = 0.44f;

    /// <summary>
    /// Upper bound for SpawnBox's bonus-time roll and SpawnCoins' roll; Random.Range(0, 100) yields
    /// 0 to 99.
    /// </summary>
    const int   coinChance           = 100;
    const int   minCoinAmount        = 2;
    const int   maxCoinAmount        = 5;

    Vector3 boxScale;

    public GameObject boxPrefab;
    public GameObject specialFlamePrefab;
    public GameObject specialStarPrefab;
    public GameObject specialHyperPrefab;

    /// <summary>
    /// Boxes the player has picked. CheckForSwap acts once exactly two are in the list and then
    /// empties it.
    /// </summary>
    public List<GameObject> selectedBoxList;
    /// <summary>
    /// Every swap recorded by CheckForSwap, newest last. SwapBoxes drops a pair whose swap made no
    /// line, and MakeUndo reverses the newest pair.
    /// </summary>
    public List<SwapPair> swapPairList;
    public Material[] boxMaterialArray;

    /// <summary>
    /// Boxes sent falling by CalculatePositionChange. An empty list after a fall pass is what
    /// starts the search for valid moves.
    /// </summary>
    public List<GameObject> movingBoxList = new List<GameObject>();
    public List<BoxGameObject> tweeningBoxList = new List<BoxGameObject>();

    public Transform gameArea;

    /// <summary>
    /// CheckColors sets this when it finds a line. SwapBoxes clears it before checking both swapped
    /// boxes and reverses the swap if it is still false afterwards.
    /// </summary>
    bool reactionFound = false;

    /// <summary>
    /// Type snapshot of the full grid, used only for simulations. InitializeGrid rolls the starting
    /// types into it, and FillBackupGrid refreshes it before rolling new boxes.
    /// </summary>
    BoxType[,] boxTypeArray;
    /// <summary>
    /// Indexed [row, col] with row 0 at the bottom: GridToWorldCoordinates raises y as the row
    /// grows, and falling boxes move to lower rows.
    /// </summary>
    GridSquare[,] gridSquareArray;

    #region UI Variables
    public GameObject scoreTextGo;
    public GameObject multiplierTextGo;
    public UIFilledSprite xpFilledSprite;

    public float score = 0f;
    int comboCount;

    UILabel scoreText;
    TextMesh multiplierText;
    TextMesh coinText;

    public GameObject explosionObject;
    
    public GameObject timeTextGo;
    public UIFilledSprite timeFilledSprite;
    UILabel timeText;
    #endregion

    public GameObject hintPrefab;


    
    /// <summary>
    /// Length of a round in seconds. It is also the full value of the time bar and the cap used by
    /// AddTime, and SetNewGoal shrinks it for each new goal.
    /// </summary>
    float gameDuration = 121f;
    /// <summary>
    /// Seconds left in the round; NewGame sets it to gameDuration.
    /// </summary>
    internal float remainingTime = 60f;
    float previousRemainingTime = 60f;
    /// <summary>
    /// Grows by frame time while the game runs. Update compares it with lastInputTime plus
    /// hintDelay to decide when ShowHint starts.
    /// </summary>
    float hintTimer;
    float lastInputTime;
    bool isHintOn;

    public GameObject verticalHint;
    public GameObject horizontalHint;
    /// <summary>
    /// Written by FindHintPosition and read by ShowHint, which uses it to pick the vertical or
    /// horizontal marker.
    /// </summary>
    bool              isVertical;
    Vector2           hintOffset;

    public GameObject coinTextGo;
    public GameObject coin;
    int currentCoins = 0;

    /// <summary>
    /// Stops the hint timer and the countdown; Update sets it when the round ends.
    /// </summary>
    internal bool isGameOver;

    public GameObject scoreLabelPrefab;

    public Animation          gameOverOverlay;
    public UILabel            scoreLabel;
    public UILabel            coinsLabel;
    public UILabel            highScoreLabel;

    public GameObject explosionParticle;
    public GameObject       ribbonLineRendererPrefab;
    public GameObject       starMiddlePart;
    public GameObject       starExtensionPart;

    #region Sound Variables
    public AudioClip       last10SecondsAudio;
    public AudioSource[]   explosionAudioSources;
    public AudioSource     bombAudio;
    public AudioSource     boxSwapAudio;
    public AudioSource     hyperExplosionAudio;
    public AudioClip       bonusTimeAudio;
    #endregion

    public GameObject       canvas;
    public GameObject       comboTextLabel;

    public Renderer starRendenderer;

    #region Goal Variables
    public GameObject   goalPanel;
    public UILabel      goalHeaderLabel;
    public UILabel      goalDescriptionLabel;

    /// <summary>
    /// Shown in the goal header; SetNewGoal increments it before showing the goal panel.
    /// </summary>
    int goalNumber      = 1;
    #endregion
    

    /// <summary>
    /// Index into explosionAudioSources for the next StartExplosions call. CheckForSwap resets it
    /// to 0, and each call steps it up until it holds at the last source.
    /// </summary>
    int explosionCount;


    #region Combo Bar Variables
    /// <summary>
    /// Score multiplier, shown as "X" plus its value. UpdateComboBar raises it when the bar
    /// overfills and lowers it when the bar drains.
    /// </summary>
    int comboBarMultiplier = 1;
    #endregion

    /// <summary>
    /// Combo-bar and star colors, indexed by multiplier minus one: X1 is red and X6 is yellow.
    /// Above X6 the last color set stays.
    /// </summary>
    readonly Color[] colorArray    = {
                                        Color.red, 
                                        Color.green, 
                                        Color.blue, 
                                        Color.cyan,
                                        Color.magenta,
                                        Color.yellow
                                    };

    /// <summary>
    /// Explosions waiting to play. CheckColors and HyperCubeExplosion fill it, and StartExplosions
    /// plays the entries not yet marked isPlaying.
    /// </summary>
    readonly List<Explosion> triggeredExplosionList = new List<Explosion>();
    /// <summary>
    /// Chained explosions found by CheckForSpecialAction during one pass. CheckColors appends them
    /// to triggeredExplosionList after the pass, so that list is not changed while it is being
    /// enumerated.
    /// </summary>
    readonly List<Explosion> tempTriggeredExplosionList = new List<Explosion>();

    /// <summary>
    /// Set in Start to the running component, which gives other scripts access to this board.
    /// </summary>
    internal static GridManager instance;

    /// <summary>
    /// Re-entry guard for CheckAllColors; it stays true while a full-board scan runs.
    /// </summary>
    public bool isCheckingForColors;

    /// <summary>
    /// Score needed when the clock runs out to earn a new goal instead of ending the round;
    /// SetNewGoal doubles it.
    /// </summary>
    public int          goalScore = 150;
    
    public GameObject   cachedCoinPool;
    /// <summary>
    /// While true, Update speeds the game up to five times while the mouse is held. CountCoins
    /// turns it on only for the coin count-up.
    /// </summary>
    bool                canSpeedUp;

    public GameObject   highScoreMadeLabel;
    List<GameObject>    comboTextLabelList = new List<GameObject>();

    /// <summary>
    /// Combo bar fill, roughly between 0 and 1. Line chains add to it and UpdateComboBar drains it.
    /// </summary>
    float               comboBarFillAmount;
    /// <summary>
    /// Fill lost per second while the bar drains; at this rate a full bar empties in about 33
    /// seconds.
    /// </summary>
    const float         comboBarDecreaseAmount = 0.03f;
    public Animation    starAnimation;

    /// <summary>
    /// Drains the combo bar by comboBarDecreaseAmount per second and turns a bar that passes either
    /// end into a multiplier change. If the fill drops below zero with a multiplier above 1, the
    /// multiplier falls by one and the bar refills to 1. If the fill goes above 1, the multiplier
    /// rises by one and the bar restarts at 0.1. For example, at X2 with a fill of 0.3 the bar
    /// reaches zero after 10 seconds and the game drops to X1. At X1 the bar drains until it
    /// reaches zero and then stays there.
    /// </summary>
    public void UpdateComboBar()
    {
        #region Combo Bar Management
        if (comboBarMultiplier > 1 || comboBarFillAmount > 0)
            comboBarFillAmount -= (comboBarDecreaseAmount * Time.deltaTime);

        if (comboBarMultiplier > 1 && comboBarFillAmount < 0)
        {
            Debug.Log("Multiplier decreased " + comboBarMultiplier);
            --comboBarMultiplier;
            comboBarFillAmount = 1f;
            multiplierTextGo.GetComponent<TextMesh>().text = "X" + comboBarMultiplier.ToString();
            if (comboBarMultiplier <= colorArray.Length)
            {
                xpFilledSprite.color = colorArray[comboBarMultiplier - 1];
                starRendenderer.material.color = colorArray[comboBarMultiplier - 1];
            }
            starAnimation.Play();
        }
        else if (comboBarFillAmount > 1f)
        {
            Debug.Log("Multiplier increased: " + comboBarMultiplier);
            ++comboBarMultiplier;
            comboBarFillAmount = 0.1f;
            multiplierTextGo.GetComponent<TextMesh>().text = "X" + comboBarMultiplier.ToString();
            if (comboBarMultiplier <= colorArray.Length)
            {
                xpFilledSprite.color = colorArray[comboBarMultiplier - 1];
                starRendenderer.material.color = colorArray[comboBarMultiplier - 1];
            }
            starAnimation.Play();
        }

        xpFilledSprite.fillAmount = comboBarFillAmount;
        #endregion
    }

    /// <summary>
    /// Adds a box to the selection only once, so the same box can't count as both halves of a swap.
    /// Each add calls CheckForSwap, which acts once two boxes are selected.
    /// </summary>
    public void AddSelectedBox(GameObject box)
    {
        if (selectedBoxList.Contains(box)) return;

        selectedBoxList.Add(box);
        CheckForSwap();
    }

    /// <summary>
    /// Lets boxes fall. Scanning rows from the bottom up, each occupied square whose square below
    /// is empty has its box moved into the lowest empty square of the gap beneath it, and
    /// FallToGrid starts the fall. Lower rows are handled first, so the squares they vacate are
    /// already empty when the rows above are checked. Row 0 is skipped because nothing lies below
    /// it.
    /// </summary>
    public void CalculatePositionChange()
    {
        for (var row = 1; row < defaultRowCount; row++)
        {
            for (var col = 0; col < playableColCount; col++)
            {
                if (gridSquareArray[row,col].gridState == GridState.Empty) continue;

                if (gridSquareArray[row - 1,col].gridState != GridState.Empty) continue;
                
                GridSquare emptyGrid = null;

                BoxGameObject boxToBeMoved = gridSquareArray[row, col].boxScript;
                var boxToBeMovedGameObj = boxToBeMoved.gameObject;
                
                // Walks down from the square just below, with emptyGrid holding the lowest empty
                // square seen so far. The walk ends at the first occupied square, or at -1 if the
                // column is empty to the bottom. Example: with boxes at rows 0 and 4 and rows 1 to
                // 3 empty, the box at row 4 passes rows 3, 2 and 1, finds row 0 occupied and lands
                // at row 1.
                for (var i = row - 1; i >= -1; i--)
                {
                    // The column is empty all the way down, so the box goes to row 0.
                    if (i == -1)
                    {
                        emptyGrid = gridSquareArray[0,col];

                        gridSquareArray[row, col].RemoveBox(false);

                        emptyGrid.AddBox(boxToBeMovedGameObj);

                        if (boxToBeMoved != null)
                        {
                            boxToBeMoved.FallToGrid();
                        }

                        movingBoxList.Add(boxToBeMovedGameObj);
                
                        break;

                    }
                
                    if (gridSquareArray[i,col].gridState == GridState.Empty)
                    {
                        emptyGrid = gridSquareArray[i,col];
                    }
                    else
                    {
                        if (emptyGrid == null || boxToBeMoved == null || boxToBeMovedGameObj == null) continue;

                        gridSquareArray[row, col].RemoveBox(false);

                        emptyGrid.AddBox(boxToBeMovedGameObj);

                        boxToBeMoved.FallToGrid();
                
                        movingBoxList.Add(boxToBeMovedGameObj);
                
                        break;
                    }  
                }
            }
        }

        // This pass moved no box, so the board has settled. If no swap on it can make a line, that
        // is only logged.
        if (movingBoxList.Count == 0)
        {
            if (!CheckForValidMoves())
            {
                Debug.Log("No moves left. Game Over.");
            }
        }

    }

    /// <summary>
    /// Finds lines through one box and starts their explosions. Outward in each direction, it
    /// counts neighbours that have the same type, are occupied and are at rest, up to the first one
    /// that breaks the run. A direction is kept only if it has at least two such neighbours, which
    /// with the box makes three. Flame and star boxes caught in the lines add further explosions,
    /// the box itself may become a special box, and the combo count and combo text are updated.
    /// Boxes outside the playable rows are not checked.
    /// </summary>
    public void CheckColors(GameObject box)
    {
        if (box == null)
            return;

        var boxScript = box.GetComponent<BoxGameObject>();

        if (boxScript.grid == null || boxScript.grid.row >= playableRowCount)
            return;

        // Each victim count ends up as the length of the line including the box itself, or 0 if
        // that direction has no line. These lengths decide the special box type.
        var horizontalVictimExplosions = 0;
        var verticalVictimExplosions = 0;

        var boxRow = boxScript.grid.row;
        var boxCol = boxScript.grid.col;
        var boxType = boxScript.boxType;

        triggeredExplosionList.Clear();
        tempTriggeredExplosionList.Clear();

        var horizontalExplosions = new List<Explosion>();
        var verticalExplosions = new List<Explosion>();

        // The explosion for the box itself; it is added to every direction that forms a line.
        var explosion = new Explosion(boxScript.grid, TriggerType.Normal);

        #region Horizontal Check
        //Check to the right
        for (int col = boxScript.grid.col + 1; col < playableColCount; col++)
        {
            // A neighbour counts only if it holds a box of the same type, is marked occupied and
            // is not moving, so boxes still falling never join a line.
            if (gridSquareArray[boxRow, col].boxGo != null && gridSquareArray[boxRow, col].boxScript.boxType == boxType
                    && gridSquareArray[boxRow, col].gridState == GridState.Occupied
                    && !gridSquareArray[boxRow, col].boxScript.isMoving)
            {
                horizontalExplosions.Add(new Explosion(gridSquareArray[boxRow, col], TriggerType.Normal));
                horizontalVictimExplosions++;
            }
            else
            {
               
                break;
            }
        }

        //Check to the left
        for (int col = boxScript.grid.col - 1; col >= 0; col--)
        {
            if (gridSquareArray[boxRow, col].boxGo != null && gridSquareArray[boxRow, col].boxScript.boxType == boxType
                    && gridSquareArray[boxRow, col].gridState == GridState.Occupied
                    && !gridSquareArray[boxRow, col].boxScript.isMoving)
            {
                horizontalExplosions.Add(new Explosion(gridSquareArray[boxRow, col], TriggerType.Normal));
                horizontalVictimExplosions++;
            }
            else
            {
                break;
            }
        }

        // Two or more neighbours plus the box make a line of three or more. Example: two matches
        // to the right and one to the left give a count of 3, which with the box is a horizontal
        // line of 4.
        if (horizontalExplosions.Count >= 2)
        {
            horizontalExplosions.Add(explosion);
            triggeredExplosionList.AddRange(horizontalExplosions);
            horizontalVictimExplosions++;
        }
        else
        {
            horizontalExplosions.Clear();
            horizontalVictimExplosions = 0;
        }
        #endregion

        #region Vertical Check
        //Check to up
        for (int row = boxScript.grid.row + 1; row < playableRowCount; row++)
        {
            if (gridSquareArray[row, boxScript.grid.col].boxGo != null && gridSquareArray[row, boxScript.grid.col].boxScript.boxType == boxType
                    && gridSquareArray[row, boxScript.grid.col].gridState == GridState.Occupied
                    && !gridSquareArray[row, boxScript.grid.col].boxScript.isMoving)
            {
                verticalExplosions.Add(new Explosion(gridSquareArray[row, boxScript.grid.col], TriggerType.Normal));
                verticalVictimExplosions++;
            }
            else
            {
               break;
            }
        }

        //Check to down
        for (int row = boxScript.grid.row - 1; row >= 0; row--)
        {
            if (gridSquareArray[row, boxScript.grid.col].boxGo != null && gridSquareArray[row, boxScript.grid.col].boxScript.boxType == boxType
                    && gridSquareArray[row, boxScript.grid.col].gridState == GridState.Occupied
                    && !gridSquareArray[row, boxScript.grid.col].boxScript.isMoving)
            {
                verticalExplosions.Add(new Explosion(gridSquareArray[row, boxScript.grid.col], TriggerType.Normal));
                verticalVictimExplosions++;
            }
            else
            {
                break;
            }
        }

        if (verticalExplosions.Count >= 2)
        {
            verticalExplosions.Add(explosion);
            triggeredExplosionList.AddRange(verticalExplosions);
            verticalVictimExplosions++;
        }
        else
        {
            verticalExplosions.Clear();
            verticalVictimExplosions = 0;
        }
        #endregion

        // Three or more explosions means at least one direction formed a line.
        if (triggeredExplosionList.Count >= 3)
        {
            if (scoreIncrease > 1f)
            {
                remainingTime = remainingTime += comboTimeBonus;
            }

            var specialActionType = SpecialBoxType.None;

            // The order of these tests sets precedence. Lines of 3 or more in both directions make
            // a star, even if one of them is longer. Otherwise a line of exactly 4 makes a flame
            // and a line of 5 or more makes a hyper cube. A single line of 3 makes no special box.
            if (horizontalVictimExplosions >= 3 && verticalVictimExplosions >= 3)
            {
                Debug.Log("STAR BOX");
                specialActionType = SpecialBoxType.Star;
            }
            else if (horizontalVictimExplosions == 4 || verticalVictimExplosions == 4)
            {
                Debug.Log("FLAME BOX");
                specialActionType = SpecialBoxType.Flame;
            }
            else if (horizontalVictimExplosions >= 5 || verticalVictimExplosions >= 5)
            {
                Debug.Log("HYPER CUBE");
                specialActionType = SpecialBoxType.Hyper;
            }

            // Tells SwapBoxes the swap was valid, and counts one more step in the current chain;
            // CheckForSwap resets comboCount for each new swap.
            reactionFound = true;
            comboCount++;

            // Repeats passes over all explosions until a pass finds no flame or star box that adds
            // new targets, so a special box caught in another's blast also fires. Squares already
            // listed or marked Triggered are skipped, so each pass adds only new squares.
            while (true)
            {
                var tempReactionFound = false; ;
                foreach (var triggeredExplosion in triggeredExplosionList)
                {
                    var specialActionFound = CheckForSpecialAction(triggeredExplosion.targetGrid);

                    if (!tempReactionFound)
                    {
                        tempReactionFound = specialActionFound;
                    }

                }

                foreach (var tempExplosion in tempTriggeredExplosionList)
                {
                    triggeredExplosionList.Add(tempExplosion);
                }


                if (tempReactionFound)
                    continue;
                else
                    break;
            }


           
            // The box that formed the line stays on the board as the new special box. Its own
            // explosion is taken out of the list before its type changes.
            if (specialActionType == SpecialBoxType.Flame ||
                specialActionType == SpecialBoxType.Star ||
                specialActionType == SpecialBoxType.Hyper)
            {
                triggeredExplosionList.Remove(explosion);

                SetSpecialType(boxScript, specialActionType);
            }

            // Unity runs a coroutine up to its first yield at once, so with no delay the boxes are
            // scored and removed before this method returns.
            StartCoroutine(StartExplosions());

            // From the second line in one swap onward, each step adds comboCount times 0.05 to the
            // combo bar, so the third step adds 0.15. Steps past ten get no word.
            if (comboCount >= 2)
            {
                comboBarFillAmount += comboCount * 0.05f;
                var commentStr = string.Empty;
                switch (comboCount)
                {
                    case 2:
                        commentStr = "COMBO";
                        break;
                    case 3:
                        commentStr = "NICE";
                        break;
                    case 4:
                        commentStr = "GREAT";
                        break;
                    case 5:
                        commentStr = "INCREDIBLE";
                        break;
                    case 6:
                        commentStr = "CRAZY";
                        break;
                    case 7:
                        commentStr = "OUTRAGEOUS";
                        break;
                    case 8:
                        commentStr = "UNBELIEVABLE";
                        break;
                    case 9:
                        commentStr = "PERFECTION";
                        break;
                    case 10:
                        commentStr = "GODLIKE";
                        break;
                }

                // Only one combo label is shown at a time. The earlier label is destroyed, along
                // with any label container clone found in the scene.
                foreach (var label in comboTextLabelList)
                {
                    Destroy(label);
                }
               
                comboTextLabelList.Clear();

                if (GameObject.Find("ComboLabelContainer(Clone)"))
                    Destroy(GameObject.Find("ComboLabelContainer(Clone)"));

                var comboLabel = Instantiate(comboTextLabel) as GameObject;
                comboLabel.transform.Find("ComboLabel").GetComponent<UILabel>().text = commentStr;


                // rand lies between 0 and 0.1. The three values go to red, green and blue in
                // random order, which gives two bright channels and one dark one. Example: rand
                // 0.06 gives 0.94, 0.03 and 0.94.
                var rand = 1f - UnityEngine.Random.Range(0.9f, 1f);
                var randomList = new List<float> { 1f - rand, rand / 2f, 1f - rand };
                
                Color color = Color.black;

                for (int i = 0; i < 3; i++)
                {
                    var rand2 = randomList[UnityEngine.Random.Range(0, randomList.Count)];
                    if (i == 0) color.r = rand2;
                    else if (i == 1) color.g = rand2;
                    else if (i == 2) color.b = rand2;
                    randomList.Remove(rand2);
                }

                comboLabel.transform.Find("ComboLabel").GetComponent<AnimatedColor>().color = color;

                comboTextLabelList.Add(comboLabel);      
            }
        }        
    }

    /// <summary>
    /// Reports whether any box in the playable rows is still moving; squares above the board are
    /// not checked.
    /// </summary>
    public bool IsAnyMoving()
    {
        for (var i = 0; i < playableRowCount; i++)
        {
            for (var j = 0; j < playableColCount; j++)
            {
                if (gridSquareArray[i, j].boxScript.isMoving)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs CheckColors on every square of the playable area, bottom row first. The flag makes a
    /// nested call return at once instead of starting a second scan.
    /// </summary>
    public void CheckAllColors()
    {
        if (isCheckingForColors)
            return;

        isCheckingForColors = true;
        for (var i = 0; i < playableRowCount; i++)
        {
            for (var j = 0; j < playableColCount; j++)
            {                
                CheckColors(gridSquareArray[i,j].boxGo); ;
            }
        }
        isCheckingForColors = false;

    }

    /// <summary>
    /// Takes a box off the moving list and then refills any empty squares in the rows above the
    /// board, so every box that leaves the list triggers a refill pass.
    /// </summary>
    public void RemoveFromMovingList(BoxGameObject box)
    {
        var boxGo = box.gameObject;

        movingBoxList.Remove(boxGo);

        FillBackupGrid();
    }

    /// <summary>
    /// Deselects a box. CheckForSwap runs again only if the box was actually selected.
    /// </summary>
    public void RemoveSelectedBox(GameObject box)
    {
        if (selectedBoxList.Contains(box))
        {
            selectedBoxList.Remove(box);
            CheckForSwap();
        }
    }

    /// <summary>
    /// Adds the chained explosions of one exploding square to tempTriggeredExplosionList and
    /// returns whether it added any. A flame box hits every square in diagonalAdjacentSquareDict,
    /// which InitializeGrid fills with the four side neighbours and four corner neighbours that lie
    /// in the playable area. A star box hits every square on its row and column within the playable
    /// area. Each new target is marked Triggered so later passes skip it.
    /// </summary>
    bool CheckForSpecialAction(GridSquare targetGrid)
    {
        var newTriggerList = false;

        // Squares already set to explode; none of them is added a second time.
        var triggeredGridList = triggeredExplosionList.Select(triggeredExplosion => triggeredExplosion.targetGrid).ToList();

        if (targetGrid.boxScript != null && targetGrid.boxScript.specialType == SpecialBoxType.Flame)
        {
            var flameTargets = targetGrid.diagonalAdjacentSquareDict.Where(flameTarget =>
                                                  !triggeredGridList.Contains(flameTarget.Value) &&
                                                  flameTarget.Value.gridState != GridState.Triggered);
            foreach (var flameTarget in flameTargets)
            {
                newTriggerList = true;
                var explosion = new Explosion(flameTarget.Value, TriggerType.Flame);
                tempTriggeredExplosionList.Add(explosion);

                flameTarget.Value.gridState = GridState.Triggered;
            }
            if (Settings.IsSound())
            {
                bombAudio.Play();
            }
        }
        else if (targetGrid.boxScript != null &&
             targetGrid.boxScript.specialType == SpecialBoxType.Star)
        {
            // The star is cleared before it fires. On later passes this square no longer counts as
            // a star, so it can't add its lines again.
            SetSpecialType(targetGrid.boxScript, SpecialBoxType.None);

            foreach (var starPair in targetGrid.starAxesDict)
            {
                foreach (var starTarget in starPair.Value)
                {
                    if (triggeredGridList.Contains(starTarget) || starTarget.gridState == GridState.Triggered)
                        continue;

                    newTriggerList = true;
                    var explosion = new Explosion(starTarget, TriggerType.Star);
                    tempTriggeredExplosionList.Add(explosion);

                    starTarget.gridState = GridState.Triggered;
                }
            }
        }

        return newTriggerList;
    }

    /// <summary>
    /// Reports whether any single swap makes a line. It copies the types of the playable area into
    /// simulationGrid, with None for empty squares. For each square it tries swapping with each
    /// neighbour, tests for a line through that square with SimulateColorCheck, and swaps back. The
    /// search stops at the first success.
    /// </summary>
    bool CheckForValidMoves()
    {
        var gridIsValid = false;

        var simulationGrid = new BoxType[playableRowCount,playableColCount];

        for (var i = 0; i < playableRowCount; i++)
        {
            for (var j = 0; j < playableColCount; j++)
            {
                if (gridSquareArray[i, j].gridState == GridState.Empty)
                {
                    simulationGrid[i, j] = BoxType.None;
                }
                else
                {
                    simulationGrid[i, j] = gridSquareArray[i, j].boxScript.boxType;
                }
            }
        }

        // Each trial swap is judged only by the line through the square at [i, j].
        for (var i = 0; i < playableRowCount; i++)
        {
            if (gridIsValid)
                break;
            for (var j = 0; j < playableColCount; j++)
            {
                if (i + 1 < playableRowCount)
                {
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i + 1, j]);
                    gridIsValid = SimulateColorCheck(simulationGrid, i, j);
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i + 1, j]);
                    if (gridIsValid)
                        break;
                }
                if (i - 1 >= 0)
                {
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i - 1, j]);
                    gridIsValid = SimulateColorCheck(simulationGrid, i, j);
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i - 1, j]);
                    if (gridIsValid)
                        break;
                }
                if (j - 1 >= 0)
                {
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i, j - 1]);
                    gridIsValid = SimulateColorCheck(simulationGrid, i, j);
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i, j - 1]);
                    if (gridIsValid)
                        break;
                }
                if (j + 1 < playableColCount)
                {
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i, j + 1]);
                    gridIsValid = SimulateColorCheck(simulationGrid, i, j);
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i, j + 1]);
                    if (gridIsValid)
                        break;
                }
            }
        }

        return gridIsValid;
    }

    /// <summary>
    /// Reports whether the type at [row, col] forms a line of three or more in the given grid. It
    /// counts matching types on each side along the row, then along the column. Scan bounds come
    /// from playableRowCount and playableColCount. An empty square itself never matches.
    /// </summary>
    bool SimulateColorCheck(BoxType[,] simulationGrid, int row, int col)
    {
        if (simulationGrid[row, col] == BoxType.None)
            return false;

        var colorMatches = 0;

        //Check to the right
        for (int i = col + 1; i < playableColCount; i++)
        {
            // None squares are stepped over and don't end a run. Example: with Red, None, Red in
            // columns 0 to 2, a Red in column 3 finds two matches to its left and counts as a
            // line.
            if (simulationGrid[row, i] == BoxType.None) continue;
                
            if (simulationGrid[row, i] == simulationGrid[row, col])
            {
                colorMatches++;
            }
            else
                break;
        }
        //Check to the left
        for (int i = col - 1; i >= 0; i--)
        {
            if (simulationGrid[row, i] == BoxType.None) continue;
            
            if (simulationGrid[row, i] == simulationGrid[row, col])
            {
                colorMatches++;
            }
            else
                break;
        }

        // Two matches plus the square itself make three in the row. Otherwise the column count
        // starts again from zero.
        if (colorMatches >= 2)
            return true;

        colorMatches = 0;

        //Check to up
        for (int i = row + 1; i < playableRowCount; i++)
        {
        // For a square in row 7 or higher this upward loop doesn't run, so only the squares below
        // are counted.
        if (simulationGrid[i, col] == BoxType.None) continue;
            
            if (simulationGrid[i, col] == simulationGrid[row,col])
            {
                colorMatches++;
            }
            else
                break;
        }
        //Check to down
        for (int i = row - 1; i >= 0; i--)
        {
            if (simulationGrid[i, col] == BoxType.None) continue;
            
            if (simulationGrid[i, col] == simulationGrid[row, col])
            {
                colorMatches++;
            }
            else
                break;
        }

        return colorMatches >= 2;
    }

    /// <summary>
    /// Picks a box type by its enum value, after clamping the difficulty to 0 to 7. Random.Range
    /// with int bounds excludes the maximum: at the default difficulty of 5 the types are values 0
    /// to 4, and with ignoreDifficulty they are values 0 to 6.
    /// </summary>
    BoxType RandomBoxType(bool ignoreDifficulty)
    {
        if (!ignoreDifficulty)
        {
            currentDifficultyLevel = Mathf.Clamp(currentDifficultyLevel, 0, 7);
            return (BoxType)UnityEngine.Random.Range(0, currentDifficultyLevel);
        }

        return (BoxType)UnityEngine.Random.Range(0, 7);
    }

    /// <summary>
    /// Plays every queued explosion not yet started. For each one it plays a sound, grants bonus
    /// time for a bonus-time box, spawns the blast effect, adds score and removes the box. It then
    /// shows one floating label with the total at the average position of the removed boxes, and
    /// calls CalculatePositionChange so the boxes above fall. The delay lets HyperCubeExplosion
    /// wait for its ribbons.
    /// </summary>
    IEnumerator StartExplosions(float delay = 0, bool isParticle = true)
    {

        if(delay > 0)
            yield return new WaitForSeconds(delay);

        // Explosions already playing are left out, so an entry that stays in
        // triggeredExplosionList is not scored twice.
        var tempExplosions = new List<Explosion>();

        foreach (var explosion in
            triggeredExplosionList.Where(explosion => !explosion.isPlaying && !tempExplosions.Contains(explosion)))
        {
            tempExplosions.Add(explosion);
        }

        var sumPoints = 0f;
        var iterationCount = 0;
        var sumPosition = Vector3.zero;

        // Star boxes are passed over, so a box that just became a star in CheckColors stays on the
        // board.
        foreach (var t in tempExplosions.Where(t => t.targetGrid.boxScript.specialType != SpecialBoxType.Star))
        {
            if (Settings.IsSound())
            {
                explosionAudioSources[explosionCount].Play();
            }

            if (t.targetGrid.boxScript.specialType == SpecialBoxType.BonusTime)
            {
                // Adds between 3 and 10 seconds; AddTime caps the total at the round length.
                AddTime(UnityEngine.Random.Range(3f, 10f));
              
                var floatingTimeLabel = Instantiate(scoreLabelPrefab, t.targetGrid.boxScript.transform.position + new Vector3(0f, 0.5f, -1f), Quaternion.identity) as GameObject;
                floatingTimeLabel.transform.Find("ScoreLabel").GetComponent<UILabel>().text = "BONUS TIME";
            }

            t.isPlaying = true;
            var triggeredSquare = t.targetGrid;

            CreateExplosionAt(triggeredSquare.worldCoordinates + new Vector3(0f, 0f, -2f), isParticle);

            // Each box scores scoreIncrease times the combo multiplier. At X3 with the default
            // increase of 1, three boxes give +9.
            var scoreToAdd = scoreIncrease * comboBarMultiplier;
            sumPoints += scoreToAdd;
            iterationCount++;
            sumPosition += triggeredSquare.worldCoordinates;

            AddScore(scoreToAdd);

            triggeredSquare.RemoveBox(true);
        }

        // If no box was removed, both sums are zero and 0 divided by 0 gives NaN; the next check
        // turns that into the origin.
        var averageLabelPosition = new Vector3(sumPosition.x / iterationCount, sumPosition.y / iterationCount, -1f);

        if (float.IsNaN(averageLabelPosition.x) || float.IsNaN(averageLabelPosition.y) || float.IsNaN(averageLabelPosition.z))
        {
            averageLabelPosition = Vector3.zero;
        }

        var floatingScoreLabel = Instantiate(scoreLabelPrefab, averageLabelPosition, Quaternion.identity) as GameObject;
        floatingScoreLabel.transform.Find("ScoreLabel").GetComponent<UILabel>().text = "+" + sumPoints;
        // Bigger totals get bigger labels: +9 grows the scale by 0.18 on each axis.
        floatingScoreLabel.transform.localScale += Vector3.one * (sumPoints * 0.02f);


        CalculatePositionChange();
        // Each call moves to the next explosion sound and stops at the last one. CheckForSwap
        // starts again from the first.
        explosionCount++;

        if (explosionCount == explosionAudioSources.Length)
        {
            explosionCount = explosionAudioSources.Length - 1;
        }
    }

    /// <summary>
    /// Adds time, clamped between 0 and the round length. Once more than 10 seconds remain, the
    /// low-time warning that Update starts is rewound and its canvas hidden.
    /// </summary>
    void AddTime(float amount)
    {
        remainingTime += amount;
        
        remainingTime = Mathf.Clamp(remainingTime, 0, gameDuration);

        if (remainingTime > 10)
        {
            StartCoroutine(ResetAnimation(timeText.animation));
            canvas.SetActive(false);
        }

        if (Settings.IsSound())
        {
            AudioSource.PlayClipAtPoint(bonusTimeAudio, Vector3.zero);
        }
    }

    /// <summary>
    /// Rewinds the time label's clip to its start, lets it play for one frame and stops it, which
    /// leaves the label in its first-frame state.
    /// </summary>
    IEnumerator ResetAnimation(Animation resetAnimation)
    {
        resetAnimation[timeText.animation.clip.name].time = 0;
        resetAnimation.Play();
        yield return null;
        resetAnimation.Stop();
    }

    /// <summary>
    /// Carries out one swap. If either box is moving, both are simply deselected. If either box is
    /// a hyper cube, that cube is removed and every box of the other box's type explodes, and no
    /// swap happens. Otherwise the boxes exchange squares and animate, and after
    /// boxAnimationDuration seconds both are checked for lines. If neither made a line, they swap
    /// back and the pair is taken off the list.
    /// </summary>
    IEnumerator SwapBoxes(SwapPair swapPair)
    {
        // A pitch between 0.8 and 1.01 varies the swap sound slightly each time.
        boxSwapAudio.pitch = UnityEngine.Random.Range(0.8f, 1.01f);

        if (Settings.IsSound())
        {
            boxSwapAudio.Play();
        }

        var firstBox = swapPair.boxArray[0].GetComponent<BoxGameObject>();
        var secondBox = swapPair.boxArray[1].GetComponent<BoxGameObject>();

        if (firstBox.isMoving || secondBox.isMoving)
        {
            firstBox.isSelected = false;
            secondBox.isSelected = false;
            yield break;
        }

        var firstGrid = firstBox.grid;
        // previousGrid records where each box starts, and MakeUndo uses it to send the box back.
        firstBox.previousGrid = firstGrid;

        var secondGrid = secondBox.grid;
        secondBox.previousGrid = secondGrid;

        firstBox.isSelected = false;
        secondBox.isSelected = false;

        // Clearing the hyper type through SetSpecialType removes the cube from its square.
        if (firstBox.specialType == SpecialBoxType.Hyper)
        {
            SetSpecialType(firstBox, SpecialBoxType.None);
            HyperCubeExplosion(secondBox.boxType, secondBox.transform.position);
        }
        else if (secondBox.specialType == SpecialBoxType.Hyper)
        {
            SetSpecialType(secondBox, SpecialBoxType.None);
            HyperCubeExplosion(firstBox.boxType, firstBox.transform.position);
        }
        else
        {
            firstBox.grid.RemoveBox(false);
            secondBox.grid.RemoveBox(false);

            firstGrid.AddBox(secondBox.gameObject);
            secondGrid.AddBox(firstBox.gameObject);

            firstBox.MoveToGrid(true);
            secondBox.MoveToGrid(true);

            firstBox.isSelected = false;
            secondBox.isSelected = false;

            // The line check waits for the move animation to finish, because CheckColors ignores
            // boxes that are still moving.
            yield return new WaitForSeconds(boxAnimationDuration);

            reactionFound = false;
            CheckColors(firstBox.gameObject);
            CheckColors(secondBox.gameObject);

            if (!reactionFound)
            {
                #region Invalid Swap
                // For the reverse swap, the boxes' current squares are the swapped ones, so these
                // grids and previousGrid values describe the positions being undone.
                firstBox = swapPair.boxArray[0].GetComponent<BoxGameObject>();
                secondBox = swapPair.boxArray[1].GetComponent<BoxGameObject>();

                firstGrid = firstBox.grid;
                firstBox.previousGrid = firstGrid;

                secondGrid = secondBox.grid;
                secondBox.previousGrid = secondGrid;

                firstBox.grid.RemoveBox(false);
                secondBox.grid.RemoveBox(false);
      
                firstGrid.AddBox(secondBox.gameObject);
                secondGrid.AddBox(firstBox.gameObject);

                firstBox.MoveToGrid(true);
                secondBox.MoveToGrid(true);
                swapPairList.Remove(swapPair);
                #endregion
            }
        }
    }

    /// <summary>
    /// Collects the boxes of one type that sit on occupied squares of the playable area. Cast
    /// flattens the 2D array, so all 98 squares are scanned row by row.
    /// </summary>
    IEnumerable<BoxGameObject> BoxesOfType(BoxType boxType)
    {
        var boxes = new List<BoxGameObject>();

        foreach (var t in gridSquareArray
                                .Cast<GridSquare>()
                                .Where(t => t.isInPlayableArea && t.gridState == GridState.Occupied && t.boxScript.boxType == boxType))
        {
            boxes.Add(t.boxScript);
        }

        return boxes;
    }

    /// <summary>
    /// Runs the same trial-swap search as CheckForValidMoves and returns the first square whose
    /// swap makes a line, with the row in x and the column in y. As a side effect it sets
    /// isVertical and hintOffset, which point half a box toward the neighbour to swap with. If no
    /// move is found it returns (0, 0) and leaves those two fields unchanged.
    /// </summary>
    Vector2 FindHintPosition()
    {
        var foundMove = false;
        Vector2 hintPos = Vector2.zero;

        var simulationGrid = new BoxType[playableRowCount, playableColCount];

        for (var i = 0; i < playableRowCount; i++)
        {
            for (var j = 0; j < playableColCount; j++)
            {
                if (gridSquareArray[i, j].gridState == GridState.Empty)
                {
                    simulationGrid[i, j] = BoxType.None;
                }
                else
                {
                    simulationGrid[i, j] = gridSquareArray[i, j].boxScript.boxType;
                }
            }
        }

        for (var i = 0; i < playableRowCount; i++)
        {
            if (foundMove)
                break;
            for (var j = 0; j < playableColCount; j++)
            {
                if (i + 1 < playableRowCount)
                {
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i + 1, j]);
                    foundMove = SimulateColorCheck(simulationGrid, i, j);
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i + 1, j]);
                    if (foundMove)
                    {
                        hintPos = new Vector2(i, j);
                        isVertical = true;
                        // Example: a line made by swapping [2, 3] with [3, 3] gives a vertical
                        // hint at (2, 3), shifted 0.44 up toward row 3.
                        hintOffset = new Vector2(0, halfBoxSize);
                        break;
                    }
                }
                if (i - 1 >= 0)
                {
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i - 1, j]);
                    foundMove = SimulateColorCheck(simulationGrid, i, j);
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i - 1, j]);
                    if (foundMove)
                    {
                        hintPos = new Vector2(i, j);
                        isVertical = true;
                        hintOffset = new Vector2(0, -halfBoxSize);
                        break;
                    }
                }
                if (j - 1 >= 0)
                {
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i, j - 1]);
                    foundMove = SimulateColorCheck(simulationGrid, i, j);
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i, j - 1]);
                    if (foundMove)
                    {
                        hintPos = new Vector2(i, j);
                        isVertical = false;
                        hintOffset = new Vector2(-halfBoxSize, 0);
                        break;
                    }
                }
                if (j + 1 < playableColCount)
                {
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i, j + 1]);
                    foundMove = SimulateColorCheck(simulationGrid, i, j);
                    Swap(ref simulationGrid[i, j], ref simulationGrid[i, j + 1]);
                    if (foundMove)
                    {
                        hintPos = new Vector2(i, j);
                        isVertical = false;
                        hintOffset = new Vector2(halfBoxSize, 0);
                        break;
                    }
                }
            }
        }

        return hintPos;
    }

    /// <summary>
    /// Shows the hint marker on the hinted box for hintDuration seconds, then hides it. The marker
    /// becomes a child of the box, is placed 2 units forward along the box's z axis and is shifted
    /// by hintOffset toward the square to swap with. Afterwards lastInputTime is set to now, so the
    /// next hint waits another hintDelay seconds.
    /// </summary>
    IEnumerator ShowHint()
    {
        var hintPos = FindHintPosition();
        var hintParent = gridSquareArray[(int)hintPos.x, (int)hintPos.y].boxGo;

        var hint = isVertical ? verticalHint : horizontalHint;

        if(hint!= null)
        {
            var hintTransform = hint.transform;
            hintTransform.parent = hintParent.transform;
            hintTransform.localPosition = Vector3.forward * 2.0f;
            hintTransform.position += new Vector3(hintOffset.x, hintOffset.y);
        }


        isHintOn = true;

        yield return new WaitForSeconds(hintDuration);

        lastInputTime = Time.timeSinceLevelLoad;
        isHintOn = false;

        if(hint != null)
        {
            var hintTransform = hint.transform;
            hintTransform.parent = null;
            // The marker is detached and parked far away rather than destroyed, so it can be shown
            // again.
            hintTransform.localPosition = Vector3.one * 5000f;
        }
    }

    /// <summary>
    /// The board's undo: the two boxes of the last swap go back to the squares they left, if both
    /// still exist, are at rest and each left the square the other holds now. A pair that can
    /// never be undone is dropped.
    /// </summary>
    internal void MakeUndo()
    {
        if (swapPairList == null || swapPairList.Count == 0) return;

        var swapPair = swapPairList[swapPairList.Count - 1];
        if (swapPair.boxArray[0] == null || swapPair.boxArray[1] == null)
        {
            swapPairList.Remove(swapPair);
            return;
        }

        var firstBox = swapPair.boxArray[0].GetComponent<BoxGameObject>();
        var secondBox = swapPair.boxArray[1].GetComponent<BoxGameObject>();

        // Moving boxes keep the pair for a later undo.
        if (firstBox.isMoving || secondBox.isMoving) return;

        swapPairList.Remove(swapPair);

        var firstGrid = firstBox.previousGrid;
        var secondGrid = secondBox.previousGrid;
        if (firstGrid == null || secondGrid == null || firstGrid != secondBox.grid || secondGrid != firstBox.grid) return;

        firstBox.grid.RemoveBox(false);
        secondBox.grid.RemoveBox(false);

        // Each box returns to the square it left, its previousGrid, and animates there.
        firstGrid.AddBox(firstBox.gameObject);
        secondGrid.AddBox(secondBox.gameObject);

        firstBox.MoveToGrid(true);
        secondBox.MoveToGrid(true);
    }

    /// <summary>
    /// Turns a grid position into a world position. x centres the columns on 0: with a width of
    /// 0.88, column 3 of 7 lands at 0 and column 0 at -2.64. z is taken from the box prefab.
    /// </summary>
    Vector3 GridToWorldCoordinates(int row, int col)
    {
        var xCoordinate = boxWidth * (col - playableColCount / 2f + 0.5f);
        var yCoordinate = boxHeight * (row + hintDuration) - 0.42f /* offset*/;

        var zCoordinate = boxPrefab.transform.position.z;

        return new Vector3(xCoordinate, yCoordinate, zCoordinate);
    }

    /// <summary>
    /// Adds to the round's coin count and shows the new count on coinText.
    /// </summary>
    void AddCoins(int coins)
    {
        currentCoins += coins;

        coinText.text = "Para : " + currentCoins;
    }

    /// <summary>
    /// Adds to the score; the label shows it truncated toward zero.
    /// </summary>
    void AddScore(float amount)
    {
        score += amount;

        scoreText.text = "SCORE: " + (int)score;
    }

    /// <summary>
    /// Splits the playable area evenly. With the defaults, 6.16 wide over 7 columns gives 0.88, so
    /// the sizes come out unchanged and spawned boxes get a scale of 88 by 90.
    /// </summary>
    void CalculateBoxScale()
    {
        boxWidth =    playableAreaWidth  / playableColCount;
        boxHeight =   playableAreaHeight / playableRowCount;

        boxScale = new Vector3(boxWidth * boxScaleMultiplier, 
                               boxHeight * boxScaleMultiplier, 
                               boxPrefab.transform.localScale.z);
    }

    /// <summary>
    /// Turns a selection of two boxes into a swap. The pair is recorded and attached to both boxes
    /// before any rule is checked, and the selection is emptied in every case. The swap starts only
    /// if both boxes are in the playable rows and next to each other. Starting a swap also resets
    /// the combo count and the explosion sound index and counts as input for the hint timer.
    /// </summary>
    void CheckForSwap()
    {
        if (selectedBoxList.Count != 2)
            return;


        if (selectedBoxList[0] == null || selectedBoxList[1] == null)
        {
            selectedBoxList.Clear();
            return;
        }

        var swapPair = new SwapPair(selectedBoxList[0], selectedBoxList[1]);
        swapPairList.Add(swapPair);

        var grids = new GridSquare[2];

        grids[0] = selectedBoxList[0].GetComponent<BoxGameObject>().grid;
        grids[1] = selectedBoxList[1].GetComponent<BoxGameObject>().grid;

        grids[0].boxScript.swapPair = swapPair;
        grids[1].boxScript.swapPair = swapPair;

        selectedBoxList.Clear();

        if (grids[0].row >= playableRowCount || grids[1].row >= playableRowCount)
            return;

        // adjacentGridSquareDict holds only the squares directly above, below, left and right, so
        // a diagonal selection is not swapped.
        if (!grids[1].adjacentGridSquareDict.ContainsValue(grids[0])) return;

        lastInputTime = Time.timeSinceLevelLoad;
        comboCount = 0;

        StartCoroutine(SwapBoxes(swapPairList[swapPairList.Count - 1]));

        explosionCount = 0;

    }

    /// <summary>
    /// Spawns the blast effect, adds a particle effect when isParticle is true, and parents the
    /// blast to gameArea.
    /// </summary>
    void CreateExplosionAt(Vector3 position, bool isParticle)
    {
        var explosion = Instantiate(explosionObject, position, Quaternion.identity) as GameObject;
        if (isParticle)
        {
            Instantiate(explosionParticle, position, Quaternion.identity);
        }

        if (explosion == null)
            return;

        explosion.transform.parent = gameArea;
    }

    /// <summary>
    /// Refills empty squares in the rows above the board. It first copies the types of the whole
    /// grid into boxTypeArray, with None for empty squares. Then, for each empty square from row
    /// playableRowCount up, it rolls a type, writes it into the snapshot and rolls again while that
    /// type would form a line there. The new box is spawned and starts to fall.
    /// </summary>
    public void FillBackupGrid()
    {
        for (int row = 0; row < defaultRowCount; row++)
            for (int col = 0; col < defaultColCount; col++)
                boxTypeArray[row, col] = gridSquareArray[row, col].gridState == GridState.Empty ? BoxType.None : gridSquareArray[row, col].boxScript.boxType;

        // Only rows from playableRowCount upward are filled here; squares inside the board are
        // filled by boxes falling from these rows.
        for (int row = playableRowCount; row < defaultRowCount; row++)
        {
            for (int col = 0; col < playableColCount; col++)
            {
                if(gridSquareArray[row,col].gridState != GridState.Empty)
                    continue;
                
                BoxType randomBoxType;

                // Keeps rolling a new type until the check finds no line through this square in
                // boxTypeArray, which holds the board's current types and the new roll.
                do
                {
                    randomBoxType = RandomBoxType(false);
                    boxTypeArray[row, col] = randomBoxType;
                } while (SimulateColorCheck(boxTypeArray, row, col));

                SpawnBox(randomBoxType, gridSquareArray[row, col]);
            }
        }
    }

    /// <summary>
    /// Builds the whole 14-by-7 grid. It first rolls every starting type into boxTypeArray so that
    /// no line exists at the start. Next it creates each square with its world position, spawns its
    /// box and marks the rows below playableRowCount as playable. A final pass links each square to
    /// its neighbours and to the squares a star on it would hit.
    /// </summary>
    void InitializeGrid()
    {
        gridSquareArray = new GridSquare[defaultRowCount, defaultColCount];
        boxTypeArray = new BoxType[defaultRowCount, defaultColCount];

        // Starting every cell at None lets SimulateColorCheck step over squares not rolled yet, so
        // each roll is judged only against squares already filled.
        for (int row = 0; row < defaultRowCount; row++)
        {
            for (int col = 0; col < defaultColCount; col++)
            {
                boxTypeArray[row, col] = BoxType.None;
            }
        }

        for (int row = 0; row < defaultRowCount; row++)
        {
            for (int col = 0; col < defaultColCount; col++)
            {
                // Rerolls while the square would complete a line. Example: with Red at [0, 0] and
                // [0, 1], a Red roll at [0, 2] finds two matches to its left and is rolled again.
                do
                {
                    boxTypeArray[row, col] = RandomBoxType(false);
                } while (SimulateColorCheck(boxTypeArray, row, col));
            }
        }

        for (int row = 0; row < defaultRowCount; row++)
        {
            for (int col = 0; col < defaultColCount; col++)
            {
                gridSquareArray[row, col] =
                    new GridSquare(row,col)
                    {
                        worldCoordinates = GridToWorldCoordinates(row, col)
                    };

                SpawnBox(boxTypeArray[row,col],gridSquareArray[row, col]);

                gridSquareArray[row, col].isInPlayableArea = row < playableRowCount ? true : false;
            }
        }

        // The links need every square to exist, so they are built in a separate pass after all
        // squares are created.
        for (int row = 0; row < defaultRowCount; row++)
        {
            for (int col = 0; col < defaultColCount; col++)
            {
                // adjacentGridSquareDict gets all four side neighbours, whether they lie in the
                // board or not. diagonalAdjacentSquareDict gets only neighbours in the playable
                // rows, both the four side ones and the four corner ones, and it is what a flame
                // box hits.
                var gridSquareChildren = gridSquareArray[row, col].adjacentGridSquareDict;
                var gridSquareChildren2 = gridSquareArray[row, col].diagonalAdjacentSquareDict;

                if(row + 1 < defaultRowCount && gridSquareArray[row + 1, col] != null)
                {
                    gridSquareChildren.Add("up",gridSquareArray[row + 1, col]);

                    if (gridSquareArray[row + 1, col].isInPlayableArea)
                        gridSquareChildren2.Add("up",gridSquareArray[row + 1, col]);
                }
                    
                if(row - 1 >= 0 && gridSquareArray[row - 1, col] != null)
                {
                    gridSquareChildren.Add("down", gridSquareArray[row - 1, col]);

                    if (gridSquareArray[row - 1, col].isInPlayableArea)
                        gridSquareChildren2.Add("down", gridSquareArray[row - 1, col]);
                }
                    
                if(col + 1 < defaultColCount && gridSquareArray[row, col + 1] != null)
                {
                    gridSquareChildren.Add("right",gridSquareArray[row, col + 1]);

                    if (gridSquareArray[row, col + 1].isInPlayableArea)
                        gridSquareChildren2.Add("right", gridSquareArray[row, col + 1]);
                }
                    
                if(col - 1 >= 0 && gridSquareArray[row, col - 1] != null)
                {
                    gridSquareChildren.Add("left", gridSquareArray[row, col - 1]);

                    if (gridSquareArray[row, col - 1].isInPlayableArea)
                        gridSquareChildren2.Add("left", gridSquareArray[row, col - 1]);
                }
                    
                if (row + 1 < defaultRowCount && col + 1 < defaultColCount
                    && gridSquareArray[row + 1, col + 1] != null && gridSquareArray[row + 1, col + 1].isInPlayableArea)
                    gridSquareChildren2.Add("upperright", gridSquareArray[row + 1, col + 1]);

                if (row + 1 < defaultRowCount && col - 1 >= 0 &&
                    gridSquareArray[row + 1, col - 1] != null && gridSquareArray[row + 1, col - 1].isInPlayableArea)
                    gridSquareChildren2.Add("upperleft", gridSquareArray[row + 1, col - 1]);

                if (row - 1 >= 0 && col + 1 < defaultColCount &&
                    gridSquareArray[row - 1, col + 1] != null && gridSquareArray[row - 1, col + 1].isInPlayableArea)
                    gridSquareChildren2.Add("lowerright", gridSquareArray[row - 1, col + 1]);

                if (row - 1 >= 0 && col - 1 >= 0
                    && gridSquareArray[row - 1, col - 1] != null && gridSquareArray[row - 1, col - 1].isInPlayableArea)
                    gridSquareChildren2.Add("lowerleft", gridSquareArray[row - 1, col - 1]);

                // Along each of four directions, a star hits the squares out to an edge. "up"
                // stops below playableRowCount, "down" runs to row 0, and "left" and "right" stop
                // at the sides within playableColCount.
                var starLines = new Dictionary<String, List<GridSquare>>
                                    {
                                        {"up", new List<GridSquare>()},
                                        {"down", new List<GridSquare>()},
                                        {"right", new List<GridSquare>()},
                                        {"left", new List<GridSquare>()}
                                    };

                for (int i = row + 1; i < playableRowCount; i++)
                {
                    starLines["up"].Add(gridSquareArray[i, col]);
                }

                for (int i = row - 1; i >= 0; i--)
                {
                    starLines["down"].Add(gridSquareArray[i, col]);
                }

                for (int i = col + 1; i < playableColCount; i++)
                {
                    starLines["right"].Add(gridSquareArray[row, i]);
                }

                for (int i = col - 1; i >= 0; i--)
                {
                    starLines["left"].Add(gridSquareArray[row, i]);
                }

                gridSquareArray[row, col].starAxesDict = starLines;
            }
        }
    }

    /// <summary>
    /// Explodes every box of one type on the board. It creates one explosion per box and a ribbon
    /// from the source to each, and starts StartExplosions after 0.25 seconds, the time the ribbons
    /// take to reach their targets.
    /// </summary>
    void HyperCubeExplosion(BoxType boxType, Vector3 sourcePosition)
    {
        if (Settings.IsSound())
        {
            hyperExplosionAudio.Play();
        }

        var targets = BoxesOfType(boxType);

        var explosionList =
            targets.Select(
                box =>
                    new Explosion(box.grid, TriggerType.Hyper))
                .ToList();

        SpawnRibbons(explosionList, sourcePosition, boxType);

        triggeredExplosionList.AddRange(explosionList);

        StartCoroutine(StartExplosions(0.25f,true));
    }

    /// <summary>
    /// Creates one line per target, starting one unit along -z from the source, colored after the
    /// box type, and grows each line to its target over 0.25 seconds.
    /// </summary>
    void SpawnRibbons(List<Explosion> explosions, Vector3 sourcePosition, BoxType ribbonType)
    {
        var count = explosions.Count;
        var ribbons = new LineRenderer[count];

        for (var i = 0; i < count; i++)
        {
            var ribbonGo = Instantiate(ribbonLineRendererPrefab) as GameObject;

            var ribbon = ribbonGo.GetComponent<LineRenderer>();

            ribbons[i] = ribbon;

            ribbon.SetPosition(0, sourcePosition + -Vector3.forward);

            StartCoroutine(MoveLineRendererToTarget(ribbon, sourcePosition + -Vector3.forward, 
                                                    explosions[i].targetGrid.worldCoordinates + -Vector3.forward, 
                                                    0.25f));

            // Adding this takes 0.25 off the alpha, so each ribbon is drawn at three quarters of
            // its type color's opacity.
            Color randColor = new Color(0f, 0f, 0f, -0.25f);

            switch (ribbonType)
            {
                case BoxType.Red:
                    ribbon.SetColors(Color.red + randColor, Color.red + randColor);
                    break;
                case BoxType.Yellow:
                    ribbon.SetColors(Color.yellow + randColor, Color.yellow + randColor);
                    break;
                case BoxType.Blue:
                    ribbon.SetColors(Color.blue + randColor, Color.blue + randColor);
                    break;
                case BoxType.Green:
                    ribbon.SetColors(Color.green + randColor, Color.green + randColor);
                    break;
                case BoxType.Teal:
                    ribbon.SetColors(Color.cyan + randColor, Color.cyan + randColor);
                    break;
                case BoxType.Purple:
                    ribbon.SetColors(Color.magenta + randColor, Color.magenta + randColor);
                    break;
                case BoxType.Gray:
                    ribbon.SetColors(Color.grey + randColor, Color.grey + randColor);
                    break;
            }

            var floatingLabel = ribbonGo.GetComponent<FloatingLabel>();
            // 0.35 seconds is longer than the 0.25 seconds the ribbon takes to reach its target.
            floatingLabel.destroyDelay = 0.35f;
        }
    }

    /// <summary>
    /// Moves a line's end point from source to target over timeToMove seconds. Vector3.Lerp clamps
    /// step to 1, so once step passes 1 the point equals the target exactly and the loop ends. At
    /// 60 frames per second, 0.25 seconds takes about 15 frames.
    /// </summary>
    IEnumerator MoveLineRendererToTarget(LineRenderer lineRenderer, Vector3 sourcePosition, Vector3 targetPosition,
                                         float timeToMove)
    {
        var step = 0f;
        while (true)
        {
            step += Time.deltaTime / timeToMove;
            var currentPosition = Vector3.Lerp(sourcePosition, targetPosition, step);
            lineRenderer.SetPosition(1, currentPosition);

            if (currentPosition == targetPosition)
                break;

            yield return null;
        }
    }

    /// <summary>
    /// Resets the round and builds a new board. The box size and scale must be set before
    /// InitializeGrid, because it uses boxScale for spawned boxes and boxWidth to position squares.
    /// </summary>
    void NewGame()
    {
        scoreIncrease             = defaultScoreIncrease;
        selectedBoxList           = new List<GameObject>();
        swapPairList              = new List<SwapPair>();
        currentDifficultyLevel    = defaultDifficultyLevel;
        boxWidth                  = defaultBoxWidth;
        boxHeight                 = defaultBoxHeight;
        
        // With the defaults, the playable area is 7 times 0.88 = 6.16 wide and 7 times 0.9 = 6.3
        // high.
        playableAreaWidth  = defaultPlayableColCount *  boxWidth;
        playableAreaHeight = defaultPlayableRowCount *  boxHeight;

        scoreText                 = scoreTextGo.GetComponent<UILabel>();
        scoreText.text            = "SCORE: 0";

        coinText                  = coinTextGo.GetComponent<TextMesh>();

        remainingTime             = gameDuration;
        previousRemainingTime     = remainingTime;
        timeText                  = timeTextGo.GetComponent<UILabel>();
        
        CalculateBoxScale();
        InitializeGrid();
    }

    /// <summary>
    /// Gives a box a special type and the matching look. A flame turns on the box's fitil child. A
    /// star or hyper cube is a prefab instance placed at the prefab's own offset from the box and
    /// parented to it. Setting None on a star destroys its star child, and setting None on a hyper
    /// cube removes the box from its square; a flame set to None is left as it is.
    /// </summary>
    void SetSpecialType(BoxGameObject box, SpecialBoxType specialType)
    {
        var boxTransform = box.transform;

        switch (specialType)
        {
            case SpecialBoxType.Flame:
                box.GetComponent<BoxGameObject>().fitil.SetActive(true);
                box.specialType = specialType;
                break;

            case SpecialBoxType.Star:
                var starPrefabTransform = specialStarPrefab.transform;
                var star = Instantiate(specialStarPrefab,
                                       (boxTransform.position + starPrefabTransform.position),
                                        starPrefabTransform.rotation)
                                        as GameObject;
                if (star != null)
                {
                    star.transform.parent = boxTransform;

                }
                box.specialType = specialType;
                break;

            case SpecialBoxType.Hyper:
                var hyperPrefabTransform = specialHyperPrefab.transform;
                var hyperCube = Instantiate(specialHyperPrefab,
                                            (boxTransform.position + hyperPrefabTransform.position),
                                            hyperPrefabTransform.rotation)
                                            as GameObject;
                if (hyperCube != null)
                {
                    hyperCube.transform.parent = boxTransform;

                }
                box.specialType = specialType;
                break;

            case SpecialBoxType.None:
                switch (box.specialType)
                {
                    case SpecialBoxType.Star:
                        box.specialType = specialType;
                        // Instantiate names copies with "(Clone)" appended, which is how the star
                        // child is found here.
                        Destroy(boxTransform.FindChild("Special_Star(Clone)").gameObject);
                        break;
                    case SpecialBoxType.Hyper:
                        box.specialType = specialType;
                        box.grid.RemoveBox(true);
                        break;

                }
                break;
        }
    }

    /// <summary>
    /// Creates a box of one type on a square. The box is instantiated 10 units up, turned 180
    /// degrees about y, given the material whose index equals the type's value, scaled, placed on
    /// the square and sent falling. About one box in 50 becomes a bonus-time box, since only rolls
    /// of 98 and 99 out of 0 to 99 pass.
    /// </summary>
    void SpawnBox(BoxType spawnedBoxType, GridSquare targetGrid)
    {
        var newBox = Instantiate(boxPrefab, Vector3.up * 10, Quaternion.Euler(0, 180, 0)) as GameObject;
        // boxMaterialArray has to be ordered like the BoxType values.
        newBox.renderer.materials = new[]{boxMaterialArray[(int)spawnedBoxType]};

        var newBoxTransform = newBox.transform;
        newBoxTransform.parent = gameArea;
        newBoxTransform.localScale = boxScale;
        targetGrid.AddBox(newBox);

        targetGrid.boxScript.boxType = spawnedBoxType;
        targetGrid.boxScript.FallToGrid();

        if (UnityEngine.Random.Range(0, coinChance) > 97)
        {
            targetGrid.boxScript.specialType = SpecialBoxType.BonusTime;
            targetGrid.boxScript.bonusTime.SetActive(true);

            Debug.Log("Bonus time box spawned");
        }
        else
        {
            // Ordinary boxes have the bonus marker turned off explicitly.
            targetGrid.boxScript.bonusTime.SetActive(false);
        }     
    }

    /// <summary>
    /// Drops a random number of coin objects at a position, at the coin prefab's depth, and adds
    /// that many to the coin count. Random.Range with int bounds excludes the maximum, so 2 to 4
    /// coins are dropped.
    /// </summary>
    void SpawnCoins(Vector3 position)
    {
        if (UnityEngine.Random.Range(0, coinChance) > coinChance)
            return;

        position = new Vector3(position.x, position.y, coin.transform.position.z);
        
        int spawnedCoins = UnityEngine.Random.Range(minCoinAmount, maxCoinAmount);

        for (int i = 0; i < spawnedCoins; ++i)
        {
            Instantiate(coin, position, coin.transform.rotation);
        }

        AddCoins(spawnedCoins);
    }

    /// <summary>
    /// Exchanges two values through references; the trial swaps use it on cells of simulationGrid.
    /// </summary>
    void Swap<T>(ref T first, ref T second)
    {
        T temp = first;
        first = second;
        second = temp;
    }

    /// <summary>
    /// Animates the end-of-round coin payout. It shows the previous total, waits half the delay,
    /// starts the coin pool with one coin per 20 points and allows speed-up. After the other half
    /// of the delay, and once the pool reports it can count, it shows the previous total plus the
    /// recycled coins each frame until all target coins are recycled. Finally it ends the speed-up
    /// and restores normal time.
    /// </summary>
    internal IEnumerator CountCoins(int previousCoins, float delay)
    {
        coinsLabel.text = ("TOTAL COINS: " + previousCoins);

        // One coin per 20 points, rounded down: a score of 250 gives 12 coins, and below 20 points
        // the count-up is skipped.
        var coinCount = (int)(score * 0.05f);

        if (coinCount <= 0) yield break;

        yield return new WaitForSeconds(delay / 2f);

        cachedCoinPool.SetActive(true);
        cachedCoinPool.GetComponent<CachedCoinPool>().Play(coinCount);
        canSpeedUp = true;
        yield return new WaitForSeconds(delay / 2f);

        while (!cachedCoinPool.GetComponent<CachedCoinPool>().canCountCoins) yield return null;

        coinsLabel.animation.Play("animCoinLabelIncrease");

        var interval = 2f / coinCount;

        var tempCoins = previousCoins;
        do
        {
            coinsLabel.text = ("TOTAL COINS: " + (tempCoins + cachedCoinPool.GetComponent<CachedCoinPool>().recycledCoinCount));
            yield return null;
            
        } while (cachedCoinPool.GetComponent<CachedCoinPool>().recycledCoinCount != cachedCoinPool.GetComponent<CachedCoinPool>().targetCoinCount);
        coinsLabel.text = ("TOTAL COINS: " + (tempCoins + cachedCoinPool.GetComponent<CachedCoinPool>().recycledCoinCount));

        coinsLabel.animation.Play("animCoinLabelDecrease");
        canSpeedUp = false;
        Time.timeScale = 1f;
    }

    

    /// <summary>
    /// Publishes the instance, builds the first board and colors the combo bar for X1, which is
    /// red.
    /// </summary>
    void Start()
    {
        instance = this;
        NewGame();

        if (comboBarMultiplier <= colorArray.Length)
        {
            xpFilledSprite.color = colorArray[comboBarMultiplier - 1];
            starRendenderer.material.color = colorArray[comboBarMultiplier - 1];
        }
    }

    internal bool IsGoalMet()
    {
        return score >= goalScore;
    }

    /// <summary>
    /// Moves to the next goal, with a shorter round and a higher score target. GetExponential with
    /// inverse and 4 gives about 0.8 times the duration, rounded up, with a floor of 10 seconds, so
    /// 121 becomes 97 and then 78. Without inverse and with 2 it doubles the target, so 150 becomes
    /// 300.
    /// </summary>
    void SetNewGoal()
    {
        goalNumber++;

        remainingTime = (GetExponential(gameDuration, 4, true)) >= 10 ? GetExponential(gameDuration, 4, true) : 10;
        gameDuration = remainingTime;
        goalScore = (int) GetExponential(goalScore, 2);
        goalHeaderLabel.text = "GOAL #" + goalNumber;
        goalDescriptionLabel.text = "SCORE " + goalScore + " POINTS IN " + remainingTime + " SECONDS TO PROCEED";

        goalPanel.SetActive(true);
    }

    

    /// <summary>
    /// Computes x squared over x plus or minus x divided by modifier, rounded up. That simplifies
    /// to x times modifier over (modifier + 1) when inverse is set, and x times modifier over
    /// (modifier - 1) otherwise.
    /// </summary>
    float GetExponential(float x, int modifier, bool inverse = false)
    {
        if (inverse)
        {
            return Mathf.Ceil(Mathf.Pow(x, 2) / (x + (x / modifier)));
        }

        return Mathf.Ceil(Mathf.Pow(x, 2) / (x - (x / modifier)));
    }

   

    /// <summary>
    /// Runs each frame: the coin speed-up, the idle hint timer, the low-time warning, and the
    /// countdown with the combo bar. When time runs out outside the Game scene, it also starts the
    /// next goal or ends the round.
    /// </summary>
    void Update()
    {
        // During the coin count-up, holding the mouse button runs the game at five times normal
        // speed.
        if (canSpeedUp)
        {
            if (Input.GetMouseButton(0))
            {
                Time.timeScale = 5;
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        if (!isGameOver)
        {
            hintTimer += Time.deltaTime;

            // A hint starts once 5 seconds pass without a swap or hint; isHintOn prevents a second
            // hint while the first is shown.
            if (!isHintOn && hintTimer >= lastInputTime + hintDelay)
            {
                StartCoroutine(ShowHint());
                Debug.Log("Hint time! " + Time.timeSinceLevelLoad);
            }
        }

        // The warning runs during the last 11 seconds and is rewound and hidden at 0.
        if (remainingTime <= 11f && remainingTime > 0f)
        {
            timeText.animation.Play();
            canvas.SetActive(true);
        }
        else if (remainingTime <= 0)
        {
            StartCoroutine(ResetAnimation(timeText.animation));
            canvas.SetActive(false);
        }

        // A board that is over (a finished puzzle level) keeps its time.
        if (remainingTime > 0f && !isGameOver)
        {
            // The combo bar drains only while the clock runs.
            UpdateComboBar();

            remainingTime -= Time.deltaTime;

            // The labels update only when the whole second changes: going from 60.02 to 59.99
            // shows 00:59. previousRemainingTime keeps only the whole part.
            if ((int)previousRemainingTime != (int)remainingTime)
            {
                previousRemainingTime = (int)remainingTime;

                var visualTime = TimeSpan.FromSeconds(remainingTime);

                var niceTime = string.Format("{0:00}:{1:00}", visualTime.Minutes, visualTime.Seconds);

                timeText.text = niceTime;

                // The bar shows the share of time left: 30 of 121 seconds gives about 0.25.
                timeFilledSprite.fillAmount = remainingTime / gameDuration;
            }
        }
        // In scene Game the puzzle level (GameScript) ends the board instead.
        else if (Application.loadedLevelName != "Game")
        {

            // When time runs out with the goal met, a new goal gives more time and the game goes
            // on. Otherwise isGameOver makes this block run only once. It records the high
            // score of its mode (ArcadeScene's round is the arcade one), pays out coins and shows
            // the overlay.
            if (!isGameOver && IsGoalMet())
            {
                // SetNewGoal raises remainingTime above 0, so the next frames count down again.
                SetNewGoal();
            }
            else if (!isGameOver)
            {
                var mode = Application.loadedLevelName == "ArcadeScene" ? Highscore.ScoreMode.Arcade : Highscore.ScoreMode.Action;
                scoreLabel.text = "SCORE: " + score;
                if (score > Highscore.GetHighScore(mode))
                {
                    highScoreMadeLabel.SetActive(true);
                    highScoreMadeLabel.animation.Play();
                }

                Highscore.SetScore(score, mode);
                highScoreLabel.text = "HIGHSCORE: " + Highscore.GetHighScore(mode);
                Debug.Log(score);
                Debug.Log(Highscore.GetHighScore(mode));

                // The previous total is read before AddCoins adds this round's coins, so the label
                // counts up from the old total.
                StartCoroutine(CountCoins(PlayerInventory.Instance.CoinCount, 0.75f));
                // Same rate as CountCoins: one coin per 20 points.
                PlayerInventory.Instance.AddCoins((int)(score * 0.05f));
                gameOverOverlay.Play();

                isGameOver = true;

                #region Send to Top List
                TopListScript.instance.SendScore(score.ToString(), mode == Highscore.ScoreMode.Arcade ? "arcade" : "action", FacebookSceneClient.playerName);
                #endregion

                Debug.Log("game over");
                Interstitials.showAd();

            }

        }

        // Pressing the Menu key or A logs how many boxes are still falling.
        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.A))
        {
            Debug.Log(movingBoxList.Count);
        }
    }

}
