using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// A class containing data about an explosion.
	/// </summary>
	public class Explosion
	{
		/// <summary>
		/// The constructor never sets this, so it starts false.
		/// </summary>
		public bool isPlaying;

		/// <summary>
		/// The target grid.
		/// </summary>
		public GridSquare targetGrid;

		/// <summary>
		/// The type of trigerring special box.
		/// </summary>
		public TriggerType triggerType;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="explosionGrid">Target grid.</param>
		/// <param name="type">Type of trigerring special box.</param>
		public Explosion(GridSquare explosionGrid, TriggerType type)
		{
			targetGrid = explosionGrid;
			triggerType = type;
		}
	}
}
