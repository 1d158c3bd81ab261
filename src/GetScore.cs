public class GetScore : UnityEngine.MonoBehaviour {

	// Use this for initialization
    private void OnEnable()
    {
        // Requests the arcade board again every time this object is enabled.
        TopListScript.instance.GetScore("arcade", 0, TopListScript.instance.activeScope);
	}
}
