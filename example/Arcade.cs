/*
 * Builds the arcade run in two phases. MakeArcadePrefabs creates the player, the moving thing with
 * its saw and two faces, the bomb, bubble, switcher, coin, diamond and background stripe as
 * prefabs kept in static fields. BuildArcade runs when scene 3 is built: it creates the scene's
 * managers and hands each of them those prefabs, so the prefab phase has to run first. Every
 * object gets its tag and circle radius from Collider and its trigger clips from Anim, so the
 * collision tags and animation event names each controller is given are set here.
 */
using UnityEngine;

// Scene 3 ("Arcade", the game mode): the managers of a run, and the player, things, items, coins and diamonds prefabs.
public static partial class Scenes
{
    /// <summary>
    /// Filled only by MakeArcadePrefabs and read by BuildArcade; each stays null until the prefab
    /// phase has run.
    /// </summary>
    static GameObject playerPrefab;
    static ThingController thingPrefab;
    static BombController bombPrefab;
    static BubbleController bubblePrefab;
    static SwitcherController switcherPrefab;
    static CoinController coinPrefab;
    static DiamondController diamondPrefab;
    static BackgroundElementController stripePrefab;

    static void MakeArcadePrefabs()
    {
        // Skin is the only prefab here registered under a path with Engine.RegisterPrefab; the
        // others are reached through these static fields. Its Eyes child sits 0.1 above the skin's
        // centre.
        SpriteRenderer skin = Sprite("Skin", null, Vector3.zero);
        Sprite("Eyes", skin.transform, new Vector3(0, 0.1f, 0));
        Engine.RegisterPrefab("Prefabs/Skin", skin.gameObject);

        playerPrefab = Go("Player", null);
        Collider(playerPrefab, 0.4f, "Player");
        // With no colon, Anim gives the trigger ChangeLayer an empty list of events.
        Anim(playerPrefab, "ChangeLayer");
        PlayerController player = playerPrefab.AddComponent<PlayerController>();
        // Both particle objects are made with no parent, so during the prefab phase they become
        // separate prefabs, not children of the player.
        player.coinGotByPlayer = Go("CoinParticles", null);
        player.coinGotByPlayer.AddComponent<ParticleSystem>();
        player.diamondGotByPlayer = Go("DiamondParticles", null);
        player.diamondGotByPlayer.AddComponent<ParticleSystem>();
        player.rotationSmooth = 0.3f;
        player.scaleSmooth = 5;
        player.maxAngle = 30;
        player.percentageDiffScaleX = 0.3f;
        player.percentageDiffScaleY = 0.3f;
        player.widthOffset = 0.4f;
        player.positionOffset = new Vector3(0, 1, 0);
        player.acceleration = 30;
        player.initialScale = 0.8f;
        player.targetScale = 0.6f;
        player.invencibleTime = 2;
        player.showInDeathMenuPos = new Vector2(0, 1.5f);

        //The saw is wider than the body, so an obstacle is met by one collider at a time
        GameObject thing = Go("Thing", null);
        Collider(thing, 0.35f, "Obstacle");
        // Death fires DropCoin and then DeleteThing, while both To... triggers fire the same
        // event, ChangeMode.
        Anim(thing, "Death:DropCoin,DeleteThing", "ToObstacle:ChangeMode", "ToVulnerable:ChangeMode");
        thingPrefab = thing.AddComponent<ThingController>();
        thingPrefab.linearSpeed = 3;
        thingPrefab.sinusoidalSpeed = 3;
        thingPrefab.amplitude = 0.8f;
        thingPrefab.probToLookPLayer = 0.5f;
        // Both colour renderers and the saw are children placed at the thing's centre.
        thingPrefab.enemyColorRenderer = Sprite("EnemyColor", thing.transform, Vector3.zero);
        thingPrefab.vulnerableColorRenderer = Sprite("VulnerableColor", thing.transform, Vector3.zero);
        GameObject saw = Sprite("Saw", thing.transform, Vector3.zero).gameObject;
        Collider(saw, 0.5f, "Obstacle");
        thingPrefab.saw = saw.AddComponent<SawController>();
        thingPrefab.saw.angleSpeed = 180;
        // Look gives each face its own object, eyes and animator, so the thing carries an enemy
        // face and a vulnerable face side by side.
        thingPrefab.enemyLookModule = Look("EnemyLook", thing.transform);
        thingPrefab.vulnerableLookModule = Look("VulnerableLook", thing.transform);
        GameObject thingExplosion = Go("ThingExplosion", null);
        // With a leading colon, the clip is added as the entry clip (empty trigger name) with the
        // single event DestroyMeAnimationEvent.
        Anim(thingExplosion, ":DestroyMeAnimationEvent");
        thingPrefab.explosionPrefab = thingExplosion.AddComponent<ThingExplosionController>();
        thingPrefab.explosionPrefab.explosionYOffset = 0.3f;

        GameObject bomb = Go("Bomb", null);
        Collider(bomb, 0.4f, "Bomb");
        Anim(bomb, "StartExplosion:Explode");
        bombPrefab = bomb.AddComponent<BombController>();
        bombPrefab.linearSpeed = 3;
        bombPrefab.sinusoidalSpeed = 2;
        bombPrefab.amplitude = 0.8f;
        bombPrefab.activeBombFX = Clip("Bomb");
        bombPrefab.explosionPrefab = Go("BombExplosion", null);
        // The explosion's radius of 2.5 is over six times the bomb's 0.4, and it has its own tag,
        // Explosion, separate from Bomb.
        Collider(bombPrefab.explosionPrefab, 2.5f, "Explosion");
        Anim(bombPrefab.explosionPrefab, ":DestroyMeAnimationEvent");
        bombPrefab.explosionPrefab.AddComponent<BombExplosionController>();

        GameObject bubble = Go("Bubble", null);
        Collider(bubble, 0.5f, "Bubble");
        // The bubble is the only prefab here that gets a Rigidbody2D.
        bubble.AddComponent<Rigidbody2D>();
        Anim(bubble, "Death:OnDeathAnimationDone");
        Sprite("BubbleSprite", bubble.transform, Vector3.zero);
        bubblePrefab = bubble.AddComponent<BubbleController>();
        bubblePrefab.linearSpeed = 1.5f;
        bubblePrefab.diffScaleRespectPlayer = 0.2f;
        bubblePrefab.jumpSpeed = 2;
        bubblePrefab.jumpIntervals = new Vector2(1, 2);
        bubblePrefab.changeXDirectionIntervals = new Vector2(1, 2);
        bubblePrefab.widthOffset = 0.5f;
        bubblePrefab.wallBounce = 1;
        bubblePrefab.followPlayerSpeed = 6;
        bubblePrefab.bubbleJumpFX = Clip("BubbleJump");
        bubblePrefab.bubbleExplodesFX = Clip("BubbleExplodes");
        bubblePrefab.bubbleCollidesPlayerFX = Clip("BubbleCollides");

        GameObject switcher = Go("Switcher", null);
        Collider(switcher, 0.5f, "Switcher");
        switcherPrefab = switcher.AddComponent<SwitcherController>();
        switcherPrefab.core = Sprite("Core", switcher.transform, Vector3.zero);
        switcherPrefab.spiral = Sprite("Spiral", switcher.transform, Vector3.zero);
        switcherPrefab.linearSpeed = 2;
        switcherPrefab.widthOffset = 0.5f;
        switcherPrefab.sizePercentageOffset = 0.8f;
        switcherPrefab.positionsToPass = 3;
        switcherPrefab.distanceLimit = 0.5f;
        switcherPrefab.pathChangeSpeed = 2;
        switcherPrefab.rotationSpeed = 180;
        switcherPrefab.gotByPlayerFX = Clip("Switcher");

        GameObject coin = Go("Coin", null);
        Collider(coin, 0.3f, "Coin");
        coinPrefab = coin.AddComponent<CoinController>();
        coinPrefab.speed = 3;
        coinPrefab.timeToFollowPlayer = 0.3f;
        coinPrefab.changePathSpeed = 5;
        // The trail is made as a child of the coin, so it moves with it.
        coinPrefab.movementEffect = Go("Trail", coin.transform);

        GameObject diamond = Go("Diamond", null);
        Collider(diamond, 0.4f, "Diamond");
        Anim(diamond, "GotByPlayer:GotByPlayer");
        diamondPrefab = diamond.AddComponent<DiamondController>();
        diamondPrefab.speed = 2;
        diamondPrefab.gotFromPlayerFX = Clip("Diamond");

        // The stripe is only a SpriteRenderer with a BackgroundElementController; BuildArcade
        // gives it to BackgroundManager as its element.
        stripePrefab = Sprite("Stripe", null, Vector3.zero).gameObject.AddComponent<BackgroundElementController>();
        stripePrefab.smoothChange = 5;
    }

    static void BuildArcade()
    {
        // A z of 1 puts the backdrop farther from a camera at z -10, such as the Boot one, than
        // the sprites made at z 0.
        Sprite("SkinBackground", null, new Vector3(0, 0, 1));

        BackgroundManager background = Go("Background", null).AddComponent<BackgroundManager>();
        background.elementPrefab = stripePrefab;
        // 8 stripes of height 2 span 16 units, against the 10 units of height shown by an
        // orthographic size of 5 like the Boot camera's.
        background.numberOfElements = 8;
        background.elementHeight = 2;
        background.speed = 1;

        Go("ParticleManager", null).AddComponent<ParticleManager>();

        //Lanes above the screen
        GameObject anchorsGo = Go("Anchors", null);
        // A y of 7 matches things.appearHeight below; with an orthographic size of 5 the top edge
        // is at y 5, so the lanes start 2 units above it.
        anchorsGo.transform.position = new Vector3(0, 7, 0);
        AnchorsManager anchors = anchorsGo.AddComponent<AnchorsManager>();
        anchors.numberOfAnchors = 7;
        // Stay time starts at 3, and minimmumTurtleStayTime sets its lower value of 1.
        anchors.initialTurtleStayTime = 3;
        anchors.minimmumTurtleStayTime = 1;
        anchors.initialProbTurtleMove = 0.3f;

        //Off screen: pooled coins wait there
        GameObject resourcesGo = Go("GameResources", null);
        resourcesGo.transform.position = new Vector3(0, -20, 0);
        resourcesGo.AddComponent<AudioSource>();
        GameResourceManager resources = resourcesGo.AddComponent<GameResourceManager>();
        resources.coinPrefab = coinPrefab;
        resources.diamondPrefab = diamondPrefab;
        resources.numCoinsPerThing = 3;
        resources.numberPreWarmCoins = 10;
        // The two coin clips are passed as an array in the order Coin1, Coin2.
        resources.coinGotByPlayerFXs = new[] { Clip("Coin1"), Clip("Coin2") };
        resources.secondsToAskNewDiamond = 10;
        resources.initialProbaToCreateDiamond = 0.5f;
        resources.maxDiamondsIncreasedProb = 100;

        ThingManager things = Go("Things", null).AddComponent<ThingManager>();
        things.thingPrefab = thingPrefab;
        things.timeBetweenBursts = 2;
        things.timeBetweenThings = 0.5f;
        things.appearHeight = 7;
        things.numberPreWarmThings = 10;

        ItemManager items = Go("Items", null).AddComponent<ItemManager>();
        // Bomb and bubble share one Item array, so both controllers have to convert to Item for
        // this to compile. The switcher is kept apart with its own 15-second setting.
        items.itemsPrefabs = new Item[] { bombPrefab, bubblePrefab };
        items.switcherPrefab = switcherPrefab;
        items.switcherSeconds = 15;
        items.obstaclesNumThreshold = 4;
        items.pointersNumThreshold = 4;
        items.itemDelay = 2;
        items.itemCreation = 10;

        GameObject deathGo = Go("DeathEffect", null);
        // No clip strings are passed, so the death effect gets an Animator with no clips.
        Anim(deathGo);
        PlayerDeathEffect death = deathGo.AddComponent<PlayerDeathEffect>();
        death.timeEffect = 1;

        //Last: its Awake makes the player and hands it to the ThingManager
        ArcadeGameMode arcade = Go("ArcadeGameMode", null).AddComponent<ArcadeGameMode>();
        // thingManager, itemManager, gameResourceManager and playerDeathEffect point to objects
        // made earlier in this method; the player comes from the static prefab field.
        arcade.thingManager = things;
        arcade.itemManager = items;
        arcade.gameResourceManager = resources;
        arcade.changeLayerTime = 0.5f;
        arcade.playerDeathEffect = death;
        arcade.gameOverFX = Clip("GameOver");
        arcade.gameStartFX = Clip("GameStart");
        arcade.gamesRunForAd = 3;
        arcade.arcadePlayerPrefab = playerPrefab;
    }

    // A face: eyes that blink (BlinkModule) and an animator that the FaceAnimationModule turns to look around.
    static FaceAnimationModule Look(string _name, Transform _parent)
    {
        GameObject go = Go(_name, _parent);
        FaceAnimationModule face = go.AddComponent<FaceAnimationModule>();
        // The BlinkModule is fetched, not added. No BlinkModule is added in this method, so one
        // must be present once FaceAnimationModule is added; otherwise blink is null and the next
        // line throws.
        BlinkModule blink = go.GetComponent<BlinkModule>();
        // The eyes sit 0.15 left and right of centre and 0.1 up, the same height as the skin's
        // Eyes.
        blink.leftEye = Sprite("LeftEye", go.transform, new Vector3(-0.15f, 0.1f, 0));
        blink.rightEye = Sprite("RightEye", go.transform, new Vector3(0.15f, 0.1f, 0));
        blink.blinkScalePercentage = 0.1f;
        // The Animator is added after both face components and gets no clips.
        Anim(go);
        face.blinkInterval = new Vector2(2, 4);
        face.changeLookInterval = new Vector2(1, 3);
        face.timeChangeLook = 0.5f;
        face.timeChangeDirection = 0.2f;
        return face;
    }
}
