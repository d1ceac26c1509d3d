/*
 * Builds every scene in code. Register stores the debug and test flags, makes all prefabs while
 * asset is true, and then registers four builder methods by scene index. Go switches between the
 * two phases: during the asset phase it asks Engine for a prefab, and afterwards it makes a plain
 * GameObject. Every other helper goes through Go, so the same helpers build both prefabs and scene
 * objects. BuildBoot sets up the camera, input, sound, ads and game mode manager, and creates the
 * mixer that later sliders use.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

// The Unity scenes' part, built in code with blank art: 0 Boot, 1 MainMenu, 2 Shop, 3 Arcade, and the prefabs they use.
public static partial class Scenes
{
    static bool debug;
    static bool test;
    static bool asset;              //True while prefabs (assets) are being made
    static AudioMixer mixer;

    public static void Register(bool _debug, bool _test)
    {
        debug = _debug;
        test = _test;

        // asset is true only across the three Make calls and is reset before the builders are
        // registered, so everything the builders make later is a plain GameObject.
        asset = true;
        MakeArcadePrefabs();
        MakeMenuPrefabs();
        MakeShopPrefabs();
        asset = false;

        // The indices follow the scene order 0 Boot to 3 Arcade, and Program loads index 0 first.
        Engine.RegisterScene(0, "Boot", BuildBoot);
        Engine.RegisterScene(1, "MainMenu", BuildMenu);
        Engine.RegisterScene(2, "Shop", BuildShop);
        Engine.RegisterScene(3, "Arcade", BuildArcade);
    }

    static void BuildBoot()
    {
        // A new mixer is made each time Boot is built, and SoundSlider hands this static field to
        // the menu's sliders.
        mixer = new AudioMixer { name = "GameMixer" };

        GameObject cam = Go("Main Camera", null);
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 5;

        Go("GameInput", null).AddComponent<GameInput>();

        GameObject sound = Go("SoundManager", null);
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager.gameMixer = mixer;
        // The AudioSource is fetched, not added. None is added here, so it has to be present once
        // SoundManager is added; otherwise the next line throws on a null source.
        soundManager.referenceAudioSource = sound.GetComponent<AudioSource>();
        soundManager.referenceAudioSource.outputAudioMixerGroup = new AudioMixerGroup { name = "FX" };
        soundManager.menuMusic = Go("MenuMusic", sound.transform).AddComponent<AudioSource>();
        soundManager.firstLayerMusic = Go("FirstLayerMusic", sound.transform).AddComponent<AudioSource>();
        // There are three music sources, each on its own child of the SoundManager object.
        soundManager.secondLayermusic = Go("SecondLayerMusic", sound.transform).AddComponent<AudioSource>();
        soundManager.minMaxFXVol = new Vector2(-30, 0);
        soundManager.minMaxMusicVol = new Vector2(-30, 0);
        soundManager.transitionTime = 0.5f;
        soundManager.startGameTransitionTime = 0.5f;

        GameAdvertisement ads = Go("GameAdvertisement", null).AddComponent<GameAdvertisement>();
        ads.timeToGetNewDiamondAfterAd = 300;
        ads.showIntegrationAnalyzer = true;

        GameModeManager modes = Go("GameModeManager", null).AddComponent<GameModeManager>();
        modes.debugMode = debug;
        // The only name listed, Arcade, is the name Register gives to scene 3.
        modes.gameModeSceneNames = new[] { "Arcade" };

        // The Test object is created only when --test was passed.
        if (test)
        {
            Go("Test", null).AddComponent<Test>();
        }
    }

    // ---------------- helpers ----------------

    static GameObject Go(string _name, Transform _parent)
    {
        if (asset)
        {
            // In the asset phase, the parent goes to Engine.Prefab instead of SetParent.
            return Engine.Prefab(_name, _parent);
        }
        GameObject go = new GameObject(_name);
        if (_parent != null)
        {
            // Passing false for worldPositionStays keeps the child's local transform values, so a
            // localPosition set later, as Sprite does, is relative to the parent.
            go.transform.SetParent(_parent, false);
        }
        return go;
    }

    static GameObject Ui(string _name, Transform _parent, bool _active = true)
    {
        GameObject go = Go(_name, _parent);
        // The RectTransform is added before SetActive, so UI objects that start inactive have one
        // too.
        go.AddComponent<RectTransform>();
        go.SetActive(_active);
        return go;
    }

    static RectTransform Anchor(string _name, Transform _parent)
    {
        // Returns the RectTransform that Ui added, with no graphic on the object.
        return Ui(_name, _parent).GetComponent<RectTransform>();
    }

    static Image Img(string _name, Transform _parent, bool _active = true)
    {
        Image image = Ui(_name, _parent, _active).AddComponent<Image>();
        // Every Img ignores raycasts and so never catches clicks.
        image.raycastTarget = false;
        return image;
    }

    static Text Txt(string _name, Transform _parent)
    {
        return Ui(_name, _parent).AddComponent<Text>();
    }

    static Text Label(string _name, Transform _parent, string _key)
    {
        Text text = Txt(_name, _parent);
        text.gameObject.AddComponent<LocalizedTextModule>().key = _key;
        return text;
    }

    // A CustomButton (EventTrigger + Image) with its pressed/active state children and an optional localized label.
    static CustomButton Button(string _name, Transform _parent, UnityAction _action, string _key = null)
    {
        GameObject go = Ui(_name, _parent);
        CustomButton button = go.AddComponent<CustomButton>();
        button.pressedState = Ui("Pressed", go.transform);
        button.activeState = Ui("Active", go.transform);
        // A fresh UnityEvent is assigned before AddListener; with a null _action the button keeps
        // an empty event for the caller to fill, as FreeDiamonds does.
        button.onCustomClick = new UnityEvent();
        if (_action != null)
        {
            button.onCustomClick.AddListener(_action);
        }
        if (_key != null)
        {
            // The label is named _name plus "Label", so Play gets PlayLabel.
            Label(_name + "Label", go.transform, _key);
        }
        return button;
    }

    // A UI Button (shop elements wire its click themselves) that plays the button sound.
    static void PlainButton(string _name, Transform _parent)
    {
        GameObject go = Ui(_name, _parent);
        go.AddComponent<Image>();
        ButtonUtils sound = go.AddComponent<ButtonUtils>();
        sound.pressFX = Clip("Press");
        sound.releaseFX = Clip("Release");
        // The type is written in full because inside this class the name Button resolves to the
        // Button helper method, not to the UI type.
        go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(sound.OnRelease);
    }

    static UITransitionModule Panel(string _name, Transform _parent, bool _shown)
    {
        return Ui(_name, _parent, _shown).AddComponent<UITransitionModule>();
    }

    static SpriteRenderer Sprite(string _name, Transform _parent, Vector3 _localPosition)
    {
        GameObject go = Go(_name, _parent);
        // localPosition is set before the SpriteRenderer is added.
        go.transform.localPosition = _localPosition;
        return go.AddComponent<SpriteRenderer>();
    }

    static CircleCollider2D Collider(GameObject _go, float _radius, string _tag)
    {
        // The tag goes on the same object that gets the collider.
        _go.tag = _tag;
        CircleCollider2D collider = _go.AddComponent<CircleCollider2D>();
        collider.radius = _radius;
        return collider;
    }

    // An Animator whose clips are given as "Trigger:Event1,Event2" ("" is the entry clip).
    static Animator Anim(GameObject _go, params string[] _clips)
    {
        Animator animator = _go.AddComponent<Animator>();
        foreach (string clip in _clips)
        {
            // Splitting on ':' gives the trigger and its event list. "Death:DropCoin,DeleteThing"
            // adds trigger Death with two events, "ChangeLayer" adds a trigger with no events, and
            // ":DestroyMeAnimationEvent" gives an empty trigger. Any text after a second colon is
            // dropped.
            string[] parts = clip.Split(':');
            animator.AddClip(parts[0], parts.Length > 1 ? parts[1].Split(',') : new string[0]);
        }
        return animator;
    }

    static AudioClip Clip(string _name)
    {
        // Each call makes a new clip that carries only a name, so two Clip("Diamond") calls give
        // two separate clips.
        return new AudioClip { name = _name };
    }
}
