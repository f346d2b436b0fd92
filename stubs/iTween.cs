// Stand-in for iTween, the tweening library: Hash, and FadeFrom, which really fades the target's
// SpriteRenderer colour back from the alpha "a" as the frame loop runs.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    SpriteRenderer target;
    float from, to, start, time;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void FadeFrom(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.target = target.GetComponent<SpriteRenderer>();
        tween.to = tween.target.color.a;
        tween.from = tween.target.color.a = Convert.ToSingle(args["a"]);
        tween.start = Time.time + Convert.ToSingle(args["delay"]);
        tween.time = Convert.ToSingle(args["time"]);
    }

    void Update()
    {
        float done = Math.Clamp((Time.time - start) / time, 0, 1);
        // The fade is linear, unlike iTween, whose default easing is easeOutExpo.
        target.color.a = from + (to - from) * done;
    }
}
