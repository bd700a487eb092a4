/*
 * Sets up one persistent controller that loads item prefabs, materials, sprites and language text
 * at startup, writes default saved settings on first run, and builds a vertical stack of items
 * parented to its own transform. Level mode builds a whole level at once, using odds tables keyed
 * by level number and by position within the level. Survival mode adds items in batches of ten,
 * with odds keyed by how many items have been placed so far. Both paths place items downward from
 * the shared curHeight and raise curInsItemCount, and that count decides which items get crystals
 * and shields. Themes, faces and effects are drawn at random from the player's selected shop items
 * and can be saved and restored; dragging the mouse rotates the stack, and a once-per-second
 * countdown updates the reward timer text on the menu or pause panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Other code reaches this object through the static _instance. Items are spawned as children of
/// its transform, so rotating this object turns the whole stack.
/// </summary>
public class Controller : MonoBehaviour {
	public enum Language
	{
		English,
		Chinese
	}
	public enum Mode
	{
		Level,
		Survival
	}
	public bool GameOver;
	public bool pause;
    public Mode mode;
	public Language language;
	/// <summary>
	/// Holds the lines of the chosen language file in file order. ReadLanguageData fills it once,
	/// so each entry's index is its line position in the file.
	/// </summary>
	public List<string> languageList=new List<string>();

	private Object[] itemNormal;
	private Object[] itemDeath_lv_0;
	private Object[] itemDeath_lv_1;
	private Object[] itemDeath_lv_2;
	private Object[] itemDeath_lv_3;
	private Object[] itemDeathMove_lv_0;
	private Object[] itemDeathMove_lv_1;
	private Object[] itemDeathMove_lv_2;
	private Object[] itemDeathMove_lv_3;

	private Object item_finish;
	private Object ballPref;
	private GameObject crystalPref;
	private GameObject shieldPref;
	/// <summary>
	/// One crystal goes on every crystalRandom-th placed item. The value is drawn from 8 to 10 on
	/// each Awake.
	/// </summary>
	private int crystalRandom;
	/// <summary>
	/// A shield goes on every 50th placed item.
	/// </summary>
	private int shieldRandom;
	public Object[] materialArray;
    private Object[] bgArray;
	/// <summary>
	/// Step for random item turns: Random.Range(0, 24) times 15 gives 0 to 345 degrees in 24 steps.
	/// </summary>
	public const int insItemAngle=15;
    /// <summary>
    /// Vertical distance between stacked items.
    /// </summary>
    private const float gap=2.4f;
	public int passItemCount;
	public int curLevel;
	public int curLevelNeedItem;

	private float rotateSpeed=6;
	public float item_min_duration=1;
	/// <summary>
	/// Local y of the next item to place. Each placement lowers it by gap, and nothing here resets
	/// it, so each build continues from where the previous one stopped.
	/// </summary>
	public float curHeight=-0.6f;

	private string themeName=string.Empty;
	private string lastThemeName=string.Empty;
	/// <summary>
	/// When false, the Select methods return the names saved by NoteTheme_Face_Effect instead of
	/// drawing new ones.
	/// </summary>
	public bool isChangeTheme=true;
	/// <summary>
	/// Holds full sprite names such as "theme_00" for the selected themes. ThemeSelect cuts off the
	/// first six characters to get the index "00".
	/// </summary>
	public List<string> themeList=new List<string>();
	public List<Sprite>themeSpriteList=new List<Sprite>();

	public string faceName=string.Empty;
	private string lastFaceName=string.Empty;
	public List<string>faceList=new List<string>();
	public List<Sprite>faceSpriteList=new List<Sprite>();

	public string effectName=string.Empty;
	private string lastEffectName=string.Empty;
	public List<string> effectList=new List<string>();
	public List<Sprite> effectSpriteList=new List<Sprite>();


	/// <summary>
	/// Saved theme index plus face and effect names, used again while isChangeTheme is false.
	/// </summary>
	private string note_themeName;
	private string note_faceName;
	private string note_effectName;

	public float gameTime;
	private int _crystal;
	/// <summary>
	/// The setter saves the value to PlayerPrefs at once. Only while the "menu" scene is active
	/// does it also ask the Menu on the first Canvas found to refresh.
	/// </summary>
	public int crystal{
		set{ 
			_crystal=value;
			PlayerPrefs.SetInt("crystal",value);
			if (SceneManager.GetActiveScene ().name == "menu") {
				GameObject.FindObjectOfType<Canvas> ().GetComponent<Menu> ().UpdateCrystal ();
			}
		}
		get{ 
			return _crystal;
		}
	}

	public int deathCount;
	/// <summary>
	/// Seconds counted by AdTime since the first Awake.
	/// </summary>
	public int adTime;
	public bool isRelive;

	/// <summary>
	/// Running count of placed items across all builds. Crystal and shield spacing and the survival
	/// odds bands are keyed on it.
	/// </summary>
	public int curInsItemCount;
	/// <summary>
	/// Percent weights for the current survival band. InputRate writes them, and they are turned
	/// into running totals before GetItem is called.
	/// </summary>
	int rate_normal=50;
	int rate_death_lv_0=30;
	int rate_death_lv_1=20;
	int rate_death_lv_2;
	int rate_death_lv_3;
	int rate_moveDeath_lv_0;
	int rate_moveDeath_lv_1;
	int rate_moveDeath_lv_2;
	int rate_moveDeath_lv_3;

	private int sec_remainingTime;
	private int min_remainingTime;
	/// <summary>
	/// Seconds left on the reward countdown; UpdateRewardRemainingTime lowers it once per tick.
	/// </summary>
	public int remainingTime;
	private string sec_remainingTime_show;
	private string min_remainingTime_show;

	/// <summary>
	/// Set true once the countdown reaches zero.
	/// </summary>
	public bool canGetReward;
	private ComplexPlane complexPlane;
	private Menu menu;

	public static Controller _instance=null;
	/// <summary>
	/// Only the first instance does the setup, registers itself in _instance and survives scene
	/// loads. The two spacing values at the end are set on every Awake, including later instances.
	/// </summary>
	void Awake(){
		if (_instance == null) {
			Application.targetFrameRate = 60;
			_instance = this;

			// This call must come after the _instance assignment, because ReadLanguageData reads
			// _instance.language and writes to _instance.languageList.
			ReadLanguageData();
			InitPlayerPrefs ();
			// Assigns the backing field directly, so the setter's save and menu refresh do not run
			// here.
			_crystal = PlayerPrefs.GetInt ("crystal");

			itemNormal = Resources.LoadAll ("Prefab/ItemNormal",typeof(GameObject));
			itemDeath_lv_0 = Resources.LoadAll ("Prefab/ItemDeath/lv_0",typeof(GameObject));
			itemDeath_lv_1 = Resources.LoadAll ("Prefab/ItemDeath/lv_1",typeof(GameObject));
			itemDeath_lv_2 = Resources.LoadAll ("Prefab/ItemDeath/lv_2",typeof(GameObject));
			itemDeath_lv_3 = Resources.LoadAll ("Prefab/ItemDeath/lv_3",typeof(GameObject));
			itemDeathMove_lv_0 = Resources.LoadAll ("Prefab/ItemDeathMove/lv_0", typeof(GameObject));
			itemDeathMove_lv_1 = Resources.LoadAll ("Prefab/ItemDeathMove/lv_1",typeof(GameObject));
			itemDeathMove_lv_2 = Resources.LoadAll ("Prefab/ItemDeathMove/lv_2",typeof(GameObject));
			itemDeathMove_lv_3 = Resources.LoadAll ("Prefab/ItemDeathMove/lv_3",typeof(GameObject));

			item_finish = Resources.Load ("Prefab/item_finish",typeof(GameObject));
			ballPref = Resources.Load ("Prefab/ball",typeof(GameObject));
			materialArray = Resources.LoadAll ("Prefab/Material",typeof(Material));
            bgArray = Resources.LoadAll("Texture/Theme/Bg",typeof(Sprite));
            crystalPref = Resources.Load ("Prefab/crystal",typeof(GameObject)) as GameObject;
			shieldPref = Resources.Load ("Prefab/shield",typeof(GameObject)) as GameObject;

			// Builds the selected theme, face and effect lists, which read the "selected_" flags
			// written by InitPlayerPrefs just above.
			ReadSprite ();

			// Starts the seconds counter behind adTime; the first tick comes one second in.
			InvokeRepeating ("AdTime",1f,1f);
			DontDestroyOnLoad (gameObject);
		}
		crystalRandom=Random.Range (8, 11);
		shieldRandom=50;
    }
	/// <summary>
	/// A stored curLevel of 0, which is also what GetInt returns for a missing key, counts as a
	/// first run: every default below is written and the level becomes 1.
	/// </summary>
	void InitPlayerPrefs(){
		curLevel=PlayerPrefs.GetInt ("curLevel");
		if (curLevel == 0) {
			PlayerPrefs.SetInt ("crystal",0);
			curLevel = 1;
			PlayerPrefs.SetInt ("curLevel",curLevel);
			PlayerPrefs.SetInt ("bestScore",0);
			PlayerPrefs.SetInt ("bestScore_survival",0);
			PlayerPrefs.SetInt ("music",1);
			PlayerPrefs.SetInt ("sound",1);
			PlayerPrefs.SetInt ("shake",1);
			PlayerPrefs.SetInt ("deathAnim",1);
			PlayerPrefs.SetInt ("avoidAds",0);
			PlayerPrefs.SetInt ("shareRewardTime",-3);
			// Key built from Menu.year followed by Menu.month and Menu.day, each padded to two
			// digits.
			PlayerPrefs.SetInt (Menu.year.ToString()+Menu.month.ToString("00")+Menu.day.ToString("00"),0);
			PlayerPrefs.SetInt ("getGiftCount",0);

			//themes
			PlayerPrefs.SetInt("theme_00",1);
			// The first theme, face and effect start owned and selected, so the LoadSelect lists
			// have an entry on first run.
			PlayerPrefs.SetInt("selected_theme_00",1);

			PlayerPrefs.SetInt("face_00",1);
			PlayerPrefs.SetInt("selected_face_00",1);

			PlayerPrefs.SetInt("effect_00",1);
			PlayerPrefs.SetInt("selected_effect_00",1);

			PlayerPrefs.SetInt("themeBuyCount",1);
			PlayerPrefs.SetInt("faceBuyCount",1);
			PlayerPrefs.SetInt("effectBuyCount",1);

			PlayerPrefs.SetInt ("explain_1",0);
		}
		// Survival starts at level 1 in memory only; the saved curLevel is not changed. The check
		// uses whatever mode the component holds during Awake.
		if(mode==Mode.Survival){
			curLevel = 1;
		}
	}
	/// <summary>
	/// Fills the three shop sprite lists first, because the LoadSelect calls that follow build
	/// their name lists from them.
	/// </summary>
	void ReadSprite(){
		Object[] objs=Resources.LoadAll("Texture/Shop/themeSprite",typeof(Sprite));
		foreach (Object obj in objs) {
			themeSpriteList.Add (obj as Sprite);
		}
		Object[] objs2=Resources.LoadAll("Texture/Shop/faceSprite",typeof(Sprite));
		foreach (Object obj in objs2) {
			faceSpriteList.Add (obj as Sprite);
		}
		Object[] objs3=Resources.LoadAll("Texture/Shop/effectSprite",typeof(Sprite));
		foreach (Object obj in objs3) {
			effectSpriteList.Add (obj as Sprite);
		}
		LoadSelectTheme ();
		LoadSelectFace ();
		LoadSelectEffect ();
	}
	/// <summary>
	/// Does nothing while any object tagged "Ball" exists. Otherwise it zeroes this object's
	/// rotation, which also turns the parented items back, before spawning the ball.
	/// </summary>
	public void InsBall(){
		if (GameObject.FindGameObjectWithTag ("Ball")) {
			return;
		}
		transform.eulerAngles = Vector3.zero;
		GameObject obj = Instantiate (ballPref) as GameObject;
		obj.transform.position = new Vector3 (0, 0.3f, -1);
	}

	/// <summary>
	/// Rebuilds themeList from the sprites whose "selected_" flag is 1. If none are selected, the
	/// first sprite is added and saved as selected, so at least one theme sprite must exist.
	/// </summary>
	public void LoadSelectTheme(){
		themeList.Clear ();
		for(int i=0;i<themeSpriteList.Count;i++){
			if (PlayerPrefs.GetInt ("selected_" + themeSpriteList [i].name) == 1) {
				themeList.Add(themeSpriteList[i].name);
			}
		}
		if (themeList.Count == 0) {
			themeList.Add(themeSpriteList[0].name);
			PlayerPrefs.SetInt ("selected_" + themeSpriteList [0].name, 1);
		}
	}
	/// <summary>
	/// With isChangeTheme false, the saved theme is restored without a new draw. Otherwise the draw
	/// is repeated by recursion until it differs from the last theme, unless only one is selected.
	/// For example, with "theme_03" and "theme_07" selected and "03" last, drawing "03" recurses
	/// until "07" comes up.
	/// </summary>
	public void ThemeSelect(){
		if (!isChangeTheme) {
			InsBall ();
			Camera.main.transform.Find ("bg").GetComponent<SpriteRenderer>().sprite=bgArray[int.Parse(note_themeName)] as Sprite;
			ChangeTheme (note_themeName);
			return;
		}
		// Substring(6) drops the six-character prefix and leaves the index that ChangeTheme and
		// bgArray use.
		themeName=themeList[Random.Range(0,themeList.Count)].Substring(6);
		if(themeList.Count>1&&themeName==lastThemeName){
			ThemeSelect ();
			return;
		}
		ChangeTheme (themeName);
		lastThemeName = themeName;
		InsBall ();
	}
	/// <summary>
	/// themeIndex must parse as an integer within bgArray. It also picks the textures named
	/// itemDeath_ and itemNormal_ plus the index for the two shared materials, so every renderer
	/// using materialArray[0] or [1] changes at once.
	/// </summary>
	public void ChangeTheme(string themeIndex){
		(materialArray[0] as Material).mainTexture=Resources.Load("Texture/Theme/itemDeath_"+themeIndex,typeof(Texture))as Texture;
		(materialArray[1] as Material).mainTexture=Resources.Load("Texture/Theme/itemNormal_"+themeIndex,typeof(Texture))as Texture;
        Transform bg=Camera.main.transform.Find("bg");
        bg.GetComponent<SpriteRenderer>().sprite=bgArray[int.Parse(themeIndex)] as Sprite;
        // The Bg component is enabled only for the exact string "13" and disabled for every other
        // theme.
        if (themeIndex == "13") {
            bg.GetComponent<Bg>().enabled = true;
        } else {
            bg.GetComponent<Bg>().enabled = false;
        }
	}

	/// <summary>
	/// Follows the same rule as LoadSelectTheme for faces: if nothing is selected, the first face
	/// sprite is selected and saved.
	/// </summary>
	public void LoadSelectFace(){
		faceList.Clear ();
		for(sbyte i=0;i<faceSpriteList.Count;i++){
			if (PlayerPrefs.GetInt ("selected_" + faceSpriteList [i].name) == 1) {
				faceList.Add(faceSpriteList[i].name);
			}
		}
		if (faceList.Count == 0) {
			faceList.Add(faceSpriteList[0].name);
			PlayerPrefs.SetInt ("selected_" + faceSpriteList [0].name, 1);
		}
	}
	/// <summary>
	/// Returns the full sprite name, not an index. Without isChangeTheme it returns the saved name;
	/// otherwise it redraws by recursion until the pick differs from lastFaceName, and the
	/// innermost call records the new lastFaceName.
	/// </summary>
	public string FaceSelect(){
		if (!isChangeTheme) {
			return note_faceName;
		}
		faceName=faceList[Random.Range(0,faceList.Count)];
		if(faceList.Count>1&&faceName==lastFaceName){
			faceName= FaceSelect ();
			return faceName;
		}
		lastFaceName = faceName;
		return faceName;
	}

	/// <summary>
	/// Follows the same rule as LoadSelectTheme for effects.
	/// </summary>
	public void LoadSelectEffect(){
		effectList.Clear ();
		for(sbyte i=0;i<effectSpriteList.Count;i++){
			if (PlayerPrefs.GetInt ("selected_" + effectSpriteList [i].name) == 1) {
				effectList.Add(effectSpriteList[i].name);
			}
		}
		if (effectList.Count == 0) {
			effectList.Add(effectSpriteList[0].name);
			PlayerPrefs.SetInt ("selected_" + effectSpriteList [0].name, 1);
		}
	}
	/// <summary>
	/// Works like FaceSelect, using the effect list and lastEffectName.
	/// </summary>
	public string EffectSelect(){
		if (!isChangeTheme) {
			return note_effectName;
		}
		effectName=effectList[Random.Range(0,effectList.Count)];
		if(effectList.Count>1&&effectName==lastEffectName){
			 effectName= EffectSelect ();
			return effectName;
		}
		lastEffectName = effectName;
		return effectName;
	}

	/// <summary>
	/// gameTime grows every frame, paused or not. Rotation is skipped on game over, while paused,
	/// on the frame the button goes down, and while two or more touches are down. Dragging turns
	/// this object about the world up axis by the negative horizontal mouse delta times
	/// rotateSpeed.
	/// </summary>
	void Update(){
		gameTime+=Time.deltaTime;
        if (GameOver||pause) {
            return;
        }
        if (Input.GetMouseButtonDown(0)||Input.touchCount>1){
            return;
        }
        if (Input.GetMouseButton(0) ){
			transform.Rotate(Vector3.up*-Input.GetAxis("Mouse X")*rotateSpeed, Space.World);
        }
	}

    /// <summary>
    /// 获取当前关卡需要生成的方块数量
    /// </summary>
	public void GetCurLevelItemCount(){
		// The needed count grows 3% per level and rounds up. Level 1 gives 20; level 11 gives
		// 20*1.03^10 ≈ 26.88, which rounds up to 27.
		curLevelNeedItem=Mathf.CeilToInt(20*Mathf.Pow(1.03f,curLevel-1));
		InsCurLevelItem ();
	}
	/// <summary>
	/// Places itemNormal[0] at a world height with a random turn from 90 to 359 degrees.
	/// </summary>
	public void CreateSafeItem(float height){
		GameObject safeItem=Instantiate(itemNormal[0] as GameObject,transform);
		safeItem.transform.position=new Vector3(0,height);
		safeItem.transform.localEulerAngles = new Vector3 (0,Random.Range (90,360));
	}
    /// <summary>
    /// 生成当前关卡
    /// </summary>
	private void InsCurLevelItem(){
		// Splits the level into thirds. With 20 items, indices below 6 use the first odds row, 6
		// to 11 the second, and 12 onward the third. Index 0 is always itemNormal[0] and the last
		// index is always item_finish, whatever the tier.
		int lvlPart1=curLevelNeedItem/3;
		int lvlPart2=lvlPart1*2;
		int randomRange=10;
		int randomRange2 = Random.Range (5, 8);
		GameObject curItem=null;
		GameObject ins=null;
		for (int i = 0; i < curLevelNeedItem; i++) {
			if(i==curLevelNeedItem-1){
				curItem=item_finish as GameObject;
			}else if(i==0){
				curItem=itemNormal[0] as GameObject;
			}else if(curLevel<=5){
				if(i<lvlPart1){
					curItem=GetItem (100,0,0,0,0,0,0,0,0);
				}else if(i<lvlPart2){
					curItem=GetItem (50,100,0,0,0,0,0,0,0);
				}else{
					curItem=GetItem (0,50,100,0,0,0,0,0,0);
				}
			}else if(curLevel<=10){
				if(i<lvlPart1){
					curItem=GetItem (50,100,0,0,0,0,0,0,0);
				}else if(i<lvlPart2){
					curItem=GetItem (0,50,100,0,0,0,0,0,0);
				}else{
					curItem=GetItem (0,50,0,0,0,100,0,0,0);
				}
			}else if(curLevel<=15){
				if(i<lvlPart1){
					curItem=GetItem (33,66,100,0,0,0,0,0,0);
				}else if(i<lvlPart2){
					curItem=GetItem (0,33,66,0,0,100,0,0,0);
				}else{
					curItem=GetItem (0,0,33,66,0,100,0,0,0);
				}
			}else if(curLevel<=20){
				if(i<lvlPart1){
					curItem=GetItem (0,33,66,0,0,100,0,0,0);
				}else if(i<lvlPart2){
					curItem=GetItem (0,0,33,66,0,100,0,0,0);
				}else{
					curItem=GetItem (0,0,0,33,0,66,100,0,0);
				}
			}else if(curLevel<=30){
				if(i<lvlPart1){
					curItem=GetItem (0,25,50,75,0,100,0,0,0);
				}else if(i<lvlPart2){
					curItem=GetItem (0,0,25,50,0,75,100,0,0);
				}else{
					curItem=GetItem (0,0,0,25,50,75,100,0,0);
				}
			}else if(curLevel<=40){
				if(i<lvlPart1){
					curItem=GetItem (0,20,40,60,0,80,100,0,0);
				}else if(i<lvlPart2){
					curItem=GetItem (0,0,20,40,60,80,100,0,0);
				}else{
					curItem=GetItem (0,0,20,40,60,0,80,100,0);
				}
			}else if(curLevel<=100){
				if(i<lvlPart1){
					curItem=GetItem (0,0,20,40,60,80,100,0,0);
				}else if(i<lvlPart2){
					curItem=GetItem (0,0,0,20,40,60,80,100,0);
				}else{
					curItem=GetItem (0,0,0,20,40,0,60,80,100);
				}
			}else{
				if(i<lvlPart1){
					curItem=GetItem (0,0,10,25,60,75,100,0,0);
				}else if(i<lvlPart2){
					curItem=GetItem (0,0,0,10,35,60,75,100,0);
				}else{
					curItem=GetItem (0,0,0,10,35,0,60,75,100);
				}
			}
			// Items are parented to this object at local height curHeight.
			ins=Instantiate (curItem, transform);
			ins.transform.localPosition=new Vector3(0,curHeight,0);
			curHeight-=gap;
            //判断是否要设置特殊角度
            if (i==0) {
				// The first item gets a turn from 90 to 359 degrees.
				ins.transform.localEulerAngles = new Vector3(0,Random.Range(90,360),0);
			}else if(curLevel==1){
				// On level 1, indices up to 5 are turned at random. Indices 6 to 15 then keep the
				// prefab's angle while randomRange counts down from 10, and every later index is
				// turned again.
				if(i>5){
					if(randomRange>0){
						randomRange--;
					}else{
						ins.transform.localEulerAngles = new Vector3(ins.transform.localEulerAngles.x, Random.Range(0, 24) * insItemAngle, ins.transform.localEulerAngles.z);
					}
				}else{
					ins.transform.localEulerAngles = new Vector3(ins.transform.localEulerAngles.x, Random.Range(0, 24) * insItemAngle, ins.transform.localEulerAngles.z);
				}
			}else if(curLevel<=3){
				// Levels 2 and 3 work the same way, but the unturned run starts at index 11 and
				// lasts 5 to 7 items.
				if(i>10){
					if(randomRange2>0){
						randomRange2--;
					}else{
						ins.transform.localEulerAngles = new Vector3(ins.transform.localEulerAngles.x, Random.Range(0, 24) * insItemAngle, ins.transform.localEulerAngles.z);
					}
				}else{
					ins.transform.localEulerAngles = new Vector3(ins.transform.localEulerAngles.x, Random.Range(0, 24) * insItemAngle, ins.transform.localEulerAngles.z);
				}
			}else{
				// From level 4, every item after the first is turned to a random 15-degree step.
				ins.transform.localEulerAngles = new Vector3(ins.transform.localEulerAngles.x, Random.Range(0, 24) * insItemAngle, ins.transform.localEulerAngles.z);
			}
			// The count is raised before the crystal and shield checks, so they see this item's
			// running number, continuing from earlier builds.
			curInsItemCount++;
			InsCrystal (curInsItemCount, ins);
			InsShield (curInsItemCount, ins);
		}
	}
    /// <summary>
    /// 根据概率返回要生成的方块的对象
    /// </summary>
	private GameObject GetItem(int prob_normal,int prob_death_lv_0,int prob_death_lv_1,int prob_death_lv_2,int prob_death_lv_3,
        int prob_deathMove_lv_0,int prob_deathMove_lv_1,int prob_deathMove_lv_2,int prob_deathMove_lv_3){
		GameObject curItem=null;
		// The roll (0 to 99) is compared with <= against each threshold in order, and the first
		// match picks a random prefab from that folder. Because of <=, a first threshold of 0
		// still takes roll 0, and a threshold no higher than an earlier one is never reached.
		// Every call here includes a threshold of 100, which no roll passes.
		int randomItemsCount = Random.Range (0, 100);
		if(randomItemsCount<=prob_normal){
			curItem=itemNormal[Random.Range(0,itemNormal.Length)]as GameObject;
		}else if (randomItemsCount<=prob_death_lv_0) {
			curItem=itemDeath_lv_0[Random.Range(0,itemDeath_lv_0.Length)]as GameObject;
		}else if(randomItemsCount<=prob_death_lv_1){
			curItem=itemDeath_lv_1[Random.Range(0,itemDeath_lv_1.Length)]as GameObject;
		}else if(randomItemsCount<=prob_death_lv_2){
			curItem=itemDeath_lv_2[Random.Range(0,itemDeath_lv_2.Length)]as GameObject;
		}else if(randomItemsCount<=prob_death_lv_3){
			curItem=itemDeath_lv_3[Random.Range(0,itemDeath_lv_3.Length)]as GameObject;
		}else if(randomItemsCount<=prob_deathMove_lv_0){
			curItem=itemDeathMove_lv_0[Random.Range(0,itemDeathMove_lv_0.Length)]as GameObject;
		}else if(randomItemsCount<=prob_deathMove_lv_1){
			curItem=itemDeathMove_lv_1[Random.Range(0,itemDeathMove_lv_1.Length)]as GameObject;
		}else if(randomItemsCount<=prob_deathMove_lv_2){
			curItem=itemDeathMove_lv_2[Random.Range(0,itemDeathMove_lv_2.Length)]as GameObject;
		}else if(randomItemsCount<=prob_deathMove_lv_3){
			curItem=itemDeathMove_lv_3[Random.Range(0,itemDeathMove_lv_3.Length)]as GameObject;
		}
		return curItem;
	}
	/// <summary>
	/// Starts a survival segment with itemNormal[0] at the current height, turned 90 to 359
	/// degrees. It is counted like other items but gets no crystal or shield check, and then ten
	/// more items are added.
	/// </summary>
	public void SurvivalMode_InsItem(){
		GameObject safeItem=Instantiate(itemNormal[0] as GameObject,transform);
		safeItem.transform.localPosition=new Vector3(0,curHeight,0);
		safeItem.transform.localEulerAngles = new Vector3(0,Random.Range(90,360));
		curHeight-=gap;
		curInsItemCount++;
		SurvivalMode_InsCurItem (10);
	}
	/// <summary>
	/// Stores the nine percentages for one band; every row passed in here sums to 100.
	/// </summary>
	private void InputRate(int _normal,int _death_lv_0,int _death_lv_1,int _death_lv_2,int _death_lv_3,int moveDeath_lv_0,int moveDeath_lv_1,int moveDeath_lv_2,int moveDeath_lv_3){
		rate_normal=_normal;
		rate_death_lv_0=_death_lv_0;
		rate_death_lv_1=_death_lv_1;
		rate_death_lv_2=_death_lv_2;
		rate_death_lv_3=_death_lv_3;
		rate_moveDeath_lv_0=moveDeath_lv_0;
		rate_moveDeath_lv_1=moveDeath_lv_1;
		rate_moveDeath_lv_2=moveDeath_lv_2;
		rate_moveDeath_lv_3=moveDeath_lv_3;
	}
	/// <summary>
	/// Whether items keep the same angle is decided once per batch, from curInsItemCount at entry.
	/// The chance is 50% below a count of 10 and falls to 5% from 110 on. When it holds, the first
	/// 4 to 6 items keep their prefab angle and the rest are turned at random.
	/// </summary>
	public void SurvivalMode_InsCurItem(int curNeedInsCount){
		GameObject curItem=null;
		GameObject ins=null;
		int randomRange=Random.Range(4,7);
		bool isSameInsAngle=false;
		if (curInsItemCount < 10) {
			isSameInsAngle=IsInsSameAngle (50);
		}else if(curInsItemCount<25){
			isSameInsAngle=IsInsSameAngle (20);
		}else if(curInsItemCount<45){
			// Counts 25 to 44 use the same 15% as the next band.
			isSameInsAngle=IsInsSameAngle (15);
		}else if(curInsItemCount<75){
			isSameInsAngle=IsInsSameAngle (15);
		}else if(curInsItemCount<110){
			isSameInsAngle=IsInsSameAngle (10);
		}else{
			isSameInsAngle=IsInsSameAngle (5);
		}
		// Odds are picked per item from the running count, so one batch can cross bands. Starting
		// at 10, the first item uses the 50/30/20 row; the second, with the count now at 11, uses
		// 45/35/20.
		for(int i=0;i<curNeedInsCount;i++){
			if(curInsItemCount<=10){
				InputRate (50,30,20,0,0, 0,0,0,0);
			}else if(curInsItemCount<=20){
				InputRate (45,35,20,0,0,0,0,0,0);
			}else if(curInsItemCount<=30){
				InputRate (40,35,25,0,0,0,0,0,0);
			}else if(curInsItemCount<=40){
				InputRate (35,35,25,0,0,5,0,0,0);
			}else if(curInsItemCount<=50){
				InputRate (30,40,25,0,0,5,0,0,0);
			}else if(curInsItemCount<=60){
				InputRate (25,40,30,0,0,5,0,0,0);
			}else if(curInsItemCount<=70){
				InputRate (20,40,30,0,0,10,0,0,0);
			}else if(curInsItemCount<=80){
				InputRate (15,45,30,0,0,10,0,0,0);
			}else if(curInsItemCount<=90){
				InputRate (10,45,35,0,0,10,0,0,0);
			}else if(curInsItemCount<=100){
				InputRate (5,45,40,0,0,10,0,0,0);
			}else if(curInsItemCount<=110){
				InputRate (0,45,40,0,0,15,0,0,0);
			}else if(curInsItemCount<=120){
				InputRate (0,40,45,0,0,15,0,0,0);
			}else if(curInsItemCount<=130){
				InputRate (0,35,45,0,0,20,0,0,0);
			}else if(curInsItemCount<=140){
				InputRate (0,30,45,0,0,20,5,0,0);
			}else if(curInsItemCount<=150){
				InputRate (0,25,50,0,0,20,5,0,0);
			}else if(curInsItemCount<=160){
				InputRate (0,20,50,0,0,25,5,0,0);
			}else if(curInsItemCount<=170){
				InputRate (0,15,50,0,0,25,10,0,0);
			}else if(curInsItemCount<=180){
				InputRate (0,10,50,0,0,25,15,0,0);
			}else if(curInsItemCount<=190){
				InputRate (0,5,55,0,0,25,15,0,0);
			}else if(curInsItemCount<=200){
				InputRate (0,0,55,0,0,30,15,0,0);
			}else if(curInsItemCount<=210){
				InputRate (0,0,50,0,0,35,15,0,0);
			}else if(curInsItemCount<=220){
				InputRate (0,0,45,0,0,35,20,0,0);
			}else if(curInsItemCount<=230){
				InputRate (0,0,40,0,0,35,25,0,0);
			}else if(curInsItemCount<=240){
				InputRate (0,0,35,5,0,35,25,0,0);
			}else if(curInsItemCount<=260){
				InputRate (0,0,25,5,0,45,25,0,0);
			}else if(curInsItemCount<=280){
				InputRate (0,0,15,5,0,45,35,0,0);
			}else if(curInsItemCount<=300){
				InputRate (0,0,5,15,0,45,35,0,0);
			}else if(curInsItemCount<=320){
				InputRate (0,0,5,15,0,35,45,0,0);
			}else if(curInsItemCount<=340){
				InputRate (0,0,5,25,0,25,45,0,0);
			}else if(curInsItemCount<=360){
				InputRate (0,0,5,25,10,25,35,0,0);
			}else if(curInsItemCount<=380){
				InputRate (0,0,5,35,10,25,25,0,0);
			}else if(curInsItemCount<=400){
				InputRate (0,0,5,35,20,25,15,0,0);
			}else if(curInsItemCount<=420){
				InputRate (0,0,5,25,30,25,15,0,0);
			}else if(curInsItemCount<=440){
				InputRate (0,0,5,15,30,25,15,10,0);
			}else if(curInsItemCount<=460){
				InputRate (0,0,5,15,20,25,15,20,0);
			}else if(curInsItemCount<=480){
				InputRate (0,0,5,15,15,25,15,20,5);
			}else{
				InputRate (0,0,5,15,15,25,15,15,10);
			}
			// The percentages become running totals. The row 35,35,25,0,0,5 gives
			// 35,70,95,95,95,100,100,100,100, so rolls 71 to 95 give death_lv_1 and rolls 96 to 99
			// give moving lv_0.
			curItem = GetItem (rate_normal,
				rate_normal + rate_death_lv_0,
				rate_normal + rate_death_lv_0 + rate_death_lv_1,
				rate_normal + rate_death_lv_0 + rate_death_lv_1 + rate_death_lv_2,
				rate_normal + rate_death_lv_0 + rate_death_lv_1 + rate_death_lv_2 + rate_death_lv_3,
				rate_normal + rate_death_lv_0 + rate_death_lv_1 + rate_death_lv_2 + rate_death_lv_3 + rate_moveDeath_lv_0,
				rate_normal + rate_death_lv_0 + rate_death_lv_1 + rate_death_lv_2 + rate_death_lv_3 + rate_moveDeath_lv_0 + rate_moveDeath_lv_1,
				rate_normal + rate_death_lv_0 + rate_death_lv_1 + rate_death_lv_2 + rate_death_lv_3 + rate_moveDeath_lv_0 + rate_moveDeath_lv_1 + rate_moveDeath_lv_2,
				rate_normal + rate_death_lv_0 + rate_death_lv_1 + rate_death_lv_2 + rate_death_lv_3 + rate_moveDeath_lv_0 + rate_moveDeath_lv_1 + rate_moveDeath_lv_2 + rate_moveDeath_lv_3
			);
			ins = Instantiate (curItem, transform);
			ins.transform.localPosition=new Vector3(0,curHeight,0);
			curHeight-=gap;
			curInsItemCount++;
			InsCrystal (curInsItemCount, ins);
			InsShield (curInsItemCount, ins);
			// Example with randomRange 5: items one to five skip the turn, the fifth clears the
			// flag, and items six to ten are turned.
			if(isSameInsAngle) {
				randomRange--;
				if(randomRange<=0){
					isSameInsAngle=false;
				}
			}else{
				ins.transform.localEulerAngles = new Vector3(ins.transform.localEulerAngles.x, Random.Range(0, 24) * insItemAngle, ins.transform.localEulerAngles.z);
			}
		}
	}
	/// <summary>
	/// On every crystalRandom-th item, picks a random child of the item and puts a crystal under
	/// that child's first child tagged "Normal". If there is no such child, no crystal is placed.
	/// The parameter hides the field of the same name.
	/// </summary>
	private void InsCrystal(int curInsItemCount,GameObject item){
		if(curInsItemCount%crystalRandom==0){
			int choosePartIndex=Random.Range(0,item.transform.childCount);
			Transform choosePart=item.transform.GetChild(choosePartIndex);
			for(sbyte i = 0;i < choosePart.childCount;i++){
				if(choosePart.GetChild(i).CompareTag("Normal")){
					Instantiate (crystalPref, choosePart.GetChild(i));
					break;
				}
			}
		}
	}
	/// <summary>
	/// On every 50th item, puts a shield under a random child of a random child of the item, so the
	/// chosen child must have children of its own.
	/// </summary>
	private void InsShield(int curInsItemCount,GameObject item){
		if(curInsItemCount%shieldRandom==0){
			int choosePartIndex=Random.Range(0,item.transform.childCount);
			Transform choosePart=item.transform.GetChild(choosePartIndex);
					Instantiate(shieldPref,choosePart.GetChild(Random.Range(0,choosePart.childCount)));
		}
	}
    /// <summary>
    /// 判断是否生成相同角度方块
    /// </summary>
	private bool IsInsSameAngle(int prob){
		int isSameRandom=Random.Range(0,100);
		if(isSameRandom<prob){
			return true;
		}else{
			return false;
		}
	}
	/// <summary>
	/// Meant to be started as a coroutine; after t seconds it destroys every child of tsf. Indexing
	/// by i still reaches every child, because Destroy takes effect only at the end of the frame,
	/// so childCount and the child order stay fixed during the loop.
	/// </summary>
	public IEnumerator DestroyAllChild(Transform tsf,float t){
		yield return new WaitForSeconds (t);
		for (int i = 0; i < tsf.childCount; i++) {
			Destroy (tsf.GetChild(i).gameObject);
		}
	}
	/// <summary>
	/// Picks Chinese for the simplified, traditional or generic Chinese system language and English
	/// otherwise. It then splits the matching TextAsset under Language on '\n' and appends it line
	/// by line.
	/// </summary>
	private void ReadLanguageData(){
		if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.Chinese) {
			language = Language.Chinese;
		}else{
			language = Language.English;
		}
		string str = "English";
		switch (_instance.language) {
		case Controller.Language.English:
			str= "English";
			break;
		case Controller.Language.Chinese:
			str = "Chinese";
			break;
		default:
			break;
		}
		string[] strs=(Resources.Load ("Language/"+str,typeof(TextAsset))).ToString ().Split ('\n');
		for (int i = 0; i < strs.Length; i++) {
			_instance.languageList.Add (strs[i]);
		}
	}
	/// <summary>
	/// Should be called after the Select methods, so the saved names match the current draw.
	/// themeName holds the index, not the full sprite name.
	/// </summary>
	public void NoteTheme_Face_Effect(){
		note_effectName = effectName;
		note_faceName = faceName;
		note_themeName = themeName;
	}

	/// <summary>
	/// Runs once per tick. At zero it clamps the value, stops the repeat, shows "00 : 00", starts
	/// the shake on whichever panel it finds, and sets canGetReward. Otherwise it lowers the count
	/// by one and shows minutes and seconds.
	/// </summary>
	private void UpdateRewardRemainingTime(){
		if (remainingTime <= 0) {
			remainingTime = 0;
			min_remainingTime_show = "00";
			sec_remainingTime_show = "00";
			CancelUpdateRewardRemainingTime ();
			if (SceneManager.GetActiveScene ().name == "menu") {
				// Menu and complexPlane are cached, but each lookup clears the other, so after a
				// scene change the right one is searched for again. A destroyed cached object also
				// compares equal to null in Unity, which forces a fresh search.
				if (menu == null) {
					menu = GameObject.FindObjectOfType<Canvas> ().GetComponent<Menu> ();
					complexPlane = null;
				}
				menu.timeText.text = "00 : 00";
				menu.InvokeRewardBtnShakeAnim ();
			} else if (_instance.pause) {
				if (complexPlane == null) {
					complexPlane = 	GameObject.FindObjectOfType<Canvas>().transform.Find ("complexPlane").GetComponent<ComplexPlane> ();
					menu = null;
				}
				if (complexPlane.gameObject.activeSelf) {
					complexPlane.remainTimeText.text = "00 : 00";
					complexPlane.InvokeRemainTimeShakeAnim ();
				}
			}
			canGetReward = true;
		}else{
			remainingTime--;
			// Example: 125 drops to 124, giving 2 minutes and 4 seconds, shown as "02 : 04".
			min_remainingTime = remainingTime / 60;
			sec_remainingTime = remainingTime % 60;
			min_remainingTime_show = min_remainingTime>9?min_remainingTime.ToString():"0"+min_remainingTime.ToString();
			sec_remainingTime_show = sec_remainingTime>9?sec_remainingTime.ToString():"0"+sec_remainingTime.ToString();
			if (SceneManager.GetActiveScene ().name == "menu") {
				if (menu == null) {
					menu = GameObject.FindObjectOfType<Canvas> ().GetComponent<Menu> ();
					complexPlane = null;
				}
				menu.timeText.text=min_remainingTime_show+" : "+sec_remainingTime_show;
			} else {
				if (complexPlane == null) {
					complexPlane = 	GameObject.FindObjectOfType<Canvas>().transform.Find ("complexPlane").GetComponent<ComplexPlane> ();
					menu = null;
				}
				if (complexPlane.gameObject.activeSelf) {
					complexPlane.ShowReaminTime (min_remainingTime_show + " : " + sec_remainingTime_show);
				}
			}
		}
	}
	/// <summary>
	/// The first tick comes after startime seconds, then one every second until cancelled. Each
	/// tick counts down whatever remainingTime holds at that moment.
	/// </summary>
	public void InvokeUpdateRewardRemainingTime(int startime){
		InvokeRepeating ("UpdateRewardRemainingTime",startime,1);
	}
	public void CancelUpdateRewardRemainingTime(){
		CancelInvoke ("UpdateRewardRemainingTime");
	}
	/// <summary>
	/// Called once a second by the repeat started in Awake.
	/// </summary>
	private void AdTime(){
		adTime++;
	}
}
