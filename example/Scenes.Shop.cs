// The scene Mall as the editor would have saved it: the shop with its top bar and Kalina, the camera her effects hang under,
// and the object the billing SDK answers a payment to (by its name).
using UnityEngine;

public static partial class Scenes
{
    static void Scene_Mall()
    {
        Canvas();
        ShopMailCamera();
        Root("MelvofenAndroidUserCenter", typeof(MelvofenAndroidUserCenter));
        Transform mall = Root("Mall", typeof(MallController)).transform;
        Part("Top", typeof(MallTopController));
        Part("KalinaFavor", typeof(MallKalinaFavorController));
        Part("Kalina", typeof(KalinaController));

        void Part(string name, System.Type component)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(mall, false);
            go.AddComponent(component);
        }
    }
}
