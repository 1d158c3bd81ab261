using UnityEngine;
using System.Collections;
using AssemblyCSharp;

/// <summary>
/// BoxGameObject controls the part of each box on the board.
/// </summary>
public class BoxGameObject : MonoBehaviour {

	/*-----------------------------------
	 * Public Variables
	 * ---------------------------------*/

	/// <summary>
	/// The grid square this box is on.
	/// </summary>
	public GridSquare grid;

	/// <summary>
	/// The grid square this box was on in last move. Used when undoing moves.
	/// </summary>
	public GridSquare previousGrid;

	/// <summary>
	/// The type of this box.
	/// </summary>
	public BoxType boxType;

	/// <summary>
	/// The special type of this box.
	/// </summary>
	public SpecialBoxType specialType;
	
	/// <summary>
	/// Whether the box is selected by the player.
	/// </summary>
	public bool isSelected;

	/// <summary>
	/// Whether the box is moving on the board, or it is static.
	/// </summary>
	public bool isMoving;

	/// <summary>
	/// The swap pair of this box.
	/// </summary>
	public SwapPair swapPair;
	
	public Vector2 gridCoords;

	/// <summary>
	/// The "bonus time" object of this box.
	/// </summary>
	public GameObject bonusTime;


	/*-----------------------------------
	 * Private Variables
	 * ---------------------------------*/

	/// <summary>
	/// Reference to the GridManager.
	/// </summary>
	private GridManager gridManager;

	/// <summary>
	/// The moving direction of the box.
	/// </summary>
	private Vector3 direction;

	/// <summary>
	/// The moving velocity of the box.
	/// </summary>
	private Vector3 velocity;
	
	/// <summary>
	/// Transform reference of this box's gameobject.
	/// </summary>
	private Transform boxTransform;
	
	/// <summary>
	/// Gameobject of this box.
	/// </summary>
	private GameObject boxGameObject;

	/// <summary>
	/// Reference to the main camera.
	/// </summary>
	private Camera currentCam;

	/// <summary>
	/// The wick of the box containing bomb.
	/// </summary>
	public GameObject fitil;
		
	
	/// <summary>
	/// Moves this box to the assigned grid square.
	/// </summary>
	public void MoveToGrid(bool isAnimated)
	{
		// Boxes in playable rows go on layer 8 and rows at or above playableRowCount on layer 9.
		// This is set before moving so the layer matches the destination square.
		SetLayerRecursively(boxGameObject, grid.row < gridManager.playableRowCount ? 8 : 9);

		if(isAnimated)
		{
			// Set before the tween starts so Update ignores clicks on this box until it settles.
			isMoving = true;
			
			Hashtable hash = new Hashtable();
			hash.Add("name", "boxmove");
			hash.Add("position", grid.worldCoordinates);
			hash.Add("time",0.15f);
			hash.Add("easetype", iTween.EaseType.linear);
			// iTween calls this by name on the tweened object, so renaming OnMovementComplete
			// silently breaks settling.
			hash.Add("oncomplete", "OnMovementComplete");
			iTween.MoveTo(boxGameObject, hash);
	
			// The square stays Moving until OnMovementComplete marks it Occupied.
			grid.gridState = GridState.Moving;
		}
		else
		{
			// The instant path settles right away. isMoving is still false here, so the box is
			// never removed from the moving list.
			OnMovementComplete();
		}
	}
	
	
	/// <summary>
	/// Like the animated MoveToGrid but always tweened and twice as slow: 0.3 s against 0.15 s.
	/// </summary>
	public void FallToGrid()
	{
		// Stop any running tween on this box.
		iTween.Stop(this.gameObject);
		
		SetLayerRecursively(boxGameObject, grid.row < gridManager.playableRowCount ? 8 : 9);
		
		isMoving = true;
		
		Hashtable hash = new Hashtable();
		hash.Add("name", "boxmove");
		hash.Add("position", grid.worldCoordinates);
		hash.Add("time",0.3f);
		hash.Add("easetype", iTween.EaseType.linear);
		hash.Add("oncomplete", "OnMovementComplete");
		iTween.MoveTo(boxGameObject, hash);
		grid.gridState = GridState.Moving;
	}

	/// <summary>
	/// Called when movement is complete. Assigns new position and status of the box.
	/// </summary>
	void OnMovementComplete() {
		// Only boxes that were tweening and are not in a swap pair leave the moving list here.
		if(isMoving && swapPair == null)
		{
			gridManager.RemoveFromMovingList(this);
		}
		
		isMoving = false;
		// Snaps to the exact square so the final position never depends on where the tween
		// stopped.
		boxTransform.position = grid.worldCoordinates;
		grid.gridState = GridState.Occupied;

		// If no other box is moving, check if board status has changed.
		if(!gridManager.IsAnyMoving())
		{
			// Runs once, when the last moving box settles, rather than once per box.
			gridManager.CheckAllColors();
		}
	}

	/// <summary>
	/// Initializes this box.
	/// </summary>
	void Awake()
	{ 
		boxTransform = transform;
		boxGameObject = gameObject;
		gridManager = GameObject.FindWithTag("GridManager").GetComponent<GridManager>();
		isSelected = false;
		previousGrid = grid;
		currentCam = GameObject.FindWithTag("Camera").camera;
		
	}

	/// <summary>
	/// Set layer of this box and its children to the given layer.
	/// </summary>
	/// <param name="go">This gameObject.</param>
	/// <param name="targetLayer">Target layer number.</param>
	void SetLayerRecursively(GameObject go, int targetLayer)
	{
		go.layer = targetLayer;
		// Only direct children change layer; deeper descendants keep their own.
		foreach(Transform child in go.transform) child.gameObject.layer = targetLayer;
	}
	
	/// <summary>
	/// Unity's Start() function. 
	/// </summary>
	void Start () 
	{
		// Requires a child named "Fitil"; without it Find returns null and this throws. The wick
		// starts hidden.
		fitil = transform.Find("Fitil").gameObject;
		fitil.SetActive(false);
	}
	
	

	/// <summary>
	/// Unity's Update() function. Part of game's main loop. 
	/// Called once per frame.
	/// </summary>
	void Update () {
		
		// Do not allow input if game over.
		if(GridManager.instance.isGameOver) return;

		// Check if player clicks this box.
		if(!isMoving && Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = currentCam.ScreenPointToRay(Input.mousePosition);

			// Every box runs this for the same click; each one decides its own selection.
			if (Physics.Raycast(ray, out hit) && hit.transform.tag == "Box") {
				
				// Box clicked is this box's gameobject.
				if(hit.transform == boxTransform)
				{
					isSelected = true;
				}
				else if(!grid.adjacentGridSquareDict.ContainsValue(hit.transform.GetComponent<BoxGameObject>().grid))
				{
					// Clicking a neighbour keeps this box selected, while clicking any other box
					// clears it.
					isSelected = false;
				}
				
				if(isSelected)
					gridManager.AddSelectedBox(boxGameObject);
				else
					gridManager.RemoveSelectedBox(boxGameObject);
			}
		}
		
		
		// Handle multiple boxes selection by dragging input
		if(isSelected && Input.GetMouseButton(0))
		{
			
			
			Vector3 dragPosition =  currentCam.ScreenToWorldPoint (Input.mousePosition);

			// Check drag direction

			// Drag Up
			if(dragPosition.y - boxTransform.position.y >= gridManager.boxHeight * 0.5f)
			{
				gridManager.AddSelectedBox(grid.adjacentGridSquareDict["up"].boxGo);
			}

			// Drag Down
			if(dragPosition.y - boxTransform.position.y <= -gridManager.boxHeight * 0.5f)
			{
				gridManager.AddSelectedBox(grid.adjacentGridSquareDict["down"].boxGo);
			}

			// Drag Left
			if(dragPosition.x - boxTransform.position.x <= -gridManager.boxWidth * 0.5f)
			{
				gridManager.AddSelectedBox(grid.adjacentGridSquareDict["left"].boxGo);
			}

			// Drag Right
			if(dragPosition.x - boxTransform.position.x >= gridManager.boxWidth * 0.5f)
			{
				gridManager.AddSelectedBox(grid.adjacentGridSquareDict["right"].boxGo);
			}
		}
	}
	
}
