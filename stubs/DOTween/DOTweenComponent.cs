// Stand-in for DG.Tweening.Core.DOTweenComponent (DOTween): the hidden object, kept across scene loads, whose Update steps every tween.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
