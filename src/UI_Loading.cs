/*
 * Shows a loading screen with a random localized tip, a progress bar and a 3D model drawn by a
 * dedicated camera into a render texture. Awake builds the model parent and render texture once.
 * OnEnable resets the timer, picks a new tip and spawns the preload model, and OnDisable destroys
 * it. Each frame the slider fills over ten seconds. Once CountDown has set a deadline, the screen
 * deactivates itself one second later and shows the in-game UI.
 */
using DBC;
using DBSystem;
using UnityEngine;

public class UI_Loading : MonoBehaviour
{
	private const float MaxTime = 10f;

	public static UI_Loading Instance;

	public UILabel lblTips;

	public UISlider slider;

	public Transform modelOriginalRoot1;

	public Transform modelOriginalRoot2;

	/// <summary>
	/// Created once and placed at (1000,1000,1000), away from the scene origin. The show and hide
	/// methods switch its active state along with the model.
	/// </summary>
	private GameObject modelParent;

	public Camera modelCam;

	public UITexture modelView;

	/// <summary>
	/// Zero means no hide is pending; otherwise it holds a realtime deadline.
	/// </summary>
	private float hideTime;

	private GameObject monster;

	private GameObject goPreLoad;

	/// <summary>
	/// Seconds since the last enable; it drives the slider.
	/// </summary>
	private float upateTime;

	private void Awake()
	{
		Instance = this;
		InitModelParent();
	}

	private void Update()
	{
		UpdateProgress();
		UpdateCountDown();
	}

	private void OnEnable()
	{
		ReInit();
		ShowPreLoading();
	}

	private void OnDisable()
	{
		HidePreLoading();
	}

	private void InitModelParent()
	{
		if (modelParent == null)
		{
			modelParent = new GameObject("UIModelViewParent");
			modelParent.transform.position = new Vector3(1000f, 1000f, 1000f);
			modelParent.AddComponent<DontDestroy>();
			modelOriginalRoot1.transform.parent = modelParent.transform;
			modelOriginalRoot1.transform.localPosition = Vector3.zero;
			modelOriginalRoot1.transform.localScale = Vector3.one;
			// The same 1024x512 texture (16-bit depth) is both the camera target and the UITexture
			// source, so the UI shows what modelCam renders.
			RenderTexture renderTexture = new RenderTexture(1024, 512, 16);
			modelCam.targetTexture = renderTexture;
			modelView.mainTexture = renderTexture;
		}
	}

	internal void CountDown()
	{
		// realtimeSinceStartup ignores Time.timeScale, so the one-second delay still runs while
		// the game is paused.
		hideTime = Time.realtimeSinceStartup + 1f;
	}

	private void UpdateCountDown()
	{
		if (hideTime != 0f && Time.realtimeSinceStartup > hideTime)
		{
			base.gameObject.SetActive(false);
			UIManager.ShowInGameUI();
			// Clearing the deadline makes the hide fire only once.
			hideTime = 0f;
		}
	}

	private void ShowLoadingMonster()
	{
		modelParent.SetActive(true);
		COMMON_DBC dataBase = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_MONSTER);
		// The integer Random.Range excludes its upper bound, so index runs from 0 to Count-1.
		int index = Random.Range(0, dataBase.Dicts.Count);
		DBC_MONSTER_CFG monsterCfg = dataBase.Search_Index_EQU<DBC_MONSTER_CFG>(index);
		if (monsterCfg == null)
		{
			monsterCfg = dataBase.Search_Index_EQU<DBC_MONSTER_CFG>(0);
		}
		Object prefab = Resources.Load(monsterCfg.prefabPath);
		if (prefab == null)
		{
			monsterCfg = dataBase.Search_Index_EQU<DBC_MONSTER_CFG>(0);
			prefab = Resources.Load(monsterCfg.prefabPath);
		}
		monster = (Object.Instantiate(prefab) as GameObject);
		monster.transform.parent = modelOriginalRoot2;
		monster.transform.localPosition = Vector3.zero;
		monster.transform.localScale = Vector3.one;
		monster.transform.localRotation = Quaternion.identity;
		SkinnedMeshRenderer skinnedMesh = monster.GetComponentInChildren<SkinnedMeshRenderer>();
		if (skinnedMesh != null)
		{
			skinnedMesh.useLightProbes = false;
		}
		// NavMeshAgent and Rigidbody are removed so the display copy neither navigates nor
		// simulates physics.
		NavMeshAgent navAgent = monster.GetComponent<NavMeshAgent>();
		if (navAgent != null)
		{
			Object.Destroy(navAgent);
		}
		Rigidbody body = monster.GetComponent<Rigidbody>();
		if (body != null)
		{
			Object.Destroy(body);
		}
	}

	private void HideLoadingMonster()
	{
		Object.Destroy(monster);
		modelParent.SetActive(false);
	}

	private void ShowPreLoading()
	{
		modelParent.SetActive(true);
		Object prefab = Resources.Load("Others/PreLoadMonster");
		goPreLoad = (Object.Instantiate(prefab) as GameObject);
		goPreLoad.transform.parent = modelOriginalRoot2;
		goPreLoad.transform.localPosition = Vector3.zero;
		goPreLoad.transform.localScale = Vector3.one;
	}

	private void HidePreLoading()
	{
		Object.Destroy(goPreLoad);
		modelParent.SetActive(false);
	}

	private void ReInit()
	{
		ChangeTips();
		upateTime = 0f;
	}

	private void ChangeTips()
	{
		string countText = Utility.I18NText("Tips_Count");
		// An empty result, or the key returned unchanged, is treated as having no tips, and the
		// label is left as it is. A non-numeric count makes Convert.ToInt32 throw.
		if (!string.IsNullOrEmpty(countText) && !(countText == "Tips_Count"))
		{
			int count = System.Convert.ToInt32(countText);
			int index = Random.Range(0, count);
			// With a count of 12, index is 0 to 11 and D2 pads it, e.g. 7 becomes "Tips_07".
			lblTips.text = Utility.I18NText("Tips_" + index.ToString("D2"));
		}
	}

	private void UpdateProgress()
	{
		upateTime += Time.deltaTime;
		// Fills linearly: 2.5 s gives 0.25, and it reaches 1 at 10 s.
		slider.value = upateTime / MaxTime;
	}
}
