// The engine's part that the scene and prefab files would play: the prefabs (art is a blank
// placeholder sprite) and the five scenes, built in code with the objects, components and
// references that the game's scripts expect.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

namespace Player
{
    /// <summary>
    /// Builds every prefab once under a hidden holder and registers one builder per scene; each
    /// builder creates that scene's objects and wires their fields to each other and to the shared
    /// prefabs.
    /// </summary>
    public static class Scenes
    {
        public const string Start = "Start";
        /// <summary>
        /// Number of ball skins; it sizes both the ball's sprite list and the item shop's rows, so
        /// their indexes line up.
        /// </summary>
        private const int SkinCount = 6;
        /// <summary>
        /// Inactive holder of all prefabs, which makes each prefab inactive in the hierarchy so
        /// GameObject.Find does not return them; a non-null root also marks Register as done.
        /// </summary>
        private static Transform root;
        private static Transform ball, guide, greenBall, blockParticle, addBallParticle, star, addBall, addGold, rankItem;
        private static Transform[] blocks;

        /// <summary>Registers the prefabs and the scene builders once.</summary>
        public static void Register()
        {
            // A second call returns at once, so the prefabs are never built twice.
            if (root != null) return;
            GameObject holder = new GameObject("Prefabs");
            // Deactivated before any prefab is made under it, and kept across scene loads through
            // DontDestroyOnLoad.
            holder.SetActive(false);
            Object.DontDestroyOnLoad(holder);
            root = holder.transform;
            BuildPrefabs();
            Engine.RegisterScene(Start, () =>
            {
                Make("Splash").AddComponent<Splash>();
                Make("StartScene").AddComponent<StartScene>();
            });
            Engine.RegisterScene("MainMenu", BuildMainMenu);
            Engine.RegisterScene("Levels", BuildLevels);
            Engine.RegisterScene("Game", () => BuildPlay(false));
            // Endless play and level play share one builder; the flag picks the level-mode
            // scripts.
            Engine.RegisterScene("LevelScene", () => BuildPlay(true));
        }

        /// <summary>
        /// Creates an object under parent, or at the scene root when parent is null; with active
        /// false it is switched off right after being made.
        /// </summary>
        private static GameObject Make(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent);
            go.SetActive(active);
            return go;
        }

        private static Text Label(string name, Transform parent = null, string text = "", bool active = true)
        {
            Text t = Make(name, parent, active).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// Makes count blank sprites named by index: Blank("ball", 6) gives ball0 to ball5.
        /// </summary>
        private static Sprite[] Blank(string name, int count) =>
            Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

        private static T Collider<T>(GameObject go, bool trigger) where T : Collider2D, new()
        {
            T c = go.AddComponent<T>();
            c.isTrigger = trigger;
            return c;
        }

        /// <summary>
        /// A pickup is a trigger circle of radius 0.3, unlike the solid block and ball colliders,
        /// with a sound source and the pickup script T.
        /// </summary>
        private static Transform Pickup<T>(string name) where T : MonoBehaviour, new()
        {
            GameObject go = Make(name, root);
            go.AddComponent<SpriteRenderer>();
            Collider<CircleCollider2D>(go, true).radius = 0.3f;
            go.AddComponent<AudioSource>();
            go.AddComponent<T>();
            return go.transform;
        }

        /// <summary>
        /// A block prefab of the given shape: tagged Block, a solid 0.8 by 0.8 box, and a number
        /// label nested as Canvas then Text, which Program.Show leaves out because it sits under a
        /// Block.
        /// </summary>
        private static Transform Block(BlockTypes type)
        {
            GameObject go = Make("Block" + type, root);
            go.tag = "Block";
            go.AddComponent<SpriteRenderer>();
            Collider<BoxCollider2D>(go, false).size = new Vector2(0.8f, 0.8f);
            GameObject canvas = Make("Canvas", go.transform);
            canvas.AddComponent<Canvas>();
            Block b = go.AddComponent<Block>();
            b.blockType = type;
            b.numText = Label("Text", canvas.transform);
            return go.transform;
        }

        private static void BuildPrefabs()
        {
            // The ball: tagged Ball, a solid circle of radius 0.125 with a body, speed 10 and one
            // blank sprite per skin.
            GameObject b = Make("Ball", root);
            b.tag = "Ball";
            b.AddComponent<SpriteRenderer>();
            b.AddComponent<Rigidbody2D>();
            Collider<CircleCollider2D>(b, false).radius = 0.125f;
            b.AddComponent<AudioSource>();
            b.AddComponent<Ball>().ballSpeed = 10f;
            b.AddComponent<ShowCurrItem>().ballSprites = Blank("ball", SkinCount);
            ball = b.transform;

            guide = Make("Guide", root).transform;
            guide.gameObject.AddComponent<SpriteRenderer>();

            GameObject g = Make("GreenBall", root);
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<Rigidbody2D>();
            Collider<CircleCollider2D>(g, false).radius = 0.125f;
            // The green ball starts with a fall velocity of 5 units downward.
            g.AddComponent<GreenBall>().fallVelocity = new Vector2(0, -5);
            greenBall = g.transform;

            blockParticle = Make("BlockParticle", root).transform;
            blockParticle.gameObject.AddComponent<DestoryDelay>();
            addBallParticle = Make("AddBallParticle", root).transform;
            addBallParticle.gameObject.AddComponent<DestoryDelay>();

            star = Pickup<StarBlock>("Star");
            addBall = Pickup<AddBall>("AddBall");
            addGold = Pickup<AddGold>("AddGold");
            // Range(0, 14) makes one prefab for each shape from Rect to Diamond_Vertical, so an
            // index into blocks equals the shape's enum value, which the lookups below rely on;
            // AddGold, AddBall and Star get pickup prefabs instead.
            blocks = Enumerable.Range(0, (int)BlockTypes.AddGold).Select(i => Block((BlockTypes)i)).ToArray();

            ResourcesHUB hub = Make("ResourcesHUB", root).AddComponent<ResourcesHUB>();
            // Ten blank sprites per shape; the hub is registered by name below so scripts can
            // fetch it, while its object stays under the hidden holder.
            hub.rectSprites = Blank("rect", 10);
            hub.pentagonRightSprites = Blank("pentagonRight", 10);
            hub.pentagonBottomSprites = Blank("pentagonBottom", 10);
            hub.pentagonLeftSprites = Blank("pentagonLeft", 10);
            hub.pentagonTopSprites = Blank("pentagonTop", 10);
            hub.regularTriangleRightSprites = Blank("triangleRight", 10);
            hub.regularTriangleBottomSprites = Blank("triangleBottom", 10);
            hub.regularTriangleLeftSprites = Blank("triangleLeft", 10);
            hub.regularTriangleTopSprites = Blank("triangleTop", 10);
            hub.hexagonHorizontalSprites = Blank("hexagonHorizontal", 10);
            hub.hexagonVerticalSprites = Blank("hexagonVertical", 10);
            hub.circularSprites = Blank("circular", 10);
            hub.diamondHorizontalSprites = Blank("diamondHorizontal", 10);
            hub.diamondVerticalSprites = Blank("diamondVertical", 10);
            hub.prefabBlockRect = blocks[(int)BlockTypes.Rect];
            hub.prefabBlockPentagonR = blocks[(int)BlockTypes.Pentagon_Right];
            hub.prefabBlockPentagonD = blocks[(int)BlockTypes.Pentagon_Bottom];
            hub.prefabBlockPentagonL = blocks[(int)BlockTypes.Pentagon_Left];
            hub.prefabBlockPentagonU = blocks[(int)BlockTypes.Pentagon_Top];
            hub.prefabRTriangleR = blocks[(int)BlockTypes.RegularTriangle_Right];
            hub.prefabRTriangleD = blocks[(int)BlockTypes.RegularTriangle_Bottom];
            hub.prefabRTriangleL = blocks[(int)BlockTypes.RegularTriangle_Left];
            hub.prefabRTriangleU = blocks[(int)BlockTypes.RegularTriangle_Top];
            hub.prefabHexagonH = blocks[(int)BlockTypes.Hexagon_Horizontal];
            hub.prefabHexagonV = blocks[(int)BlockTypes.Hexagon_Vertical];
            hub.prefabCircular = blocks[(int)BlockTypes.Circular];
            hub.prefabDiamondH = blocks[(int)BlockTypes.Diamond_Horizontal];
            hub.prefabDiamondV = blocks[(int)BlockTypes.Diamond_Vertical];
            hub.prefabStar = star;
            hub.prefabAddBall = addBall;
            hub.prefabAddGold = addGold;
            hub.prefabGreenBall = greenBall;
            hub.prefabBlockDismissPartical = blockParticle;
            hub.prefabAddBallPartical = addBallParticle;
            Engine.RegisterPrefab("ResourcesHUB", hub.gameObject);

            IAPMain iap = Make("IAPMain", root).AddComponent<IAPMain>();
            // The four arrays are parallel, so index i describes the same product in each: index 1
            // is gold500, paycode 002, 500 Gold, price 12.
            iap.productLists = new[] { "gold200", "gold500", "gold900", "removeads" };
            iap.paycodes = new[] { "001", "002", "003", "004" };
            iap.productNames = new[] { "200 Gold", "500 Gold", "900 Gold", "Remove Ads" };
            iap.productPrices = new[] { 6, 12, 18, 12 };
            Engine.RegisterPrefab("IAPMain", iap.gameObject);

            Engine.RegisterPrefab("TalkingData", Make("TalkingData", root).AddComponent<TalkingData>().gameObject);

            // The leaderboard row prefab is not registered; RankUI gets it directly as itemPrefab.
            GameObject item = Make("RankItem", root);
            item.AddComponent<Image>();
            Label("RankText", item.transform);
            Label("NameText", item.transform);
            Label("ScoreText", item.transform);
            rankItem = item.transform;
        }

        private static void BuildMainMenu()
        {
            // The main menu's objects sit at the scene root; the shop, skin shop, help and rank
            // panels start inactive, and most are reached through fields on MainMenu.
            GameObject menuObj = Make("MainMenu");
            menuObj.AddComponent<AudioSource>();
            MainMenu menu = menuObj.AddComponent<MainMenu>();
            menu.goldText = Label("GoldText");
            menu.musicButton = Make("MusicButton").AddComponent<Button>();
            menu.musicButton.gameObject.AddComponent<Image>();
            menu.musicOn = new Sprite { name = "musicOn" };
            menu.musicOff = new Sprite { name = "musicOff" };
            menu.adButton = Make("AdButton").AddComponent<Button>();
            menu.adButton.gameObject.AddComponent<Image>();
            menu.adOn = new Sprite { name = "adOn" };
            menu.adOff = new Sprite { name = "adOff" };
            menu.rateButton = Make("RateButton").AddComponent<Button>();
            menu.shopButton = Make("ShopButton");
            menu.giftcodeButton = Make("GiftcodeButton");

            Shop shop = Make("Shop", null, false).AddComponent<Shop>();
            shop.mainmenu = menu;
            // These paycodes are the product ids from IAPMain's product list, not the numeric
            // paycodes given to IAPMain.
            shop.paycodes = new[] { "gold200", "gold500", "gold900", "removeads" };

            GameObject itemShop = Make("ShopForItem", null, false);
            ShopForItem items = itemShop.AddComponent<ShopForItem>();
            items.panel = itemShop;
            items.mainmenu = menu;
            items.notEnoughGoldText = Label("NotEnoughGold", itemShop.transform, "Not enough gold", false);
            items.notEnoughGoldText.gameObject.AddComponent<DelayTime>();
            // One row per ball skin, each with empty children named Image, Buy, Ball and
            // SelectImage.
            items.items = Enumerable.Range(0, SkinCount).Select(i =>
            {
                GameObject it = Make("Item" + i, itemShop.transform);
                foreach (string part in new[] { "Image", "Buy", "Ball", "SelectImage" }) Make(part, it.transform);
                return it;
            }).ToArray();
            menu.shopItemObj = itemShop;

            HelpUI help = Make("HelpUI", null, false).AddComponent<HelpUI>();
            help.tog1 = Make("Page1", help.transform).AddComponent<Toggle>();
            // The first help page starts selected; the second keeps the default off.
            help.tog1.isOn = true;
            help.tog2 = Make("Page2", help.transform).AddComponent<Toggle>();
            help.restoreButton = Make("RestoreButton", help.transform).AddComponent<Button>();
            menu.helpObj = help.gameObject;

            RankUI rank = Make("RankUI", null, false).AddComponent<RankUI>();
            rank.layoutGroup = Make("RankList", rank.transform).AddComponent<GridLayoutGroup>();
            rank.itemPrefab = rankItem.gameObject;
            rank.currUsername = Make("Username", rank.transform).AddComponent<InputField>();
            rank.currRank = Label("MyRank", rank.transform);
            rank.currScore = Label("MyScore", rank.transform);
            rank.tipText = Label("TipText", rank.transform);
            rank.changeTip = Label("ChangeTip", rank.transform, "", false);
            rank.changeTip.gameObject.AddComponent<DelayTime>();
            menu.rankPanel = rank.gameObject;

            // Built with no references to or from other objects in this scene.
            Make("SharePanel", null, false).AddComponent<SharePanel>();
        }

        private static void BuildLevels()
        {
            LevelScene scene = Make("LevelScene").AddComponent<LevelScene>();
            scene.scrollContent = Make("Content").AddComponent<RectTransform>();
            scene.levels = Enumerable.Range(0, GameManager.MAXLEVEL).Select(i =>
            {
                // Levels are laid out four to a row, 150 apart across, rows 200 apart from y 100,
                // so Level6 (i = 5) lands at (150, 300); the RectTransform is added before the
                // label child because swapping in a RectTransform does not carry existing children
                // over.
                RectTransform level = Make("Level" + (i + 1), scene.scrollContent).AddComponent<RectTransform>();
                level.anchoredPosition = new Vector2(i % 4 * 150, 100 + i / 4 * 200);
                Label("bright", level, "level " + (i + 1) + " open", false);
                return level;
            }).ToArray();
        }

        /// <summary>
        /// A solid box of size w by h centred at (x, y).
        /// </summary>
        private static GameObject Wall(string name, float x, float y, float w, float h)
        {
            GameObject wall = Make(name);
            wall.transform.position = new Vector3(x, y, 0);
            Collider<BoxCollider2D>(wall, false).size = new Vector2(w, h);
            return wall;
        }

        private static void BuildPlay(bool level)
        {
            GameObject cam = Make("Main Camera");
            // Tagged MainCamera so that Camera.main finds it.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<AutoCameraSize>();
            // Walls are 1 thick: the side walls' inner faces are at x = -3.2 and 3.2, the top
            // wall's lower face at y = 4.6 and the ground's upper face at y = -3.72, which bounds
            // the play area.
            Wall("LeftWall", -3.7f, 0, 1, 14);
            Wall("RightWall", 3.7f, 0, 1, 14);
            Wall("TopWall", 0, 5.1f, 8, 1);
            Wall("Ground", 0, -4.22f, 8, 1).tag = "Ground";
            Make("Pool").AddComponent<SpawnPool>();

            GameObject uiObj = Make("GameUI");
            uiObj.AddComponent<AudioSource>();
            GameUI ui = uiObj.AddComponent<GameUI>();
            ui.levelText = Label("LevelText");
            ui.highText = Label("BestText");
            ui.goldText = Label("GoldText");
            // The pause panel starts hidden, and its script depends on the mode, as below.
            ui.pauseObj = Make("GamePause", null, false);

            GameObject sharePanel = Make("SharePanel", null, false);
            sharePanel.AddComponent<SharePanel>();
            // Holds whichever result panel the mode builds, so Relive and the board point at the
            // same one.
            GameObject over;
            if (level)
            {
                ui.pauseObj.AddComponent<GamePauseLevel>();
                over = Make("GameOverForLevel", null, false);
                GameOverForLevel result = over.AddComponent<GameOverForLevel>();
                result.successObj = Label("Success", over.transform, "Level cleared").gameObject;
                result.failedObj = Label("Failed", over.transform, "Level failed").gameObject;
            }
            else
            {
                ui.pauseObj.AddComponent<GamePause>();
                over = Make("GameOver", null, false);
                GameOver result = over.AddComponent<GameOver>();
                result.currLevelText = Label("OverLevelText", over.transform);
                result.bestText = Label("OverBestText", over.transform);
                result.shareButton = Make("ShareButton", over.transform);
                result.sharePanel = sharePanel;
                // Only the endless result panel gets a relive button.
                GameObject reliveButton = Make("ReliveButton", over.transform);
                reliveButton.AddComponent<AudioSource>();
                reliveButton.AddComponent<ReliveButton>();
            }

            // The relive panel starts hidden with its free button hidden too; its not-enough-gold
            // notice sits at the scene root, hidden, with DelayTime.
            GameObject reliveObj = Make("Relive", null, false);
            Relive relive = reliveObj.AddComponent<Relive>();
            relive.countSrc = reliveObj.AddComponent<AudioSource>();
            relive.textCountDown = Label("CountDown", reliveObj.transform);
            relive.freeButton = Make("FreeButton", reliveObj.transform, false);
            relive.gameOverPanel = over;
            relive.notEnoughGoldPanel = Label("NotEnoughGoldNotice", null, "Not enough gold", false).gameObject;
            relive.notEnoughGoldPanel.AddComponent<DelayTime>();

            GameObject boardObj = Make("BlockManager");
            // One sound source on the board object is passed to either board script as its godown
            // source.
            AudioSource godown = boardObj.AddComponent<AudioSource>();
            if (level)
            {
                BlockManagerForLevel board = boardObj.AddComponent<BlockManagerForLevel>();
                board.relivePanel = reliveObj.transform;
                // The level board gets the result script itself, while the endless board below
                // gets the result panel's object.
                board.gameoverPanel = over.GetComponent<GameOverForLevel>();
                board.greenBall = greenBall;
                board.blockParticle = blockParticle;
                board.addBlockParticle = addBallParticle;
                // blocks[0] is the Rect block prefab.
                board.blockPrefab = blocks[0];
                board.addBallPrefab = addBall;
                board.goldPrefab = addGold;
                board.godownAudioSource = godown;
                board.winAudio = Make("WinAudio", boardObj.transform).AddComponent<AudioSource>();
            }
            else
            {
                BlockManager board = boardObj.AddComponent<BlockManager>();
                board.greenBall = greenBall;
                board.gameOver = over;
                board.relivePanel = reliveObj;
                board.blockParticle = blockParticle;
                board.addBlockParticle = addBallParticle;
                board.blockPrefab = blocks[0];
                board.addBallPrefab = addBall;
                board.goldPrefab = addGold;
                board.godownAudioSource = godown;
            }

            // The ball manager: the guide panel starts shown, while its second step, the next-ball
            // mark and the added-balls label start hidden, the label with DelayTime.
            GameObject ballsObj = Make("BallManager");
            ballsObj.AddComponent<AudioSource>();
            BallManager balls = ballsObj.AddComponent<BallManager>();
            balls.guidePanel = Make("GuidePanel");
            balls.guideStep2 = Make("GuideStep2", null, false);
            balls.guideStep2.AddComponent<Hide>();
            balls.ballPrefab = ball;
            balls.guidePrefab = guide;
            balls.ballNumText = Label("BallNumText");
            balls.addBallNumText = Label("AddBallNumText", null, "", false);
            balls.addBallNumText.gameObject.AddComponent<DelayTime>();
            balls.ballMark = Make("BallMark");
            balls.nextBallMark = Make("NextBallMark", null, false);
        }
    }
}
