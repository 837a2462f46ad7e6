/*
 * Flips through an array of sprites on a UI2DSprite at framesPerSecond, either looping or stopping
 * on the last frame. Start copies the array into mSpriteList. Update advances frames only between
 * Play and Stop, which also activate and deactivate the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimation : MonoBehaviour 
{
	protected UI2DSprite mSprite;
	protected float mDelta = 0f;
	protected int mIndex = 0;
	public Sprite[] sprites;
	private int frames;
	private bool mIsPlaying = false;

	[HideInInspector][SerializeField] protected int mFPS = 30;
	[HideInInspector][SerializeField] protected string mPrefix = "";
	[HideInInspector][SerializeField] protected bool mLoop = true;
	[HideInInspector][SerializeField] protected bool mSnap = true;
	protected bool mActive = true;
	protected List<Sprite> mSpriteList = new List<Sprite>();
	public int framesPerSecond = 30;
	public bool loop = true;

	void Start()
	{
		RebuildSpriteList();
		frames = mSpriteList.Count;
	}

	void Update()
	{
		PerformAction ();
	}

	/// <summary>
	/// The list stays empty when no UI2DSprite is found or the array is empty, and PerformAction
	/// then does nothing.
	/// </summary>
	public void RebuildSpriteList() 
	{
		if (mSprite == null)
			mSprite = GetComponent<UI2DSprite>();

		mSpriteList.Clear();

		if (mSprite != null && sprites.Length > 0)
		{
			foreach (Sprite spr in sprites)
			{
				mSpriteList.Add(spr);
			}
		}
	}

	public void Reset()
	{
		mIndex = 0;

		if (mSprite != null && mSpriteList.Count > 0)
		{
			mSprite.sprite2D = mSpriteList[mIndex];
		}
	}

	public void Play()
	{
		// Repeated Play calls do nothing until Stop runs. Stop deactivates the object, which also
		// halts Update.
		if (!mIsPlaying) {
			mIsPlaying = true;
			this.gameObject.SetActive (true);
		}
	}
	public void Stop()
	{
		if (mIsPlaying) {
			mIsPlaying = false;
			this.gameObject.SetActive (false);
		}
	}
	public void PerformAction()
	{
		if (mIsPlaying && mSpriteList.Count > 1 && framesPerSecond > 0f)
		{
			// Time accumulates until it passes one frame's length, and the remainder is kept. At
			// 30 fps the rate is about 0.033, so 0.04 seconds gives one step and leaves about
			// 0.007.
			mDelta += RealTime.deltaTime;
			float rate = 1f / framesPerSecond;
			
			// At most one frame advances per Update, even if mDelta covers several frame lengths.
			if (rate < mDelta)
			{
				mDelta = (rate > 0f) ? mDelta - rate : 0f;
				
				if (++mIndex >= mSpriteList.Count)
				{
					if (loop) 
					{
						Reset();
					}
					else
					{
						mIndex = mSpriteList.Count - 1;
					}
				}

				mSprite.sprite2D = mSpriteList[mIndex];
			}
		}
	}

	/// <summary>
	/// The array must be non-empty and a UI2DSprite must be present; otherwise the index 0 access
	/// throws.
	/// </summary>
	public void SetSpriteList(Sprite[] newSpriteList) {
		sprites = newSpriteList;
		RebuildSpriteList();

		mSprite.sprite2D = mSpriteList[0];
	}
}
