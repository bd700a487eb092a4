// host/: the scenes and prefabs that a Unity project keeps in its scene and prefab files, built in
// code with only the names, tags, components and placements that the scripts look up or need. Art
// is blank placeholders: a sprite is a name and a size.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using cn.bmob.api;
using cn.sharesdk.unity3d;

public static class Scenes
{
    // Finds or makes the object at PATH below parent (null: a new root), then adds the components.
    public static GameObject Add(GameObject parent, string path, params Type[] components)
    {
        GameObject go = parent;
        // Walks PATH one segment at a time. A segment that already exists under the current object
        // is reused, and any other is created there. So "progress/slider" and then
        // "progress/curLevel/Text" share one progress object. With a null parent the first segment
        // is always new and, unlike with Root, is not put in Engine.roots.
        foreach (string part in path.Split('/'))
        {
            Transform found = go == null ? null : go.transform.Find(part);
            if (found != null) { go = found.gameObject; continue; }
            // A new child gets the flag that Root passes as ui exactly when its parent's transform
            // is a RectTransform. Everything made under a Canvas or a UI prefab is therefore UI
            // too, and anything at the root or under a plain object is not.
            GameObject child = new GameObject(part, go != null && go.transform is RectTransform);
            // Passing false keeps the child's local position, rotation and scale as set, instead
            // of adjusting them to hold a world placement.
            if (go != null) child.transform.SetParent(go.transform, false);
            go = child;
        }
        // Components go only on the last object of the path, even when that object already
        // existed. Each type needs a public parameterless constructor for
        // Activator.CreateInstance.
        foreach (Type t in components) go.AddComponent((Component)Activator.CreateInstance(t));
        return go;
    }
    /// <summary>
    /// Always makes a new top-level object, even when one of that name exists, and records it in
    /// Engine.roots as Instance does for prefab copies. That is why Menu checks for Manager itself
    /// before calling it.
    /// </summary>
    static GameObject Root(string path, bool ui, params Type[] components)
    {
        GameObject go = new GameObject(path, ui);
        foreach (Type t in components) go.AddComponent((Component)Activator.CreateInstance(t));
        Engine.roots.Add(go);
        return go;
    }
    static Text Label(GameObject parent, string path, string text)
    {
        Text t = Add(parent, path, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }
    static GameObject Btn(GameObject parent, string path, bool label = false)
    {
        // Every button gets an Image beside its Button. With label set it also gets a child named
        // Text, which ComplexPlane.Awake reads through Find("Text") on reliveBtn, continueBtn and
        // restartBtn, so those three must be built with label true.
        GameObject b = Add(parent, path, typeof(Button), typeof(Image));
        if (label) Add(b, "Text", typeof(Text));
        return b;
    }
    /// <summary>
    /// Returns its argument so that deactivation can wrap an Add call inline.
    /// </summary>
    static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }
    static GameObject Instance(string prefab, Vector3 position)
    {
        // Copies the template that Register stored under PREFAB, with no parent, so Register must
        // have run before a scene builder calls this.
        GameObject go = Engine.Clone((GameObject)Resources.Load(prefab, typeof(GameObject)), null);
        go.transform.position = position;
        Engine.roots.Add(go);
        return go;
    }
    static void Asset(string path, UnityEngine.Object asset) { Resources.assets[path] = asset; }
    /// <summary>
    /// The sprite takes its name from the last path segment and is always 100 by 100:
    /// "Texture/Menu/c_logo" gives a sprite called c_logo, and a path with no slash uses the whole
    /// path.
    /// </summary>
    static void Sprite(string path) { Asset(path, new Sprite(path.Substring(path.LastIndexOf('/') + 1), 100, 100)); }

    // A prefab template: never woken, only copied.
    static GameObject Prefab(string path, string name, params Type[] components)
    {
        // Built through Add with a null parent, so the template is a fresh root never listed in
        // Engine.roots. Its object name can differ from the Resources path it is stored under.
        GameObject go = Add(null, name, components);
        Asset(path, go);
        return go;
    }
    static GameObject UIPrefab(string path, params Type[] components)
    {
        // Made directly rather than through Add, because Add never makes a UI object at the root.
        // The name is the last path segment, so "Prefab/UI/inventory" is named inventory.
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
        foreach (Type t in components) go.AddComponent((Component)Activator.CreateInstance(t));
        Asset(path, go);
        return go;
    }

    public static void Register()
    {
        // Clearing first lets a second call replace every asset instead of mixing old and new
        // ones. The scene table maps a scene name to the method that builds that scene.
        Resources.assets.Clear();
        Engine.scenes["menu"] = Menu;
        Engine.scenes["game"] = Game;

        for (int i = 0; i < 14; i++)
        {
            // Names are two digits, so i = 7 gives "07" and the fourteen themes run from theme_00
            // to theme_13. Each theme has a shop sprite, a background sprite and two textures.
            string n = i.ToString("00");
            Sprite("Texture/Shop/themeSprite/theme_" + n);
            Sprite("Texture/Theme/Bg/bg_" + n);
            Asset("Texture/Theme/itemDeath_" + n, new Texture("itemDeath_" + n));
            Asset("Texture/Theme/itemNormal_" + n, new Texture("itemNormal_" + n));
        }
        for (int i = 0; i < 3; i++)
        {
            string n = i.ToString("00");
            Sprite("Texture/Shop/faceSprite/face_" + n);
            Sprite("Texture/FaceSprite/face_" + n);
            Sprite("Texture/Shop/effectSprite/effect_" + n);
            // Each of the three effect templates carries its ParticleSystem on a child named
            // particle.
            Add(Prefab("Prefab/Effect/effect_" + n, "effect_" + n), "particle", typeof(ParticleSystem));
        }
        foreach (string s in new[] { "c_logo", "e_logo", "music_on", "music_off", "sound_on", "sound_off", "shake_on", "shake_off", "deathAnim_on", "deathAnim_off" })
            Sprite("Texture/Menu/" + s);
        // Five explanation pages, numbered 1 to 5, each in a c_ and an e_ variant.
        for (int i = 1; i <= 5; i++) { Sprite("Texture/Explain/c_explain_" + i); Sprite("Texture/Explain/e_explain_" + i); }
        foreach (string s in new[] { "Texture/Common/crystal", "Texture/SharePanel/c_logo", "Texture/SharePanel/e_logo", "Texture/SharePanel/QR_android", "Texture/Shop/TV", "Texture/Shop/shop_like", "Texture/Shop/shop_share", "Texture/Shop/shop_fb" })
            Sprite(s);
        foreach (string s in new[] { "death", "break", "rebound" }) Asset("Music/" + s, new AudioClip(s));

        // One instance of each material is shared by every tile of every layer and by the finish.
        // A change to either material's properties therefore shows on all of them at once.
        Material death = new Material("itemDeath"), normal = new Material("itemNormal");
        Asset("Prefab/Material/itemDeath", death);
        Asset("Prefab/Material/itemNormal", normal);

        // The ball template is tagged Ball, which is the tag ComplexPlane searches for to revive
        // it.
        GameObject ball = Prefab("Prefab/ball", "ball", typeof(Ball), typeof(MeshRenderer), typeof(TrailRenderer), typeof(Animator), typeof(SphereCollider), typeof(Rigidbody));
        ball.tag = "Ball";
        ball.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
        ball.GetComponent<MeshRenderer>().sharedMaterial = new Material("ball");
        Add(ball, "fireTrail", typeof(ParticleSystem), typeof(BallChild));
        Add(ball, "blood", typeof(ParticleSystem));
        // The face sits at local z -1, on the camera's side of the ball, since both cameras stand
        // at z -7.
        Add(ball, "face", typeof(SpriteRenderer)).transform.localPosition = new Vector3(0, 0, -1);
        Inactive(Add(ball, "shield"));

        // Two plain layers come first. Then each level lv gets a still layer and a moving layer
        // with lv + 1 death tiles: lv_0 has one, at slot 6, and lv_3 has four, at slots 6 to 9.
        Layer("Prefab/ItemNormal/item_0", normal);
        Layer("Prefab/ItemNormal/item_1", normal);
        for (int lv = 0; lv < 4; lv++)
        {
            Deaths(Layer("Prefab/ItemDeath/lv_" + lv + "/item", normal), lv + 1, death);
            Deaths(Layer("Prefab/ItemDeathMove/lv_" + lv + "/item", normal), lv + 1, death);
        }
        GameObject finish = Prefab("Prefab/item_finish", "item_finish", typeof(Item));
        // The finish layer fills all twelve slots and has neither a slab collider nor the Pass
        // tag, so it has no gap.
        for (int slot = 0; slot < 12; slot++) Tile(finish, slot, "Finish", normal);

        // The crystal and shield pickups differ by tag and by the crystal's TweenRotation, and
        // share Pickup's offset and box size.
        GameObject crystal = Prefab("Prefab/crystal", "crystal", typeof(BoxCollider), typeof(TweenRotation));
        crystal.tag = "Crystal";
        Pickup(crystal);
        GameObject shield = Prefab("Prefab/shield", "shield", typeof(BoxCollider));
        shield.tag = "Shield";
        Pickup(shield);
        // deathAnim and congratulation are empty templates with no components or children.
        Prefab("Prefab/deathAnim", "deathAnim");
        Prefab("Prefab/congratulation", "congratulation");

        // UI templates follow: the score popup, a shop item cell, a crystal purchase cell, the
        // share panel, and the leaderboard row that BillboardPanel copies into each board's
        // content.
        UIPrefab("Prefab/getScoreText", typeof(Text), typeof(GetScoreText));
        GameObject inventory = UIPrefab("Prefab/UI/inventory", typeof(Inventory), typeof(Button));
        Add(inventory, "image", typeof(Image));
        Add(inventory, "priceText", typeof(Text));
        Add(Btn(inventory, "selectBtn"), "selected");
        Add(inventory, "crystalImage", typeof(Image));
        Inactive(Add(inventory, "btn", typeof(Image)));
        GameObject crystalInventory = UIPrefab("Prefab/UI/crystalInventory", typeof(CrystalInventory));
        Add(crystalInventory, "count", typeof(Text));
        Add(crystalInventory, "price", typeof(Text));
        Btn(crystalInventory, "buyBtn", true);
        Add(crystalInventory, "Image", typeof(Image));
        GameObject share = UIPrefab("Prefab/UI/sharePanel", typeof(SharePanel));
        foreach (string s in new[] { "logoImage", "QR" }) Add(share, s, typeof(Image));
        foreach (string s in new[] { "desText", "curLvText", "bestScoreText" }) Add(share, s, typeof(Text));
        RankRow(UIPrefab("Prefab/UI/rankContainer", typeof(RankContainer)));
    }

    // A tower layer: a Pass slab reaching 0.5 below the tiles round twelve 30° slots of radius 1.
    // The slot at angle a stands under the ball (x 0, z -1) when the layer is turned -a; slots 10
    // and 11 (300° and 330°) are left open, so a layer turned 90°-359° never has its gap there.
    static GameObject Layer(string path, Material normal)
    {
        GameObject layer = Prefab(path, "item", typeof(Item), typeof(BoxCollider));
        layer.tag = "Pass";
        BoxCollider slab = layer.GetComponent<BoxCollider>();
        // The slab's centre at -0.2 with height 0.6 spans y -0.5 to 0.1, and 0.1 is also the top
        // of each 0.2-high tile at y 0. Its 3.2 width reaches 1.6 from the axis, past the 1.5
        // outer edge of a tile centred at radius 1 with depth 1.
        slab.center = new Vector3(0, -0.2f, 0);
        slab.size = new Vector3(3.2f, 0.6f, 3.2f);
        // part is made before any tile so that it exists on its own. Tile looks it up by the same
        // name and reuses it, so tiles become its children in slot order, which Deaths depends on.
        Add(layer, "part");
        for (int slot = 0; slot < 12; slot++)
            if (slot < 10) Tile(layer, slot, "Normal", normal);
        return layer;
    }
    static void Tile(GameObject layer, int slot, string tag, Material material)
    {
        GameObject tile = new GameObject("tile");
        tile.tag = tag;
        tile.AddComponent<MeshRenderer>().sharedMaterial = material;
        tile.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.2f, 1);
        tile.transform.SetParent(Add(layer, "part").transform, false);
        // Worked example: slot 0 gives (0, 0, -1), under the ball, and slot 3 (90°) gives (-1, 0,
        // 0). Turning the tile slot × 30° about y lays its 1-long side along the radius and its
        // 0.5 side along the ring.
        double a = slot * 30 * Math.PI / 180;
        tile.transform.localPosition = new Vector3((float)-Math.Sin(a), 0, (float)-Math.Cos(a));
        tile.transform.localEulerAngles = new Vector3(0, slot * 30, 0);
    }
    // Death tiles from slot 6 on, away from the gap.
    static void Deaths(GameObject layer, int count, Material death)
    {
        // Child index equals slot number only because Layer adds its ten tiles in order under
        // part. count must stay at most 4, since 6 + 4 - 1 = 9 is the last filled slot.
        Transform part = layer.transform.Find("part");
        for (int i = 0; i < count; i++)
        {
            Transform tile = part.GetChild(6 + i);
            tile.tag = "Death";
            tile.GetComponent<MeshRenderer>().sharedMaterial = death;
        }
    }
    // A pickup floats just above the tile it is put on.
    static void Pickup(GameObject go)
    {
        // The offset is local, so 0.25 is measured from whatever the pickup is placed under. On a
        // tile whose top is at 0.1, the 0.2 box spans 0.15 to 0.35, leaving a 0.05 gap.
        go.transform.localPosition = new Vector3(0, 0.25f, 0);
        go.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
    }
    static void RankRow(GameObject row)
    {
        // Rows built this way serve both the copied template and each board's self row;
        // BillboardPanel fills them through RankContainer.GetRankInfo with rank, ID and value.
        foreach (string s in new[] { "rankNum", "name", "score" }) Add(row, s, typeof(Text));
    }

    static void Background(GameObject camera)
    {
        // Both scenes put the same background under their camera. The Bg script starts disabled
        // and its two coment children start inactive.
        GameObject bg = Add(camera, "bg", typeof(SpriteRenderer), typeof(Bg));
        bg.GetComponent<Bg>().enabled = false;
        Inactive(Add(bg, "coment_0"));
        Inactive(Add(bg, "coment_1"));
        Add(camera, "bgParticle", typeof(ParticleSystem));
    }

    static void Menu()
    {
        // Manager is built only when no object of that name exists, so loading the menu again
        // keeps the existing one. Game builds none, so the game scene relies on one left from an
        // earlier menu load. Manager is also built before the Canvas, whose panels read
        // Controller._instance in Awake.
        if (GameObject.Find("Manager") == null)
            Root("Manager", false, typeof(Controller), typeof(MusicManager), typeof(AudioSource), typeof(AudioSource),
                typeof(DataManager), typeof(BmobUnity), typeof(ISAds), typeof(IOSManager));
        Root("SDK", false, typeof(ShareSDK)).tag = "SDK";
        GameObject camera = Root("Main Camera", false, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 1.5f, -7);
        Background(camera);
        // The ball starts over slot 0 of the layer placed at y -0.6, whose tile centre lies at
        // world (0, -0.6, -1).
        Instance("Prefab/ball", new Vector3(0, 0.3f, -1));
        Instance("Prefab/ItemNormal/item_0", new Vector3(0, -0.6f, 0));

        // global:: is needed because inside Scenes the name Menu means the builder method, not the
        // Menu component type.
        GameObject canvas = Root("Canvas", true, typeof(Canvas), typeof(global::Menu));
        GameObject menu = Add(canvas, "menuPanel", typeof(CanvasGroup));
        Btn(menu, "levelModeBth", true);
        Btn(menu, "survivalModeBtn", true);
        Btn(menu, "KTplayBtn");
        Btn(menu, "signBtn");
        Add(Btn(menu, "rewardBtn"), "timeText", typeof(Text));
        Btn(menu, "shopBtn");
        // Each bar hangs under its toggle button and starts hidden. The set bar is turned 90° and
        // the app bar 180° about z.
        GameObject setBar = Inactive(Add(Btn(menu, "setBtn"), "setBar"));
        setBar.transform.localEulerAngles = new Vector3(0, 0, 90);
        foreach (string s in new[] { "musicBtn", "soundBtn", "shakeBtn", "deathAnimBtn" }) Btn(setBar, s);
        GameObject appBar = Inactive(Add(Btn(menu, "appBtn"), "appBar"));
        appBar.transform.localEulerAngles = new Vector3(0, 0, 180);
        foreach (string s in new[] { "facebookBtn", "qqBtn", "twitterBtn" }) Btn(appBar, s);
        Add(menu, "logo", typeof(Image));
        Label(menu, "crystalText", "0");
        Add(Inactive(Add(menu, "hint", typeof(CanvasGroup))), "hintText", typeof(Text));

        GameObject board = Add(menu, "billboardPanel", typeof(BillboardPanel));
        board.transform.position = new Vector3(0, -1500, 0);
        Btn(board, "billboardBtn");
        // These match the paths BillboardPanel looks up under level and survival: title, content,
        // self and count. self is a row built in place that starts hidden, because ShowBoard shows
        // it only for a known player.
        foreach (string s in new[] { "level", "survival" })
        {
            Add(board, s + "/title", typeof(Text));
            Add(board, s + "/content");
            GameObject self = Inactive(Add(board, s + "/self", typeof(RankContainer)));
            RankRow(self);
            Add(board, s + "/count", typeof(Text));
        }

        GameObject name = Inactive(Add(menu, "namePanel", typeof(NamePanel)));
        name.transform.localScale = Vector3.zero;
        Btn(name, "Image/confirmBtn", true);
        Btn(name, "Image/cancelBtn", true);
        // The input field and the text it shows share the one nameText object.
        Add(name, "Image/nameText", typeof(Text), typeof(InputField));

        GameObject shop = Inactive(Add(canvas, "shopPanel", typeof(ShopPanel)));
        // The shop and sign panels start inactive and far to the side, at x 3000.
        shop.transform.position = new Vector3(3000, 960, 0);
        foreach (string s in new[] { "theme", "effect", "face", "crystal" })
        {
            Add(shop, s + "/content");
            // Add(shop, s) finds the section that the content call just made and deactivates it,
            // so only the theme section starts shown.
            if (s != "theme") Inactive(Add(shop, s));
        }
        Btn(shop, "backBtn");
        foreach (string s in new[] { "crystal", "theme", "effect", "face" }) Add(Btn(shop, s + "Btn"), s + "Text", typeof(Text));
        Add(shop, "shop/shopText", typeof(Text));

        GameObject sign = Inactive(Add(canvas, "signPanel", typeof(SignPanel)));
        sign.transform.position = new Vector3(3000, 960, 0);
        for (int i = 0; i < 7; i++)
        {
            // The seven gifts share the name gift, so they are made directly. Add would find the
            // first gift and reuse it, stacking seven sets of components and children on one
            // object.
            GameObject gift = new GameObject("gift", true);
            gift.transform.SetParent(sign.transform, false);
            gift.AddComponent<GetGift>();
            Add(gift, "Image", typeof(Image));
            Add(gift, "desText", typeof(Text));
            Btn(gift, "getBtn", true);
        }
        Btn(sign, "backBtn");
        Add(sign, "signImage/Text", typeof(Text));
    }

    static void Game()
    {
        // The game camera adds CameraFollow and starts where the menu camera does.
        GameObject camera = Root("Main Camera", false, typeof(Camera), typeof(CameraFollow));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 1.5f, -7);
        Background(camera);

        GameObject canvas = Root("Canvas", true, typeof(Canvas), typeof(UI));
        Label(canvas, "crystal/Text", "0");
        Label(canvas, "curScore", "0");
        Add(canvas, "bestScore", typeof(Text));
        Add(Add(canvas, "progress/slider", typeof(Slider)), "Image", typeof(Image));
        Add(canvas, "progress/curLevel/Text", typeof(Text));
        Inactive(Add(canvas, "passCurLevel", typeof(Text), typeof(Animator)));
        Btn(canvas, "pauseBtn");

        // The game-over panel starts inactive and fully transparent. Its children carry the names
        // ComplexPlane.Awake finds, and the three labelled buttons supply the Text children it
        // fills.
        GameObject panel = Inactive(Add(canvas, "complexPlane", typeof(CanvasGroup), typeof(ComplexPlane)));
        panel.GetComponent<CanvasGroup>().alpha = 0;
        Add(panel, "scoreText", typeof(Text));
        Add(panel, "remainTimeText", typeof(Text));
        foreach (string s in new[] { "reliveBtn", "continueBtn", "restartBtn" }) Btn(panel, s, true);
        Btn(panel, "homeBtn");

        Add(Inactive(Add(canvas, "explainBtn", typeof(EventTrigger))), "explainImage", typeof(Image));
        GameObject rate = Inactive(Add(canvas, "rateFace", typeof(RateFace)));
        Add(rate, "desText", typeof(Text));
        Btn(rate, "refusedBtn", true);
        Btn(rate, "acceptBtn", true);

        // A ring trigger round the tower, below the start.
        GameObject effect = Root("ItemEffect", false, typeof(ItemEffect), typeof(BoxCollider));
        effect.transform.position = new Vector3(0, -8, 0);
        // The box spans x and z from -2 to 2 and y from -8.25 to -7.75, wider than a layer's 3.2
        // slab.
        effect.GetComponent<BoxCollider>().size = new Vector3(4, 0.5f, 4);
    }
}
