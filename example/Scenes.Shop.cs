// The scene Mall as the editor would have saved it: the shop with its top bar and Kalina, the camera her effects hang under,
// and the object the billing SDK answers a payment to (by its name); the prefab of a good.
using UnityEngine;

public static partial class Scenes
{
    static void Scene_Mall()
    {
        Canvas();
        ShopMailCamera();
        Root("MelvofenAndroidUserCenter", typeof(MelvofenAndroidUserCenter));
        Transform mall = Root("Mall", typeof(MallController)).transform;
        MallTopController top = (MallTopController)Part(mall, "Top", typeof(MallTopController));
        // Each resource's change counter of its own.
        top.exMp = (CommonResourceExchangeController)Part(top.transform, "exMp", typeof(CommonResourceExchangeController));
        top.exAmmo = (CommonResourceExchangeController)Part(top.transform, "exAmmo", typeof(CommonResourceExchangeController));
        top.exMre = (CommonResourceExchangeController)Part(top.transform, "exMre", typeof(CommonResourceExchangeController));
        top.exPart = (CommonResourceExchangeController)Part(top.transform, "exPart", typeof(CommonResourceExchangeController));
        Part(mall, "KalinaFavor", typeof(MallKalinaFavorController));
        Part(mall, "Kalina", typeof(KalinaController));

        Component Part(Transform parent, string name, System.Type component)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent(component);
        }
    }

    // A good of the shop: its sold-out mark is hidden until the code shows it.
    static void Prefabs_Shop()
    {
        ((GameObject)Resources.Load("UGUIPrefabs/UI/MallGoodItem")).GetComponent<MallGoodController>().goSoldOut.SetActive(false);
    }
}
