/*
 * Loads a sandwich-stacking level and spawns its falling ingredients. FetchAttributes lets the
 * current mystery's SandwichTowerMinigameData override the tuning values and the level folder, and
 * LoadIngredients then loads the background sprites and the ingredient prefabs, moving prefabs
 * with an ObstacleIngredient into a separate obstacle pool. SpawnIngredient then draws from the
 * ingredient and obstacle pools, using a countdown to decide when the next one is an obstacle.
 * Update widens the random drop zone over time, so later spawns scatter further sideways.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SandwichTowerLoader : ObjectLoader
{
	#region Private Fields

	

	[Header("Backgrounds")]
	[SerializeField]
	public SpriteRenderer m_Background;
	[SerializeField]
	public SpriteRenderer m_TilingBackground;
	[SerializeField]
	public SpriteRenderer m_AccessoryBackground;
	/// <summary>
	/// Counts every spawn, ingredient or obstacle, and sets the depth of each new one.
	/// </summary>
	private int m_NumberOfLoadedIngredients;


	[Header("Loader Attributes")]
	private float m_MaxDropZoneWidth = 3.5f;
	[SerializeField]
	private float m_TimeInSeconds = 30;
	[SerializeField]
	private float m_DropZoneWidth = 0.5f;
	[SerializeField]
	private float m_DropZoneWidthIncreasePerMinute = 1;
	[SerializeField]
	private float m_TimeBetweenSpawns = 3;
	[SerializeField]
	private float m_SnapXDistance = 0.5f;
	[SerializeField]
	private float m_CollapseVelocity = 0.5f;

	[Header("Obstacle Attributes")]
	[SerializeField]
	private int m_ObstacleSpawnIntervalMin = 4;
	[SerializeField]
	private int m_ObstacleSpawnIntervalMax = 8;
	/// <summary>
	/// Counts down the spawns left until the next obstacle; when it reaches zero an obstacle is
	/// spawned and the count is redrawn.
	/// </summary>
	private int m_ObstacleSpawnInterval = 5;
	[SerializeField]
	private int m_NumberOfIngredientsDestroyedByObstacle = 3;

	[Header("Camera Attributes")]
	[Tooltip("The camera will update each time this number of ingredients is stacked."), Range(1, 10)]
	[SerializeField]
	private int m_CameraIngredientsStep = 3;
	[Tooltip("When an objective is completed, this factor multiplied with the number of ingredients determine the camera size."), Range(0.01f, 1f)]
	[SerializeField]
	private float m_CameraSizeFactor = 0.5f;
	[Tooltip("Maximum size of the camera."), Range(5 * 0.768f, 15)]
	[SerializeField]
	private float m_CameraMaxSize = 7f;
	[Tooltip("Spped of the moving camera."), Range(0.1f, 10f)]
	[SerializeField]
	private float m_CameraSpeed = 1f;
	[Tooltip("Factor that affects how much the camera moves up when an objective is completed."), Range(0.5f, 5f)]
	[SerializeField]
	private float m_CameraHeightFactor = 1f;

	private List<Ingredient> m_GoodIngredients = new List<Ingredient>();
	private List<Ingredient> m_BadIngredients = new List<Ingredient>();
	#endregion

	#region Public Properties
	public float TimeInSeconds
	{
		get { return m_TimeInSeconds; }
	}
	public float TimeBetweenSpawns
	{
		get { return m_TimeBetweenSpawns; }
	}
	public float SnapXDistance
	{
		get { return m_SnapXDistance; }
	}
	public float CollapseVelocity
	{
		get { return m_CollapseVelocity; }
	}
	public int CameraIngredientsStep
	{
		get { return m_CameraIngredientsStep; }
	}
	public float CameraSizeFactor
	{
		get { return m_CameraSizeFactor; }
	}
	public float CameraMaxSize
	{
		get { return m_CameraMaxSize; }
	}
	public float CameraSpeed
	{
		get { return m_CameraSpeed; }
	}
	public float CameraHeightFactor
	{
		get { return m_CameraHeightFactor; }
	}
	public int ObstacleSpawnIntervalMin
	{
		get { return m_ObstacleSpawnIntervalMin; }
	}
	public int ObstacleSpawnIntervalMax
	{
		get { return m_ObstacleSpawnIntervalMax; }
	}
	public int NumberOfIngredientsDestroyedByObstacle
	{
		get { return m_NumberOfIngredientsDestroyedByObstacle; }
	}
	#endregion

	#region Private Methods

	private void Update()
	{
		// Dividing deltaTime by 60 turns the per-minute rate into a per-frame step: at 1 per
		// minute, 30 seconds add 0.5 to the width.
		m_DropZoneWidth += m_DropZoneWidthIncreasePerMinute * Time.deltaTime * (1f / 60f);
	}

	#endregion

	#region Public Methods

	public void LoadIngredients()
	{
		// Runs first because it can replace the level folder and spawn settings that the loads
		// below read.
		FetchAttributes();
		LoadBackground();

		// Loads and spawns good ingredients 
		m_GoodIngredients = LoadObjects<Ingredient>(ObjectNames, ".prefab");

		// The int overload of Random.Range excludes its upper bound, so with 4 and 8 the first
		// obstacle comes after 4 to 7 spawns.
		m_ObstacleSpawnInterval = UnityEngine.Random.Range(m_ObstacleSpawnIntervalMin, m_ObstacleSpawnIntervalMax);

		// Checking if the list of good ingredients contains bad ones
		for (int i = m_GoodIngredients.Count - 1; i >= 0; i--)
		{
			// Walking backwards keeps the indices still to be checked valid after RemoveAt.
			if (m_GoodIngredients[i].GetComponent<ObstacleIngredient>() != null)
			{
				// It is added to the list of bad ingredients
				m_BadIngredients.Add(m_GoodIngredients[i]);
				m_GoodIngredients.RemoveAt(i);
			}
		}
	}

	public Ingredient SpawnIngredient(int i_NumberOfStackedIngredients)
	{
		// The count rises before the depth is computed below, so the first spawn already gets an
		// offset of 0.01.
		m_NumberOfLoadedIngredients++;
		Ingredient ingredient;
		// The countdown is decremented on every spawn, so obstacles arrive only at the end of each
		// drawn interval.
		if (--m_ObstacleSpawnInterval == 0)
		{
			int randomBadIndex = UnityEngine.Random.Range(0, m_BadIngredients.Count);
			// Spawns a prefab
			ingredient = Instantiate<Ingredient>(m_BadIngredients[randomBadIndex]);
			m_ObstacleSpawnInterval = UnityEngine.Random.Range(m_ObstacleSpawnIntervalMin, m_ObstacleSpawnIntervalMax);
		}
		else
		{
			int randomGoodIndex = UnityEngine.Random.Range(0, m_GoodIngredients.Count);
			// Spawns a prefab
			ingredient = Instantiate<Ingredient>(m_GoodIngredients[randomGoodIndex]);
		}

		float spawnOffset = UnityEngine.Random.Range(-m_DropZoneWidth, m_DropZoneWidth);
		// The clamp is asymmetric, limiting the offset to -3.5 through 2.3 (3.5 minus 1.2). With a
		// width of 0.5 it never applies, but once the width exceeds 3.5 the extreme draws are cut
		// off.
		spawnOffset = Mathf.Clamp(spawnOffset, -m_MaxDropZoneWidth, m_MaxDropZoneWidth - 1.2f);
		// The depth is lowered by 0.01 per spawn, so the 10th spawn sits 0.1 below the prefab's z
		// and no two spawns share a depth.
		float newZPosition = ingredient.transform.localPosition.z - m_NumberOfLoadedIngredients * 0.01f;
		// The drop height rises 0.45 per stacked ingredient: with 10 stacked it spawns at y = 8.5.
		ingredient.transform.position = new Vector3(spawnOffset, 4 + 0.45f * i_NumberOfStackedIngredients, newZPosition);

		return ingredient;
	}

	public void LoadBackground()
	{
		string backgroundDataPath = m_ObjectFolderPath + "/Background/BackgroundData";
		GameObject backgroundData = null;
		backgroundData = LoadFromBundle<GameObject>(backgroundDataPath, ".prefab");

		// When no background data is found, the sprite renderers keep whatever sprites they
		// already have.
		if (backgroundData != null)
		{
			SandwichTowerBackgroundData data = backgroundData.GetComponent<SandwichTowerBackgroundData>();
			m_Background.sprite = data.m_BackgroundSprite.Load<Sprite>();
			m_TilingBackground.sprite = data.m_TilingBackgroundSprite.Load<Sprite>();
			m_AccessoryBackground.sprite = data.m_AccessoryTilingBackgroundSprite.Load<Sprite>();
		}
	}
	#endregion

	#region Protected Methods
	protected override void FetchAttributes()
	{
		// The base values load first, and matching minigame data then replaces only the fields set
		// below. The camera settings keep their serialized values.
		base.FetchAttributes();

		if (MysteryManager.Instance.CurrentMystery != null && MysteryManager.Instance.CurrentMystery.CurrentMinigameData != null)
		{
			if (MysteryManager.Instance.CurrentMystery.CurrentMinigameData is SandwichTowerMinigameData)
			{
				SandwichTowerMinigameData data = (SandwichTowerMinigameData)MysteryManager.Instance.CurrentMystery.CurrentMinigameData;

				// Switches the folder the prefabs are loaded from to the level named in the data.
				ObjectFolderPath = "Assets/Prefabs/SandwichTower/Levels/" + data.Level;
				m_TimeInSeconds = data.Time;
				m_TimeBetweenSpawns = data.TimeBetweenSpawns;
				m_SnapXDistance = data.SnapXDistance;
				m_CollapseVelocity = data.CollapseVelocity;
				m_ObstacleSpawnIntervalMin = data.ObstacleSpawnIntervalMin;
				m_ObstacleSpawnIntervalMax = data.ObstacleSpawnIntervalMax;
				m_NumberOfIngredientsDestroyedByObstacle = data.NumberOfIngredientsDestroyedByObstacle;
				m_DropZoneWidth = data.DropZoneWidth;
				m_DropZoneWidthIncreasePerMinute = data.DropZoneWidthIncreasePerMinute;
			}
		}
	}
	#endregion
}
