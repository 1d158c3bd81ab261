using UnityEngine;

namespace AssemblyCSharp{
	public class SwapPair {
		//an array containing two gameObjects, left and right respectively. empty elements are null
		public GameObject[] boxArray = new GameObject[2];
		
		/// <summary>
		/// Either argument may be null when that side of the swap holds no box.
		/// </summary>
		public SwapPair(GameObject first, GameObject second){
			boxArray[0] = first;
			boxArray[1] = second;
		}
	}
}
