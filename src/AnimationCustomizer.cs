using UnityEngine;

//  <summary>
//  Used to prevent animations from looking like synchronized swimming.
//  </summary>

[RequireComponent(typeof(Animation))]
internal sealed class AnimationCustomizer : MonoBehaviour
{
    public bool randomizeAtStart = false;

    private Animation thisAnimation;

    private void Awake()
    {
        Initialize();
    }

    private void Start()
    {
        if (randomizeAtStart)
        {
            // Runs in Start rather than Awake so the clip is fetched in Awake first.
            RandomizeAtStart();
        }
    }

    private void Initialize()
    {
        thisAnimation = GetComponent<Animation>();
    }

    private void RandomizeAtStart()
    {
        //Have to specifcy the name inside of the clip to get the animation name inside of a clip.
        //Wish unity could do this automatically.
        thisAnimation[thisAnimation.clip.name].time = Random.Range(0, thisAnimation[thisAnimation.clip.name].length);
        // A speed from 0.9 to 1.5 combined with a random start time keeps copies of the same clip
        // out of step with each other.
        thisAnimation[thisAnimation.clip.name].speed = Random.Range(0.9f, 1.5f);
    }
}
