// Stand-in for the GoKit tween library: a position tween moves its transform to the target over the time.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tweens; made on the first tween.
/// </summary>
public class Go : MonoBehaviour
{
    private class Tween
    {
        public Transform target;
        public Vector3 from, to;
        public float duration, elapsed;
    }

    private static Go instance;
    private readonly List<Tween> tweens = new List<Tween>();

    internal static void Add(Transform target, float duration, Vector3 to)
    {
        if (instance == null)
            instance = new GameObject("Go").AddComponent<Go>();
        instance.tweens.RemoveAll(t => t.target == target);
        instance.tweens.Add(new Tween { target = target, from = target.position, to = to, duration = duration });
    }

    private void Update()
    {
        foreach (var tween in tweens.ToArray())
        {
            tween.elapsed += Time.deltaTime;
            if (tween.target != null)
                tween.target.position = Vector3.Lerp(tween.from, tween.to, tween.duration <= 0 ? 1 : tween.elapsed / tween.duration);
            if (tween.target == null || tween.elapsed >= tween.duration)
                tweens.Remove(tween);
        }
    }
}

public static class GoKitTweenExtensions
{
    public static void positionTo(this Transform self, float duration, Vector3 endValue) => Go.Add(self, duration, endValue);
}
