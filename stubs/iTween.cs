// Stand-in for iTween: a small working replacement for the calls src/ makes. MoveTo runs as a tween on
// the DOTween stand-in's runner (advanced by the player loop on scaled time); PutOnPath places an
// object along a Catmull-Rom path.
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public static class iTween
{
    public enum EaseType { linear }

    // Builds the argument table from name, value pairs.
    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    // Moves target to args "position" (Vector3) in args "time" seconds (default 1) with args
    // "easeType" (default easeOutExpo). Keys are case-insensitive. A new MoveTo replaces the last one
    // on the same object.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 to = (Vector3)Arg(args, "position");
        object time = Arg(args, "time"), easeType = Arg(args, "easetype");
        Transform t = target.transform;
        DOTween.Kill(target);
        Tweener tw = DOTween.Vector(target, () => t.position, v => t.position = v, s => to, time == null ? 1f : Convert.ToSingle(time));
        tw.ease = easeType == null ? Ease.OutExpo : Ease.Linear; // linear is the only EaseType
    }

    static object Arg(Hashtable args, string key)
    {
        foreach (DictionaryEntry e in args)
            if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        return null;
    }

    // Puts target at percent (0..1) of the Catmull-Rom path through the points; each segment between
    // two points takes an equal share of the percent.
    public static void PutOnPath(GameObject target, Transform[] path, float percent)
    {
        var pts = new Vector3[path.Length];
        for (int i = 0; i < pts.Length; i++) pts[i] = path[i].position;
        target.transform.position = DOTween.OnPath(pts, percent * (pts.Length - 1));
    }
}
