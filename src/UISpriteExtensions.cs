using System;
using System.Collections;
using UnityEngine;

public static class UISpriteExtensions
{
    // Fades the sprite to transparent over time seconds; curve (0..1 over the time) shapes the fade.
    public static void FadeOut(this UISprite sprite, float time, AnimationCurve curve, Action onFinish)
    {
        sprite.StartCoroutine(Fade(sprite, time, curve, onFinish));
    }

    private static IEnumerator Fade(UISprite sprite, float time, AnimationCurve curve, Action onFinish)
    {
        float start = sprite.alpha;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            sprite.alpha = start * (1f - (curve != null ? curve.Evaluate(t / time) : t / time));
            yield return null;
        }
        sprite.alpha = 0f;
        if (onFinish != null)
            onFinish();
    }
}
