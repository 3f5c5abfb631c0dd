// The scenes Reinforcement and Research, and the inspector values of the prefabs their screens make (sprite lists).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The repair bay: its top bar, the character list (behind the screen until a slot asks for it) and the screen.
    static void Scene_Reinforcement()
    {
        GameObject canvas = Canvas();
        Child(canvas, "Top").AddComponent<ReinforcementTopController>();
        CharacterList(canvas);
        Root("Reinforcement", typeof(ReinforcementController));
        CharacterLabelArt(Prefab<ReinforcementLabelController>("UGUIPrefabs/Reinforcement/ReinforcementCharacterLabel"));
    }

    // The character list as the scenes hold it: its sprites, and its scroll view's content, whose moves refresh the labels.
    static CommonCharacterListController CharacterList(GameObject parent)
    {
        GameObject go = Child(parent, "CharacterList");
        CommonCharacterListController list = go.AddComponent<CommonCharacterListController>();
        list.arrSpriteFilterIcon = Sprites("FilterIcon", 9);
        list.transformItems = Child(go, "transformItems").transform;
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)list.transformItems;
        scroll.onValueChanged.AddListener(v => list.OnListMove());
        ListLabelArt(Prefab<CommonCharacterListLabelControler>("UGUIPrefabs/Common/CharacterListLabel"));
        ListLabelArt(Prefab<CommonCharacterListLabelHolderController>("UGUIPrefabs/Common/CharacterListLabelHolder").currentLabel);
        return list;
    }

    static void ListLabelArt(CommonCharacterListLabelControler label)
    {
        CharacterLabelArt(label);
        label.arrSpriteStatus = Sprites("GunStatus", 6);
        label.arrSpriteTeam = Sprites("Team", 8);
        label.arrSpriteTeamLeader = Sprites("TeamLeader", 8);
    }

    static void CharacterLabelArt(CommonCharacterLabelControler label)
    {
        label.arrSpriteType = Sprites("GunType", 8);
        label.arrSpriteHighRankFrame = Sprites("HighRankFrame", 3);
        label.arrSpriteNumber = Sprites("Number", 4);
    }

    // The component of a prefab (a placeholder of the missing art), to set its inspector values before copies are made.
    static T Prefab<T>(string path) where T : Component
    {
        return ((GameObject)ResManager.GetObjectByPath(path)).GetComponent<T>();
    }

    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(name + i);
        return sprites;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
