using UnityEngine;

/// <summary>
/// The arcade game in ArcadeScene, beside the board and ArcadeGameButton: its score and undo.
/// </summary>
public class ArcadeGameScript : MonoBehaviour
{
    public static ArcadeGameScript instance;

    /// <summary>
    /// The board's score.
    /// </summary>
    internal float score
    {
        get { return GridManager.instance.score; }
    }

    private void Awake()
    {
        instance = this;
    }

    public void MakeUndo()
    {
        GridManager.instance.MakeUndo();
    }
}
