using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the scenes "level_N", one for every level of the config: the play area with its
/// restricted borders and spawn strips, the spawn pattern, the line drawing, one goal per animal
/// type, the animal prefab, the clouds and the ambient sound. The HUD comes from levelGuiScene,
/// which ScenesManager merges into the level.
/// </summary>
public static class LevelScenes
{
	/// <summary>Size of the play area in world units, centred on the origin.</summary>
	public static readonly Vector2 PlayAreaSize = new Vector2(16f, 9f);

	/// <summary>A goal: its animal, the name of its object and its final path (entry, house, beyond).</summary>
	private struct GoalPlace
	{
		public Animal.AnimalType type;
		public string name;
		public Vector2 entry;
		public Vector2 house;
		public Vector2 beyond;

		public GoalPlace(Animal.AnimalType type, string name, Vector2 entry, Vector2 house, Vector2 beyond)
		{
			this.type = type;
			this.name = name;
			this.entry = entry;
			this.house = house;
			this.beyond = beyond;
		}
	}

	/// <summary>
	/// One house at each edge of the play area. The spline ends at the house (the last path point
	/// only shapes the curve), and the path's direction (entry to beyond) points out of the area.
	/// </summary>
	private static readonly GoalPlace[] Goals =
	{
		new GoalPlace(Animal.AnimalType.COW, "CowGoal", new Vector2(-6.5f, 2f), new Vector2(-7.5f, 2f), new Vector2(-8.5f, 2f)),
		new GoalPlace(Animal.AnimalType.PIG, "PigGoal", new Vector2(6.5f, -2f), new Vector2(7.5f, -2f), new Vector2(8.5f, -2f)),
		new GoalPlace(Animal.AnimalType.CHICKEN, "ChickenGoal", new Vector2(4f, 3f), new Vector2(4f, 4f), new Vector2(4f, 5f)),
		new GoalPlace(Animal.AnimalType.DUCK, "DuckGoal", new Vector2(-4f, -3f), new Vector2(-4f, -4f), new Vector2(-4f, -5f)),
	};

	public static void Register()
	{
		// The path is the game's own (DataManager.PathData.ConfigDataFilePath); PathData is not
		// touched here, since its paths depend on persistentDataPath, which may not be set yet.
		TextAsset config = (TextAsset)Resources.Load("JSON/Config/configData", typeof(TextAsset));
		if (config == null)
		{
			Debug.LogError("LevelScenes: no config found, no level scenes registered");
			return;
		}
		DataManager.ConfigDataManager.ConfigData data = JsonUtility.FromJson<DataManager.ConfigDataManager.ConfigData>(config.ToString());
		foreach (DataManager.ConfigDataManager.LevelDescription level in data.levelsDescription)
		{
			int levelIndex = level.levelIndex;
			EngineHost.RegisterScene("level_" + levelIndex, scene => BuildLevel(levelIndex));
		}
	}

	private static void BuildLevel(int levelIndex)
	{
		// Play area: the ground the finger draws on, which the camera is fitted to.
		GameObject playArea = SceneKit.Make("PlayArea", null, typeof(BoxCollider2D), typeof(DebugDrawPlayArea));
		playArea.layer = LayerMask.NameToLayer("Ground");
		playArea.transform.position = Vector3.zero;
		BoxCollider2D ground = playArea.GetComponent<BoxCollider2D>();
		ground.size = PlayAreaSize;
		ground.isTrigger = true;

		// The borders and spawn strips, generated as the editor's buttons would.
		GameObject restricted = SceneKit.Make("RestrictedArea", playArea.transform, typeof(RestrictedArea));
		restricted.GetComponent<RestrictedArea>().GenerateRestrictedArea();

		GameObject spawner = SceneKit.Make("SpawnController", playArea.transform, typeof(SpawnController));
		SpawnController spawnController = spawner.GetComponent<SpawnController>();
		spawnController.GenerateSpawnArea();
		spawnController.spawnAreas = new List<BoxCollider2D>();
		foreach (BoxCollider2D strip in spawner.GetComponentsInChildren<BoxCollider2D>())
		{
			if (strip.gameObject != spawner)
			{
				spawnController.spawnAreas.Add(strip);
			}
		}
		spawnController.levelDifficultyData = MakeSpawnPattern(levelIndex);
		spawnController.animalPrefab = MakeAnimalPrefab();

		// Drawing.
		GameObject lineCreatorObject = SceneKit.Make("LineCreator", null, typeof(LineCreator));
		LineCreator lineCreator = lineCreatorObject.GetComponent<LineCreator>();
		lineCreator.linePrefab = MakeLinePrefab();
		lineCreator.splinePrefab = MakeSplinePrefab();
		lineCreator.maxPointCount = 20;

		// Goals.
		foreach (GoalPlace place in Goals)
		{
			MakeGoal(place);
		}

		// Clouds.
		GameObject clouds = SceneKit.Make("CloudManager", null, typeof(CloudManager));
		CloudManager cloudManager = clouds.GetComponent<CloudManager>();
		cloudManager.emptyCloudprefab = MakeCloudPrefab();
		cloudManager.cloudsCount = 3;
		cloudManager.minSize = 0.8f;
		cloudManager.maxSize = 1.5f;
		cloudManager.minSpeed = 0.2f;
		cloudManager.maxSpeed = 0.5f;
		cloudManager.cloudsSpriteList = new List<Sprite> { BlankSprite(), BlankSprite() };

		// Ambient sound.
		GameObject ambient = SceneKit.Make("AmbientSoundManager", null, typeof(AmbientSoundManager));
		AmbientSoundManager ambientSound = ambient.GetComponent<AmbientSoundManager>();
		ambientSound.ambientClip = new List<AudioClip> { AudioClip.Create("ambientFarm", 44100, 1, 44100, false) };
		ambientSound.IsActive = true;
	}

	/// <summary>
	/// Stage 0 sends one cow soon after the start; stage 1 one of each type; stage 2 repeats for
	/// ever in random order, with pairs from level 1 on. Later levels wait less between slots.
	/// </summary>
	private static LevelSpawnPattern MakeSpawnPattern(int levelIndex)
	{
		LevelSpawnPattern pattern = ScriptableObject.CreateInstance<LevelSpawnPattern>();
		pattern.name = "SpawnPattern_" + levelIndex;
		float faster = Mathf.Min(levelIndex, 3) * 0.75f;

		LevelSpawnPattern.Stage first = new LevelSpawnPattern.Stage();
		first.minSpawnDelay = 0.5f;
		first.maxSpawnDelay = 1.0f;
		first.stageSlots.Add(Slot(Animal.AnimalType.COW));
		pattern.stages.Add(first);

		LevelSpawnPattern.Stage second = new LevelSpawnPattern.Stage();
		second.minSpawnDelay = 4.0f - faster;
		second.maxSpawnDelay = 6.0f - faster;
		second.stageSlots.Add(Slot(Animal.AnimalType.PIG));
		second.stageSlots.Add(Slot(Animal.AnimalType.CHICKEN));
		second.stageSlots.Add(Slot(Animal.AnimalType.DUCK));
		second.stageSlots.Add(Slot(Animal.AnimalType.COW));
		pattern.stages.Add(second);

		LevelSpawnPattern.Stage endless = new LevelSpawnPattern.Stage();
		endless.minSpawnDelay = 5.0f - faster;
		endless.maxSpawnDelay = 8.0f - faster;
		endless.randomOrder = true;
		endless.repeatForever = true;
		endless.stageSlots.Add(Slot(Animal.AnimalType.COW));
		endless.stageSlots.Add(Slot(Animal.AnimalType.PIG));
		endless.stageSlots.Add(Slot(Animal.AnimalType.CHICKEN));
		endless.stageSlots.Add(Slot(Animal.AnimalType.DUCK));
		if (levelIndex > 0)
		{
			endless.stageSlots.Add(Slot(Animal.AnimalType.COW, Animal.AnimalType.PIG));
			endless.stageSlots.Add(Slot(Animal.AnimalType.CHICKEN, Animal.AnimalType.DUCK));
		}
		pattern.stages.Add(endless);

		return pattern;
	}

	private static LevelSpawnPattern.SpawnSlot Slot(params Animal.AnimalType[] types)
	{
		LevelSpawnPattern.SpawnSlot slot = new LevelSpawnPattern.SpawnSlot();
		slot.animalType = new List<Animal.AnimalType>(types);
		return slot;
	}

	/// <summary>
	/// The animal: a 1 x 1 collider on layer Animal with a Rigidbody2D (so it gets collision
	/// callbacks from the borders), and its alarm, selection, representation and goal effect.
	/// </summary>
	private static GameObject MakeAnimalPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Animal");
		prefab.layer = LayerMask.NameToLayer("Animal");
		prefab.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
		prefab.AddComponent<Rigidbody2D>();
		Animal animal = prefab.AddComponent<Animal>();

		GameObject alarm = SceneKit.Make("Alarm", prefab.transform, typeof(SpriteRenderer), typeof(SpriteAlphaFader), typeof(AlarmCollision));
		alarm.GetComponent<SpriteRenderer>().sprite = BlankSprite();
		alarm.GetComponent<SpriteRenderer>().color = Color.red;
		alarm.SetActive(false);
		animal.alarm = alarm;

		GameObject selection = SceneKit.Make("Selection", prefab.transform, typeof(SpriteRenderer), typeof(SpriteAlphaFader));
		selection.GetComponent<SpriteRenderer>().sprite = BlankSprite();
		selection.SetActive(false);
		animal.selectedIndicator = selection;

		GameObject representation = SceneKit.Make("Representation", prefab.transform, typeof(SpriteRenderer), typeof(Animator), typeof(SpriteAlphaFader), typeof(ResizeBehaviour), typeof(PulseBehaviour));
		representation.GetComponent<SpriteRenderer>().sprite = BlankSprite();
		ResizeBehaviour resize = representation.GetComponent<ResizeBehaviour>();
		resize.startingScale = 1.0f;
		resize.endingScale = 0.2f;
		resize.transitionTime = 0.5f;
		PulseBehaviour pulse = representation.GetComponent<PulseBehaviour>();
		pulse.startingScale = 1.0f;
		pulse.endingScale = 1.3f;
		pulse.increasingTime = 0.25f;
		pulse.decreasingTime = 0.25f;
		pulse.scalingMode = PulseBehaviour.ScalingMode.absolute;
		animal.animalRepresentation = representation.GetComponent<Animator>();

		animal.cowAnimation = AnimalController("CowAnimation");
		animal.pigAnimation = AnimalController("PigAnimation");
		animal.chickenAnimation = AnimalController("ChickenAnimation");
		animal.duckAnimation = AnimalController("DuckAnimation");

		animal.metaReachAnimation = MakeMetaReachPrefab();
		return prefab;
	}

	/// <summary>The walk cycles react to the direction triggers (Up, Down, UpLeft, ...) with no events.</summary>
	private static RuntimeAnimatorController AnimalController(string name)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.name = name;
		return controller;
	}

	/// <summary>The "+points" graphic shown where an animal reaches its house.</summary>
	private static GameObject MakeMetaReachPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("MetaReach");
		MetaReachGraphicSwapper swapper = prefab.AddComponent<MetaReachGraphicSwapper>();
		GameObject graphic = SceneKit.Make("Graphic", prefab.transform, typeof(SpriteRenderer));
		swapper.graphicTarget = graphic.GetComponent<SpriteRenderer>();
		swapper.metaReachGraphics = new List<Sprite> { BlankSprite(), BlankSprite(), BlankSprite() };
		swapper.textColorPalet = new List<Color> { new Color(1f, 0.92f, 0.016f, 1f), new Color(0f, 1f, 0f, 1f), new Color(0f, 1f, 1f, 1f) };
		return prefab;
	}

	private static GameObject MakeLinePrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Line");
		Line line = prefab.AddComponent<Line>();
		line.goodDotPrefab = MakeDotPrefab("GoodDot", Color.white);
		line.badDotPrefab = MakeDotPrefab("BadDot", Color.red);
		line.dotDistance = 0.4f;
		line.controlPointInterwal = 3;
		line.fadeTime = 0.6f;
		return prefab;
	}

	/// <summary>A dot of the drawn path: its sprite and the "tailTarget" the previous dot aims at.</summary>
	private static GameObject MakeDotPrefab(string name, Color color)
	{
		GameObject prefab = EngineHost.CreatePrefab(name);
		GameObject sprite = SceneKit.Make("Sprite", prefab.transform, typeof(SpriteRenderer), typeof(SpriteAlphaFader));
		sprite.GetComponent<SpriteRenderer>().sprite = BlankSprite();
		sprite.GetComponent<SpriteRenderer>().color = color;
		GameObject tail = SceneKit.Make("tailTarget", prefab.transform);
		tail.transform.localPosition = new Vector3(-0.15f, 0f, 0f);
		return prefab;
	}

	private static GameObject MakeSplinePrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Spline");
		LineRenderer lineRenderer = prefab.AddComponent<LineRenderer>();
		CatmullRomSpline spline = prefab.AddComponent<CatmullRomSpline>();
		spline.lineRenderer = lineRenderer;
		spline.pathMaterial = new Material(Shader.Find("Sprites/Default"));
		spline.pathMaterial.name = "PathMaterial";
		spline.pathWithGoalMaterial = new Material(Shader.Find("Sprites/Default"));
		spline.pathWithGoalMaterial.name = "PathWithGoalMaterial";
		spline.pathWithGoalMaterial.color = new Color(0f, 1f, 0f, 1f);
		spline.wrongPathEnd = MakeSpritePrefab("WrongPathEnd", Color.red);
		spline.goodPathEnd = MakeSpritePrefab("GoodPathEnd", new Color(0f, 1f, 0f, 1f));
		return prefab;
	}

	private static GameObject MakeSpritePrefab(string name, Color color)
	{
		GameObject prefab = EngineHost.CreatePrefab(name);
		SpriteRenderer renderer = prefab.AddComponent<SpriteRenderer>();
		renderer.sprite = BlankSprite();
		renderer.color = color;
		return prefab;
	}

	/// <summary>
	/// A house: the final path (Entry, House, Beyond), the arrow that blinks while an animal of
	/// this type is being led, and the glow that pulses with it.
	/// </summary>
	private static void MakeGoal(GoalPlace place)
	{
		GameObject goal = SceneKit.Make(place.name, null, typeof(MetaDetector));
		goal.transform.position = place.house;
		MetaDetector detector = goal.GetComponent<MetaDetector>();
		detector.metaType = place.type;
		detector.metaRadius = 1.5f;

		detector.finalPath = new List<Transform>();
		detector.finalPath.Add(PathPoint("Entry", goal.transform, place.entry));
		detector.finalPath.Add(PathPoint("House", goal.transform, place.house));
		detector.finalPath.Add(PathPoint("Beyond", goal.transform, place.beyond));

		GameObject arrow = SceneKit.Make("Arrow", goal.transform, typeof(SpriteRenderer), typeof(SpriteAlphaFader), typeof(PulseBehaviour));
		arrow.transform.position = place.entry;
		arrow.GetComponent<SpriteRenderer>().sprite = BlankSprite();
		PulseBehaviour pulse = arrow.GetComponent<PulseBehaviour>();
		pulse.startingScale = 1.0f;
		pulse.endingScale = 1.2f;
		arrow.SetActive(false);
		detector.arrowIndicator = arrow;

		GameObject glow = SceneKit.Make("Glow", goal.transform, typeof(SpriteRenderer), typeof(PulseAlphaBehaviour));
		glow.GetComponent<SpriteRenderer>().sprite = BlankSprite();
		glow.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		glow.GetComponent<PulseAlphaBehaviour>().fPulsePeriodTime = 0.5f;
		detector.glowIndicator = glow;
	}

	private static Transform PathPoint(string name, Transform parent, Vector2 position)
	{
		GameObject point = SceneKit.Make(name, parent);
		point.transform.position = position;
		return point.transform;
	}

	/// <summary>A cloud: the mover and, below it, the sprite that fades when it wraps around.</summary>
	private static GameObject MakeCloudPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Cloud");
		prefab.AddComponent<MoveingCloud>();
		GameObject sprite = SceneKit.Make("CloudSprite", prefab.transform, typeof(SpriteRenderer), typeof(SpriteAlphaFader));
		sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.6f);
		return prefab;
	}

	private static Sprite BlankSprite()
	{
		return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
	}
}
