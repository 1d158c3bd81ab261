/*
 * Represents one grid cell that tracks its row and column, lookups of neighbouring cells, and at
 * most one box object. AddBox links the box's BoxGameObject script back to this square and marks
 * it Occupied. RemoveBox marks the square Empty and can optionally destroy the box.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp{
	public class GridSquare{
		public bool isInPlayableArea;
		public BoxGameObject boxScript;
		public Dictionary<string, GridSquare> adjacentGridSquareDict;
		public Dictionary<string, GridSquare> diagonalAdjacentSquareDict;
		public Dictionary<string, List<GridSquare>> starAxesDict;
		public GameObject boxGo;
		public GridState gridState;
		public int row;
		public int col;
		public Vector3 worldCoordinates;
		
		public GridSquare(int r, int c){
			row = r;
			col = c;
			adjacentGridSquareDict = new Dictionary<string, GridSquare>();
			diagonalAdjacentSquareDict = new Dictionary<string, GridSquare>();
			starAxesDict = new Dictionary<string, List<GridSquare>>();
		}
		
		public void AddBox(GameObject box){
			boxGo = box;
			boxScript = boxGo.GetComponent<BoxGameObject>();
			boxScript.grid = this;
			gridState = GridState.Occupied;
			// Row goes in x and column in y, so the cell at row 2, column 5 gives (2,5).
			boxScript.gridCoords= new Vector2(row,col);
		}
		
		public void RemoveBox(bool destroyBox){
			// Needs AddBox to have run first, since it dereferences boxScript; (-1,-1) marks the
			// box as off the grid.
			boxScript.gridCoords = new Vector2(-1,-1);
			if (destroyBox){
				Object.Destroy(boxGo);
				boxGo = null;
				gridState = GridState.Empty;
			}
			else {
				boxGo = null;
				gridState = GridState.Empty;
			}
		}
	}
}
