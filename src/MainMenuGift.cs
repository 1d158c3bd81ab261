/*
 * Shows a menu gift with its unlocked or locked texture. The choice comes from the PlayerPrefs key
 * made of the object's name plus "state", which GiftGenerator sets when the gift is won.
 */
using UnityEngine;

public sealed class MainMenuGift:MonoBehaviour
{
    public int price;
    public Texture2D unlockedTexture, lockedTexture;
    public string description = "Some Toy";
	private Renderer thisRenderer;

	private bool isUnlocked;

	internal bool IsUnlocked
	{
		get
		{
			return isUnlocked;
		}
		set
		{
			this.isUnlocked = value;
		}
	}

    private void OnEnable()
    {
        Initialize();
        LoadState();
		RefreshState();
    }

    private void Initialize()
    {
		thisRenderer = this.renderer;
    }
	
	internal void LoadState()
	{		
        IsUnlocked = PlayerPrefs.GetInt(gameObject.name + "state", 0) == 1;
	}
	
    internal void RefreshState()
    {
        if (IsUnlocked)
        {
            Unlock();
        }
        else
        {
			Lock();
        }
    }

	/// <summary>
	/// Only swaps the texture; it changes neither IsUnlocked nor the stored state.
	/// </summary>
	internal void Unlock()
	{
		thisRenderer.material.mainTexture = unlockedTexture;
	}
	
	private void Lock()
	{
		thisRenderer.material.mainTexture = lockedTexture;
	}
}
