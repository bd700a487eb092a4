/*
 * Builds the shop screen and switches between its four tab pages: theme, effect, face and crystal.
 * Start looks up every child by name, wires the buttons, loads the two entry prefabs and then
 * calls LoadInventory, which fills each tab's content parent from the controller's sprite lists.
 * Each item entry receives its sprite, price, tab type and a reference back to this panel.
 * UpdateLoadInventory re-binds the existing entries of one tab in the same order, so it depends on
 * Start having run. The back button slides the panel to where it started, then fades the menu back
 * in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ShopPanel : MonoBehaviour {
    /// <summary>
    /// Sibling panel under the same parent; OnBackClick fades its CanvasGroup back to full opacity
    /// and re-enables its raycasts.
    /// </summary>
    private GameObject menuPanel;
    private GameObject theme;
    private GameObject effect;
    private GameObject face;
    private GameObject crystal;
    /// <summary>
    /// Parents inside each tab page that hold the instantiated entries; UpdateLoadInventory walks
    /// their children by index.
    /// </summary>
    private Transform theme_content;
    private Transform effect_content;
    private Transform face_content;
    private Transform crystal_content;

    private Button backBtn;
    private Button crystalBtn;
    private Button themeBtn;
    private Button effectBtn;
    private Button faceBtn;
    private Text shopText;
    private Text crystalText;
    private Text themeText;
    private Text effectText;
    private Text faceText;

    /// <summary>
    /// Panel position captured in Start, before any tween moves it; OnBackClick tweens back to it.
    /// </summary>
    private Vector3 recordPos;
    /// <summary>
    /// Entry templates loaded from Resources; inventory is used for the theme, face and effect
    /// tabs, crystalInventory only for the crystal tab.
    /// </summary>
    private GameObject inventory;
    private GameObject crystalInventory;

    /// <summary>
    /// Each value is both the child object name looked up in Start and the type tag handed to
    /// entries and to UpdateLoadInventory, so changing one changes both uses.
    /// </summary>
    private const string type_theme   = "theme";
    private const string type_effect  = "effect";
    private const string type_face    = "face";

    /// <summary>
    /// Parallel arrays: crystal entry i gets crystalCount[i] and crystalPrice[i], so both must keep
    /// the same length, since the loop bound comes from crystalCount alone.
    /// </summary>
    private int[] crystalCount = new int[] { 1, 1000};
    private int[] crystalPrice = new int[] { 6,6 };

    /// <summary>
    /// Price for every paid entry in the matching tab; only the third theme entry uses a fixed 1000
    /// instead.
    /// </summary>
    private int themePrice  = 50; 
    private int facePrice   = 50;
    private int effectPrice = 50;

    private void Start(){
        this.recordPos = transform.position;

        menuPanel = transform.parent.Find("menuPanel").gameObject;

        theme   = transform.Find(type_theme).gameObject;
        effect  = transform.Find(type_effect).gameObject;
        face    = transform.Find(type_face).gameObject;
        crystal = transform.Find("crystal").gameObject;

        backBtn = transform.Find("backBtn").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackClick);

        crystalBtn  = transform.Find("crystalBtn").GetComponent<Button>();
        themeBtn    = transform.Find("themeBtn").GetComponent<Button>();
        effectBtn   = transform.Find("effectBtn").GetComponent<Button>();
        faceBtn     = transform.Find("faceBtn").GetComponent<Button>();

        crystalBtn.onClick.AddListener(OnCrystalClick);
        themeBtn.onClick.AddListener(OnThemeClick);
        effectBtn.onClick.AddListener(OnEffectClick);
        faceBtn.onClick.AddListener(OnFaceClick);

        shopText    = transform.Find("shop/shopText").GetComponent<Text>();
        crystalText = crystalBtn.transform.Find("crystalText").GetComponent<Text>();
        themeText   = themeBtn.transform.Find("themeText").GetComponent<Text>();
        effectText  = effectBtn.transform.Find("effectText").GetComponent<Text>();
        faceText    = faceBtn.transform.Find("faceText").GetComponent<Text>();

        // Content parents and prefabs must be assigned before LoadInventory at the end of Start,
        // which instantiates into them.
        theme_content   = theme.transform.Find("content");
        effect_content  = effect.transform.Find("content");
        face_content    = face.transform.Find("content");
        crystal_content = crystal.transform.Find("content");

        inventory         = Resources.Load("Prefab/UI/inventory", typeof(GameObject)) as GameObject;
        crystalInventory  = Resources.Load("Prefab/UI/crystalInventory", typeof(GameObject)) as GameObject;

        // Labels are read from the controller's language table by fixed index, so that table needs
        // at least 16 entries.
        shopText.text    = Controller._instance.languageList[11];
        crystalText.text = Controller._instance.languageList[12];
        themeText.text   = Controller._instance.languageList[13];
        effectText.text  = Controller._instance.languageList[14];
        faceText.text    = Controller._instance.languageList[15];

        LoadInventory();
    }

    private void LoadInventory(){
        // Theme entries reorder the sprites: slot 0 shows sprite 1 for free, slot 1 shows sprite
        // 0, slot 2 shows the last sprite at 1000, and later slots shift back by one. With 5
        // sprites the slots show sprites 1, 0, 4, 2, 3. The list needs at least two sprites.
        for(sbyte i = 0; i < Controller._instance.themeSpriteList.Count; i++){
            GameObject _gameObject = Instantiate(inventory, theme_content);
            if (i == 0)
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.themeSpriteList[1], 0, type_theme, this);
            }
            else if (i == 1)
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.themeSpriteList[0], themePrice, type_theme, this);
            }
            else if (i == 2)
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.themeSpriteList[Controller._instance.themeSpriteList.Count - 1], 1000, type_theme, this);
            }
            else
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.themeSpriteList[i - 1], themePrice, type_theme, this);
            }
        }
        // Face entries only swap the first two: slot 0 shows sprite 1 at price 0 and slot 1 shows
        // sprite 0, so 3 sprites give the order 1, 0, 2.
        for (sbyte i = 0; i < Controller._instance.faceSpriteList.Count; i++)
        {
            GameObject _gameObject = Instantiate(inventory, face_content);
            if (i == 0)
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.faceSpriteList[1], 0, type_face, this);
            }
            else if (i == 1)
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.faceSpriteList[0], facePrice, type_face, this);
            }
            else
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.faceSpriteList[i], facePrice, type_face, this);
            }
        }
        // Effects use the same swap-first-two order as faces, with slot 0 free.
        for (sbyte i = 0; i < Controller._instance.effectSpriteList.Count; i++)
        {
            GameObject _gameObject = Instantiate(inventory, effect_content);
            if (i == 0)
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.effectSpriteList[1], 0, type_effect, this);
            }
            else if (i == 1)
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.effectSpriteList[0], effectPrice, type_effect, this);
            }
            else
            {
                _gameObject.GetComponent<Inventory>().GetInventoryInfo(Controller._instance.effectSpriteList[i], effectPrice, type_effect, this);
            }
        }
        // Crystal entries use the separate prefab and component, and receive no tab type or panel
        // reference.
        for (sbyte i = 0; i < crystalCount.Length; i++)
        {
            GameObject _gameObject = Instantiate(crystalInventory, crystal_content);
            _gameObject.GetComponent<CrystalInventory>().GetInventoryInfo(false, crystalCount[i], crystalPrice[i]);
        }
    }
    /// <summary>
    /// Rebinds the already created entries of one tab without instantiating, using the same
    /// index-to-sprite mapping as LoadInventory, so the two must be changed together. Any other
    /// type string, including the crystal tab, does nothing.
    /// </summary>
    public void UpdateLoadInventory(string type){
        switch (type)
        {
            case type_theme:
                for (sbyte i = 0; i < theme_content.childCount; i++)
                {
                    if (i == 0)
                    {
                        theme_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.themeSpriteList[1], 0, type_theme, this);
                    }
                    else if (i == 1)
                    {
                        theme_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.themeSpriteList[0], themePrice, type_theme, this);
                    }
                    else if (i == 2)
                    {
                        theme_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.themeSpriteList[Controller._instance.themeSpriteList.Count-1], 1000, type_theme, this);
                    }
                    else{
                        theme_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.themeSpriteList[i - 1], themePrice, type_theme, this);
                    }
                }
                break;
            case type_effect:
                for (sbyte i = 0; i < effect_content.childCount; i++){
                    if (i == 0){
                        effect_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.effectSpriteList[1], 0, type_effect, this);
                    }
                    else if (i == 1){
                        effect_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.effectSpriteList[0], effectPrice, type_effect, this);
                    }
                    else{
                        effect_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.effectSpriteList[i], effectPrice, type_effect, this);
                    }
                }
                break;
            case type_face:
                for (sbyte i = 0; i < face_content.childCount; i++)
                {
                    if (i == 0)
                    {
                        face_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.faceSpriteList[1], 0, type_face, this);
                    }
                    else if (i == 1)
                    {
                        face_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.faceSpriteList[0], facePrice, type_face, this);
                    }
                    else
                    {
                        face_content.GetChild(i).GetComponent<Inventory>().GetInventoryInfo(Controller._instance.faceSpriteList[i], facePrice, type_face, this);
                    }
                }
                break;
        }
    }

    private void OnBackClick(){
        // The slide back, the menu fade and the deactivation are chained through onComplete, so
        // the panel hides only after it has returned to recordPos and the menu becomes clickable
        // only after its fade ends.
        transform.DOMove(recordPos, Menu.animTime).onComplete = delegate {
            CanvasGroup canvasGroup = menuPanel.GetComponent<CanvasGroup>();
            canvasGroup.DOFade(1,Menu.animTime).onComplete = delegate {
                        canvasGroup.blocksRaycasts = true; };
            gameObject.SetActive(false);
        };

        // These controller reloads and the default theme call run at click time, while the slide
        // tween is still in progress.
        Controller._instance.LoadSelectTheme();
        Controller._instance.LoadSelectFace();
        Controller._instance.LoadSelectEffect();
        transform.parent.GetComponent<Menu>().UseDefaultTheme();
    }
    private void OnCrystalClick(){
        // Clicking the tab that is already showing returns early, so HideAndShow is not run again.
        if(crystal.activeSelf){ return; }
        HideAndShow(crystal, face, effect, theme);
    }
    private void OnThemeClick(){
        if (theme.activeSelf) { return; }
        HideAndShow(theme, face, effect, crystal);
    }
    private void OnEffectClick(){
        if (effect.activeSelf) { return; }
        HideAndShow(effect, face, theme, crystal);
    }
    private void OnFaceClick(){
        if (face.activeSelf) { return; }
        HideAndShow(face, theme, effect, crystal);
    }

    /// <summary>
    /// Shows go_0 and hides only the first active page among go_1 to go_3, so it relies on at most
    /// one other page being visible at a time.
    /// </summary>
    private void HideAndShow(GameObject go_0, GameObject go_1, GameObject go_2, GameObject go_3){
        go_0.gameObject.SetActive(true);
        if (go_1.activeSelf){
            go_1.SetActive(false);
        }else if (go_2.activeSelf){
            go_2.SetActive(false);
        }else if (go_3.activeSelf){
            go_3.SetActive(false);
        }
    }
}
