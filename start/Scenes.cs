/*
 * Builds from code each scene the game loads by name: menu, map, and level0 to level3. Level0
 * differs from the other levels in several enemy kinds, two blue scores and its spawner. Each
 * builder makes objects, links the scripts' fields to each other and to prefabs, and then lets
 * Fill give each engine field still left empty a blank child. Links are set before Fill because
 * Fill skips set fields and non-empty arrays. Names and tags carry meaning, since scripts and the
 * Game commands find objects through them.
 */
using System;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// The scenes the scripts load, built in code: "menu", "map" and "level0" to "level3". Art,
/// sounds and animations are blank placeholders; names, tags, paths, states and the prefabs that
/// carry behaviour are set here.
/// </summary>
static class Scenes
{
    public static void Register(bool pads, bool tap)
    {
        Host.RegisterScene("menu", Menu);
        Host.RegisterScene("map", Map);
        for (int i = 0; i < 4; i++)
        {
            // Each pass gets a fresh copy because the lambdas run later, at load time. The shared
            // loop variable would by then read 4 in all of them.
            int mapID = i;
            Host.RegisterScene("level" + i, () => Level(mapID, pads, tap));
        }
    }

    static void Menu()
    {
        // Fill must run first because it makes the blank objects held by tu0, tu1, tu2 and runda,
        // which are then raised to y 10.
        var menu = Fill(Add<MenuControl>(Obj("MenuControl")));
        foreach (var page in new[] { menu.tu0, menu.tu1, menu.tu2, menu.runda }) page.position = new Vector3(0, 10, 0);
        var guiCamera = Obj("GUICamera", tag: "GUICamera", z: -100);
        Add<Camera>(guiCamera);
        // The camera property returns the Camera added just above; without that Camera, the field
        // would be left null.
        Add<MonsterHeadTry>(Obj("MonsterHead")).GUICamera = guiCamera.camera;
        var walk = Add<PlayerWalk>(Obj("PlayerWalk"));
        walk.animationTarget = Clips(walk.gameObject, "run", "fire", "firerun");
        walk.runTime = 3;
        walk.idleTime = 1;
        Add<ShowFps>(Obj("ShowFps"));
    }

    static UIStateToggleBtn Toggle(string name, Transform parent, params string[] states)
    {
        var toggle = Add<UIStateToggleBtn>(Obj(name, parent));
        toggle.states = states;
        return toggle;
    }

    static Transform Ranks(string name, out UIStateToggleBtn[] buttons)
    {
        var set = Obj(name).transform;
        buttons = Enumerable.Range(1, 9).Select(i => Toggle("rank" + i, set, "0", "1", "2", "3", "4", "5")).ToArray();
        return set;
    }

    static void Map()
    {
        var mapObject = Obj("MapSelect");
        var map = Add<MapSelect>(mapObject);
        Add<AudioSource>(mapObject).clip = Clip("gold");
        // Each rank set holds nine toggles, rank1 to rank9, with states "0" to "5". The out
        // parameter writes them straight into the map's button arrays.
        map.ranksTr1 = Ranks("ranks1", out map.rankBtn);
        map.ranksTr2 = Ranks("ranks2", out map.rankBtn2);
        map.ranksTr3 = Ranks("ranks3", out map.rankBtn3);
        map.ranksTrNew = Ranks("ranksNew", out map.rankBtnNew);
        map.backGP = Toggle("backGP", null, "map0", "map00", "map1", "map11", "map2", "map22", "map3", "map33");
        map.autoAim = Toggle("autoAim", null, "off", "on");

        // The shop and dialog panels start at x 100, and dialogNoMoney at z 1. Game.Show prints
        // these fields' positions, so moving a panel shows up there.
        var shopPanel = Obj("shop", x: 100).transform;
        map.shopTr = shopPanel;
        map.list = Add<UIScrollList>(Obj("shopList", shopPanel));
        // Six list items, item0 to item5; Game.Tap selects one by its place in sceneItems.
        map.list.sceneItems = Enumerable.Range(0, 6).Select(i => Add<UIListItem>(Obj("item" + i, map.list.transform)).gameObject).ToArray();
        var bullets = Obj("bullets", shopPanel).transform;
        GameObject Radio(string name) => Add<UIRadioBtn>(Obj(name, bullets)).gameObject;
        map.YellowNumIcon = Radio("yellow");
        map.BRNumIcon = Radio("bluered");
        map.FireNumIcon = Radio("fire");
        map.WaveNumIcon = Radio("wave");
        map.GreenNumIcon = Radio("green");
        map.SandanNumIcon = Radio("sandan");
        map.suitIcon = Toggle("suit", shopPanel, "on", "off").gameObject;
        map.dialogTr = Obj("dialog", x: 100).transform;
        map.dialogCanBuy = Obj("dialogCanBuy", x: 100).transform;
        map.dialogDownTr = Obj("dialogDown", x: 100).transform;
        map.dialogNoMoneyTr = Obj("dialogNoMoney", z: 1).transform;

        var shop = Add<ShopControl>(Obj("ShopControl"));
        // Shop items by list index are 0 suit, 1 bluered, 2 fire, 3 wave, 4 green and 5 sandan.
        // Each weapon array has three slots with only the first one set.
        UIListItem Item(int i) => map.list.sceneItems[i].GetComponent<UIListItem>();
        shop.suitItem = Item(0);
        shop.blueredItem = new[] { Item(1), null, null };
        shop.fireItem = new[] { Item(2), null, null };
        shop.waveItem = new[] { Item(3), null, null };
        shop.greenItem = new[] { Item(4), null, null };
        shop.sandanItem = new[] { Item(5), null, null };
        // The sizes apply only to array fields Fill blanks, those of engine types left null or
        // empty. The item arrays set above are non-empty and stay as they are.
        Fill(shop, ("bloodText", 3), ("suitText", 3), ("blueredText", 9), ("fireText", 9), ("greenText", 9), ("sandanText", 9), ("waveText", 9));
        map.shopShow = shop;
        // Runs after shopShow and the panels are set, so Fill only blanks what is still empty,
        // with 7 buyTips and 5 heartIcons.
        Fill(map, ("buyTips", 7), ("heartIcon", 5));

        var egame = Add<Egame>(Obj("Egame"));
        egame.MapController = map;
        egame.ShopController = shop;
    }

    static void Level(int mapID, bool pads, bool tap)
    {
        // Scripts find the player by its Player tag, as TowerLauncher and enemyController do in
        // Start.
        var player = Obj("Player", tag: "Player");
        Add<CharacterController>(player);
        var mainCamera = Obj("MainCamera", tag: "MainCamera", y: 12, z: -7);
        mainCamera.transform.rotation = Quaternion.Euler(60, 0, 0);
        Add<Camera>(mainCamera);
        Add<CameraFollow>(mainCamera).targetTransform = player.transform;
        Add<Camera>(Obj("GUICamera", tag: "GUICamera", z: -100));

        // Prefabs: shots, the cannon's shell and its explosion, the head icon, the tower's shot.
        var explosion = Prefab("explosion");
        // Explosions take a radius of 3, and both the cannon shell and the missile use them.
        Add<Explosion>(explosion).radius = 3;
        var bullets = Enumerable.Range(0, 6).Select(i =>
        {
            var b = Prefab("bullet" + i, "bullet");
            Add<BoxCollider>(b).size = Vector3.one * 0.5f;
            // Harm is chosen by index. For example, bullet1 harms 8, so a blue enemy with 10 life
            // dies on the second hit: 10, then 2, then -6, which is below 1.
            Add<SimpleBullet>(b).harmDegree = new[] { 5, 8, 6, 6, 7, 5 }[i];
            return b;
        }).ToArray();
        // The shell is tagged bullet but has no SimpleBullet. paodanLauncher names its copies from
        // this prefab's name plus a spawn index, giving paodan(Clone)0 and paodan(Clone)1, the
        // names enemyController charges 30.
        var shell = Prefab("paodan", "bullet");
        Add<BoxCollider>(shell).size = Vector3.one * 0.5f;
        Add<PaodanMissile>(shell).explosion = explosion.transform;
        var headIcon = Prefab("headIcon");
        Add<MeshRenderer>(headIcon);
        var towerBall = Prefab("TowerFireBall");
        var towerShot = Fill(Add<TowerFireBall>(towerBall));
        towerShot.speed = 8;
        towerShot.radius = 0.6f;
        towerShot.noise = 1;
        // Makes a RedFireBall prefab; the snow, magic and red enemies fire these shots.
        Transform Shot(string name, float speed, float lifeTime, float radius)
        {
            var s = Prefab(name);
            var ball = Fill(Add<RedFireBall>(s));
            ball.speed = speed;
            ball.lifeTime = lifeTime;
            ball.radius = radius;
            return s.transform;
        }

        // The player: a chicken with two guns and a cannon, and a tank for tank mode.
        var chicken = Obj("chicken", player.transform);
        var chickenRender = Add<SkinnedMeshRenderer>(chicken);
        var animation = Clips(chicken, "idle", "fire", "run", "firerun", "die", "paochange", "paoidle", "paofire", "paorun", "paofirerun", "paodie");
        // The two guns sit 0.3 on either side of the chicken and share the six bullet prefabs.
        foreach (var (name, x) in new[] { ("leftGunCube", -0.3f), ("rightGunCube", 0.3f) })
        {
            var gun = Obj(name, chicken.transform, x, 0.2f, 0.3f);
            Add<AudioSource>(gun);
            var fire = Add<AutoFire>(gun);
            fire.bulletPrefab = bullets;
            // Each gun gets as many flashes as there are bullet prefabs, all inactive at the
            // start.
            fire.muzzleFlashFront = Enumerable.Range(0, 6).Select(i => Add<MeshRenderer>(Obj("flash" + i, gun.transform, active: false)).gameObject).ToArray();
            Fill(fire, ("bulletSound", 6));
        }
        var cannon = Add<paodanLauncher>(Obj("paodanCube", chicken.transform, 0, 0.2f, 0.3f));
        cannon.paodan = shell;
        // Two spawn points, so the shells get the suffixes 0 and 1, the only ones enemyController
        // checks.
        cannon.spawnPoints = new[] { Obj("spawn0", cannon.transform, -0.2f).transform, Obj("spawn1", cannon.transform, 0.2f).transform };
        var launcher = Add<MissileLauncher>(Obj("MissileLauncher", chicken.transform, 0, 0.2f, 0.3f));
        Add<MeshRenderer>(Obj("L_muzzleFlash", launcher.transform));
        Add<MeshRenderer>(Obj("R_muzzleFlash", launcher.transform));
        var missile = Prefab("missile");
        Add<BoxCollider>(missile).size = Vector3.one * 0.5f;
        var missileBody = Add<Rigidbody>(missile);
        missileBody.useGravity = false;
        Add<SimplePaodan>(missile).explosion = explosion.transform;
        launcher.projectile = new[] { missileBody };
        // shoot fires bullet2, whose harm is 6.
        Add<shoot>(Obj("shoot", chicken.transform, 0, 0.2f, 0.3f)).fireBulletPrefab = bullets[2].transform;

        var sticks = Obj("Sticks").transform;
        Stick MakeStick(string name, float x)
        {
            var stick = Add<Stick>(Obj(name, sticks));
            // With the 960 by 640 screen that Boot sets, each zone is 480 by 640: the left one
            // from x 0 and the right one from x 480. With radius 100, a finger 100 pixels from its
            // press point already reads full deflection.
            stick.GetComponent<GUITexture>().pixelInset = new Rect(x, 0, Screen.width / 2f, Screen.height);
            stick.radius = 100;
            return stick;
        }
        var leftStick = MakeStick("leftStick", 0);
        var rightStick = MakeStick("rightStick", Screen.width / 2f);

        // The tank starts inactive and is tagged tankBox, so enemies that touch it take 50 harm.
        var tank = Obj("tank", player.transform, tag: "tankBox", active: false);
        var tankRender = Add<MeshRenderer>(tank);
        Add<AudioSource>(tank).clip = Clip("tankFire");
        Add<ParticleEmitter>(Obj("flame", tank.transform));
        var tankFire = Add<TankFire>(tank);
        tankFire.touchFirestick = rightStick;
        tankFire.fireBox = Add<BoxCollider>(tank);
        tankFire.fireBox.size = Vector3.one * 3;

        // The GUI: score, hearts, the pause, win and dead panel, wave banners and dialogs.
        var ezObject = Obj("EZguiController", Obj("PanelController").transform);
        var ez = Add<EZGUIControler>(ezObject);
        var panel = Obj("panel", ezObject.transform, -20).transform;
        ez.panelTr = panel;
        // Panel parts start inactive. nextIcon, continueIcon, shopIcon and fuhuoIcon are the
        // fields named in shownBy, so Game refuses their buttons until a script shows them.
        GameObject OnPanel(string name) => Obj(name, panel, active: false);
        ez.Zzanting = OnPanel("Zzanting");
        ez.Zshengli = OnPanel("Zshengli");
        ez.Zshibai = OnPanel("Zshibai");
        ez.Zdefen = OnPanel("Zdefen");
        ez.Zshijian = OnPanel("Zshijian");
        ez.Zjinqian = OnPanel("Zjinqian");
        ez.Zboshu = OnPanel("Zboshu");
        ez.nextIcon = OnPanel("nextIcon");
        ez.continueIcon = OnPanel("continueIcon");
        ez.shopIcon = OnPanel("shopIcon");
        ez.fuhuoIcon = OnPanel("fuhuoIcon");
        ez.fuhuoTip = OnPanel("fuhuoTip");
        ez.shopTip = OnPanel("shopTip");
        ez.winBoard = OnPanel("winBoard");
        ez.thisStar = Toggle("thisStar", ez.winBoard.transform, "1", "2", "3");
        ez.heartObject = Enumerable.Range(0, 8).Select(i => Add<MeshRenderer>(Obj("heart" + i, ezObject.transform)).gameObject).ToArray();
        ez.heart = ez.heartObject.Select(h => h.GetComponent<MeshRenderer>()).ToArray();
        ez.newHighScore = Obj("newHighScore", ezObject.transform, active: false).transform;
        // Banners start at the tipOriginX value of the script just added, so they must be made
        // after EZGUIControler is added.
        Transform Banner(string name) => Obj(name, ezObject.transform, ez.tipOriginX).transform;
        ez.finalWave = Banner("finalWave");
        ez.hugeWave = Banner("hugeWave");
        ez.Wave = Banner("Wave");
        ez.Clear = Banner("Clear");
        ez.dialogDownTr = Obj("dialogDown", ezObject.transform, 100).transform;
        ez.dialogFuhuo = Obj("dialogFuhuo", ezObject.transform, 100).transform;
        Fill(ez);
        // Fill creates thisScore, thisTime and thisGold as children of the controller object, so
        // it must run before they are moved under winBoard.
        ez.thisScore.transform.parent = ez.thisTime.transform.parent = ez.thisGold.transform.parent = ez.winBoard.transform;

        var control = Add<Control>(player);
        control.moveJoystick = leftStick;
        control.rotateJoystick = rightStick;
        control.GUIPauseControler = ez;
        control.cameraTransform = mainCamera.transform;
        Fill(control);
        var collision = Add<PlayerCollision>(player);
        collision.chicken = chicken;
        collision.tank = tank;
        collision.chickenRender = chickenRender;
        collision.tankRender = tankRender;
        collision.winSound = Clip("win", 2);
        // The spawners charge each enemy's score here as it comes, and the adventure target is
        // score == totalScore, every spawned enemy scored: so it starts at nothing charged.
        collision.totalScore = 0;
        Fill(collision);
        var animationController = Add<AnimationController>(player);
        animationController.animationTarget = animation;
        Fill(animationController);
        Add<AnimationSpeed>(player).animationTarget = animation;
        Add<AudioSource>(player).clip = Clip("music", 60);

        // Towers that the spawner raises, and the object pool.
        var towers = Obj("Towers", x: 6, z: 6, tag: "enemys");
        Add<MeshRenderer>(towers);
        Add<BoxCollider>(towers).size = Vector3.one * 2;
        Add<Rigidbody>(towers).isKinematic = true;
        var tower = Add<TowerLauncher>(towers);
        tower.fireBall = towerBall;
        tower.firePoint = Obj("firePoint", towers.transform, 0, 1, 0).transform;
        // Caches hold 12 of each bullet, 30 head icons and 4 tower fireballs. ObjectCache hands
        // out its copies in a ring, so the fifth fireball taken is the first one again.
        Add<Spawner>(Obj("Spawner")).caches = bullets.Select(b => new ObjectCache { prefab = b, cacheSize = 12 })
            .Append(new ObjectCache { prefab = headIcon, cacheSize = 30 })
            .Append(new ObjectCache { prefab = towerBall, cacheSize = 4 }).ToArray();

        // The enemies, named as Explosion names them, and their spawner.
        Transform Enemy<T>(string name, Action<T> setup) where T : MonoBehaviour
        {
            var e = Prefab(name, "enemys");
            Add<Rigidbody>(e).useGravity = false;
            Add<CapsuleCollider>(e);
            // The clips sit on a child because enemyController looks up the Animation among the
            // children and sets the run and die wrap modes in Start, so those two clip names must
            // exist.
            Clips(Obj("model", e.transform), "run", "die", "fire", "rush", "bomb");
            var script = Add<T>(e);
            // Only kinds with a public headIcon field get the icon prefab. For the others,
            // GetField returns null and the set is skipped.
            typeof(T).GetField("headIcon")?.SetValue(script, headIcon);
            setup(script);
            // Fill runs after setup, so it only blanks fields that setup left empty.
            Fill(script);
            return e.transform;
        }
        // Each kind holds the enemy that pays the score the spawner charges for it (the switch at
        // the end of ChangeEnemyKind); the kinds charged blue places are blue enemies that give
        // them back, and 7 is the boss. enemyPawner0 (level0) charges other scores.
        Transform Blue(string name, int score, int place) => Enemy<enemyController>(name, e => { e.dieScore = score; e.bluePlace = place; });
        bool level0 = mapID == 0;
        // Kinds keep their slot order on every level. Level0 swaps slots 2, 3 and 8 for its own
        // enemies and scores the two blueEnemy(4) kinds 13 and 18 where other levels give both 8.
        // For example, blueEnemy(2) pays 3 score and returns 3 places when it dies or leaves the
        // arena.
        var kinds = new[]
        {
            Blue("blueEnemy(0)", 1, 1),
            Blue("blueEnemy(2)", 3, 3),
            level0 ? Enemy<enemyControllerLu>("luEnemy", e => { e.enemyLife = 10; e.enemySpeed = 1.2f; e.rushDistance = 4; e.destroyTime = 0.5f; e.radius = 0.6f; })
                : Enemy<enemyControllerGreen>("purpleEnemy", e => e.enemyLife = 20),
            level0 ? Enemy<enemyControllerSnow>("snowEnemy", e => { e.separateDis = 4; e.fireRate = 1; e.fireBall = Shot("snowBall", 5, 1.5f, 0.5f); })
                : Enemy<enemyControllerYellow>("yellowEnemy", e => { e.enemyLife = 10; e.bombReady = 1.5f; e.destroyTime = 0.5f; e.bombHitRidus = 2; e.radius = 0.6f; }),
            Blue("blueEnemy(3)", 5, 5),
            Blue("blueEnemy(4)", level0 ? 13 : 8, 3),
            Blue("blueEnemy(4)", level0 ? 18 : 8, 3),
            Enemy<enemyControllerBoss>("jianEnemy", e => { }),
            level0 ? Enemy<enemyControllerClown>("clownEnemy", e =>
                {
                    e.enemyLife = 30; e.runTime = 4; e.fireTime = 2; e.fireAnimationSpeed = 1; e.magicBall = Shot("magicBall", 4, 2, 0.5f);
                    // The magic ball gets SimpleBulletClown on the same prefab, after Shot has set
                    // up its RedFireBall.
                    Add<SimpleBulletClown>(e.magicBall.gameObject);
                })
                : Enemy<enemyControllerRed>("redEnemy", e => { e.separateDis = 4; e.fireRate = 1; e.fireBall = Shot("fireBall", 5, 1.5f, 0.5f); }),
        };
        var pawner = Obj("EnemyPawner");
        // Five spawn points: the four corners at ±9 and one at (0, 0, 10). All lie inside the ±15
        // square beyond which enemyController counts an enemy as gone.
        var points = new[] { (-9f, 9f), (9f, 9f), (-9f, -9f), (9f, -9f), (0f, 10f) }.Select((p, i) => Obj("pawnPoint" + i, pawner.transform, p.Item1, 0, p.Item2).transform).ToArray();
        // Level0 uses enemyPawner0 and the other levels use enemyPawner; both get the same points
        // and kinds.
        if (level0)
        {
            var spawner = Add<enemyPawner0>(pawner);
            spawner.pawnPoint = points;
            spawner.enemyKind = kinds;
        }
        else
        {
            var spawner = Add<enemyPawner>(pawner);
            spawner.pawnPoint = points;
            spawner.enemyKind = kinds;
        }

        // Bags: five weapons named as PlayerCollision reads them, the cannon, the tank and a life.
        Transform Bag(string name, string tag)
        {
            var bag = Prefab(name, tag);
            Add<MeshRenderer>(bag);
            Add<BoxCollider>(bag);
            Add<Rigidbody>(bag);
            Fill(Add<ItemControl>(bag));
            return bag.transform;
        }
        // Eight bags. The five weapon bags share the weaponItem tag and differ only by name.
        Add<ItemPawner>(Obj("ItemPawner")).itemBag = new[]
        {
            Bag("blueredBullet", "weaponItem"), Bag("fireBullet", "weaponItem"), Bag("waveBullet", "weaponItem"),
            Bag("greenBullet", "weaponItem"), Bag("sandanBullet", "weaponItem"), Bag("paodanBag", "paodanItem"),
            Bag("tankBag", "tankItem"), Bag("lifeBag", "lifeItem"),
        };

        Add<Egame>(Obj("Egame")).EzController = ez;

        // --pads adds a second control set: touch pads and a CameraRelativeControl on the player
        // next to Control, using the same main camera.
        if (pads)
        {
            var pad = Obj("Control").transform;
            Add<GUITexture>(Obj("padCicle", pad)).pixelInset = new Rect(40, 40, 200, 200);
            Add<GUITexture>(Obj("fireCircle", pad)).pixelInset = new Rect(0, 0, 200, 200);
            Add<GUITexture>(Obj("quit", pad)).pixelInset = new Rect(Screen.width - 100, 0, 100, 50);
            var fire = Add<fireStick>(Obj("fire", pad));
            fire.GetComponent<GUITexture>().pixelInset = new Rect(0, 0, 80, 80);
            var joy = Fill(Add<joyStick>(Obj("joyStick", pad)));
            joy.GetComponent<GUITexture>().pixelInset = new Rect(0, 0, 80, 80);
            var relative = Add<CameraRelativeControl>(player);
            relative.moveJoystick = joy;
            relative.moveFirestick = fire;
            relative.cameraTransform = mainCamera.transform;
        }
        // --tap adds tapControl on the player, also alongside Control, with the main camera as its
        // camera object.
        if (tap)
        {
            var tapMove = Add<tapControl>(player);
            tapMove.CameraObject = mainCamera;
            Fill(tapMove);
        }
    }
}
