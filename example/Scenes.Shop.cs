// The scene Mall as the editor would have saved it: the shop with its top bar and Kalina, the camera her effects hang under,
// and the object the billing SDK answers a payment to (by its name); the prefab of a good.
using UnityEngine;

public static partial class Scenes
{
    static void Scene_Mall()
    {
        Canvas();
        Camera();
        Root("MelvofenAndroidUserCenter", typeof(MelvofenAndroidUserCenter));
        GameObject mall = Root("Mall", typeof(MallController)).gameObject;
        ResourceCounters(Child<MallTopController>(mall, "Top"));
        Child<MallKalinaFavorController>(mall, "KalinaFavor");
        Child<KalinaController>(mall, "Kalina");
    }

    // A top bar's change counters: each resource's of its own.
    static void ResourceCounters(CommonTopController top)
    {
        top.exMp = Child<CommonResourceExchangeController>(top.gameObject, "exMp");
        top.exAmmo = Child<CommonResourceExchangeController>(top.gameObject, "exAmmo");
        top.exMre = Child<CommonResourceExchangeController>(top.gameObject, "exMre");
        top.exPart = Child<CommonResourceExchangeController>(top.gameObject, "exPart");
    }

    // A good of the shop: its sold-out mark is hidden until the code shows it.
    static void Prefabs_Shop()
    {
        EngineHost.RegisterPrefab("UGUIPrefabs/UI/MallGoodItem", go =>
        {
            go.AddComponent<MallGoodController>();
            Part(go, "goSoldOut").SetActive(false);
        });
    }
}
