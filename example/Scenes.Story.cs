// The scene Tutorial and the prefabs of the story scenes and guides as the editor would have saved them: the tutorial's
// director (map spots, unit holders, guide dialogue, and the animator states whose events run the tutorial), the story
// scene's dialogue box clips, its portraits, the guide overlay.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Scene_Tutorial()
    {
        // The canvas the story scene and the loader go on; the tutorial's own layout is under its director.
        new GameObject("Canvas").tag = "Canvas";
        GameObject director = new GameObject("ChiefDirector");
        EngineHost.MarkLayout(director);
        TutorialController tutorial = director.AddComponent<TutorialController>();
        // The director's timeline: the opening story; the guide's dialogue, its tap leads to the battle; back from the battle
        // (state AVG04, whose story Start plays) the second story's end goes Home.
        ClipAnimator(director,
            ("Start", 0f, "Play", 0, "Guide"),
            ("Guide", 0f, "ShowDialogue", 0, "Battle"),
            ("Battle", 0.5f, "GotoBattle", 1, null),
            ("AVG04", 0f, null, 0, "End"),
            ("End", 0f, "GoHome", 0, null));

        // The map's spots, each with its colour tween; the unit holders, the first seven children of the spine holder.
        tutorial.spotHolder = Child(director, "spotHolder");
        for (int i = 0; i < 16; i++)
        {
            GameObject spot = Child(tutorial.spotHolder, i.ToString());
            spot.AddComponent<Image>();
            spot.AddComponent<TweenColor>();
        }
        tutorial.spineHolder = Child(director, "spineHolder");
        tutorial.goSpineHolder = new GameObject[7];
        for (int i = 0; i < 7; i++) tutorial.goSpineHolder[i] = Child(tutorial.spineHolder, "Holder" + i);

        // The guide's dialogue, hidden until shown; a tap on it goes on.
        tutorial.guideManager = Child(director, "guideManager");
        tutorial.textDialogue = Child(tutorial.guideManager, "textDialogue").AddComponent<Text>();
        tutorial.guideManager.AddComponent<Button>().onClick.AddListener(tutorial.OnClick);
        tutorial.guideManager.SetActive(false);
        tutorial.goOverTurn = Child(director, "goOverTurn");
        tutorial.goOverTurn.SetActive(false);
        tutorial.arrRectTransform = new RectTransform[2];
        for (int i = 0; i < 2; i++) tutorial.arrRectTransform[i] = (RectTransform)Child(director, "GuideArea" + i).transform;
        tutorial.arrRectTransform[1].gameObject.SetActive(false);
    }

    // The prefabs of the story scenes, the guides and the tutorial, their saved values set as each is made.
    static void Prefabs_Story()
    {
        // The story scene: its dialogue box comes in and calls for the line's text, goes out and calls for the next line.
        EngineHost.RegisterPrefab("UGUIPrefabs/AVG/NewAVG", go => go.AddComponent<AVGController>().animatorAVGEffect = ClipAnimator(go,
            ("DialogueBoxIn", 0.2f, "InitDialogueContent", 0, null),
            ("DialogueBoxDisappear", 0.2f, "AnimatorEventDialogueBoxDisappear", 0, null)));
        // The portraits the shipped stories show, one picture each.
        foreach (string name in new[] { "M4A1" })
        {
            EngineHost.RegisterPrefab("AVGPicPrefabs/" + name, go =>
            {
                DialoguePicHolder holder = go.AddComponent<DialoguePicHolder>();
                holder.pic = new[] { Resources.Load<Sprite>(name + "0") };
                holder.picAlpha = new[] { Resources.Load<Texture2D>(name + "Alpha0") };
            });
        }

        // The guide overlay: its script sits on a child of the overlay it removes; the dialogue boxes, art and buttons are
        // hidden until a step shows them.
        EngineHost.RegisterPrefab("UGUIPrefabs/Guide/GuideManager", go =>
        {
            GuideManagerController manager = Part<GuideManagerController>(go, "Guide");
            manager.parent = go;
            foreach (string hidden in new[] { "guideDialogueLeftTop", "guideDialogueLeftBottom", "guideDialogueRightTop", "guideDialogueRightBottom",
                "goLeftImage", "goRightImage", "buttonSkipLeft", "buttonSkipRight", "buttonNext", "buttonYesIKnow" })
            {
                Part(manager.gameObject, hidden).SetActive(false);
            }
            manager.positionSpeed = manager.picALerpSpeed = 0.05f;
        });

        // The tutorial's characters, with their skeletons.
        foreach (string code in new[] { "M4A1", "Ripper", "Scarecrow", "VZ61", "PPsh41", "STG44" })
        {
            EngineHost.RegisterPrefab("Spine/" + code, go => go.AddComponent<SkeletonAnimation>());
        }
    }
}
