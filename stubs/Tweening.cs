// Stand-in for DOTween (DG.Tweening) and EasyTween: DOFade moves the alpha linearly over the
// duration as the frames go by; OpenCloseObjectAnimation opens a closed object and closes an open one.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOFade(this Text target, float endValue, float duration)
        {
            float start = target.color.a, elapsed = 0;
            Engine.tickers.Add(() =>
            {
                if (!target) return false;
                elapsed += Time.deltaTime;
                var c = target.color;
                c.a = Mathf.Lerp(start, endValue, elapsed / duration);
                target.color = c;
                return elapsed < duration;
            });
        }
    }
}

public class EasyTween : MonoBehaviour
{
    public RectTransform rectTransform;

    public void OpenCloseObjectAnimation()
    {
        var target = rectTransform.gameObject;
        target.SetActive(!target.activeSelf);
    }
}
