/*
 * Scale animations and layout for UI transforms. Pulse grows a transform and shrinks it back once,
 * and the parameterised Pulsate repeats that while the object stays active. A shared list lets
 * many transforms pulse in step: the first AddToPulsateList starts the parameterless Pulsate on
 * the StateManager singleton, which writes one scale to every listed transform each frame, and
 * removing the last entry stops it. OrganiseObjects places a list's active objects in a centred
 * row or column.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIHelper : MonoBehaviour
{
    public enum OrganiseType
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft
    }

    /// <summary>
    /// Handle of the shared Pulsate coroutine, kept so it can be stopped; stopping does not clear
    /// it.
    /// </summary>
    public static IEnumerator PulsateUpdate;
    /// <summary>
    /// Scale most recently written to the listed transforms, between (1,1,1) and (1.2,1.2,1).
    /// </summary>
    public static Vector3 PulseValue = Vector3.one;
    public static List<Transform> TransformsToPulse = new List<Transform>();

    /// <summary>
    /// Eases localScale from its current value to that value times amount, with z fixed at 1, and
    /// back again. Each half takes speed seconds of scaled time because step is 1/speed; for
    /// example, speed 0.1 gives 0.1 s out and 0.1 s back. The callers in GameOverState reset the
    /// scale to one afterwards.
    /// </summary>
    public static IEnumerator Pulse(Transform pulseObject, float amount, float speed)
    {
        var initialScale = pulseObject.localScale;
        var pulseAmount = initialScale * amount;
        pulseAmount.z = 1;
        var t = 0f;
        var step = 1 / speed;

        while (t <= 1)
        {
            t += step * Time.deltaTime;
            pulseObject.localScale = Vector3.Lerp(initialScale, pulseAmount, AnimationCurves.EaseInOut(t, EasingType.Quadratic));
            yield return null;
        }

        t = 0;
        while (t <= 1)
        {
            t += step * Time.deltaTime;
            pulseObject.localScale = Vector3.Lerp(pulseAmount, initialScale, AnimationCurves.EaseInOut(t, EasingType.Quadratic));
            yield return null;
        }
    }

    /// <summary>
    /// Like Pulse, but looping on real time while the object is active in the hierarchy; that check
    /// happens only between full cycles. fps is half-pulses per second, so fps 2 gives a
    /// half-second grow and a half-second shrink.
    /// </summary>
    public static IEnumerator Pulsate(Transform pulseObject, float amount, float fps)
    {
        var initialScale = pulseObject.localScale;
        var pulseAmount = initialScale * amount;
        pulseAmount.z = 1;
        var t = 0f;

        while (pulseObject.gameObject.activeInHierarchy)
        {
            while (t < 1.0f)
            {
                pulseObject.localScale = Vector3.Lerp(initialScale, pulseAmount, AnimationCurves.EaseInOut(t, EasingType.Quadratic));
                t += fps * RealTime.deltaTime;
                yield return null;
            }
            // Subtracting 1 instead of zeroing keeps the overshoot, so the rhythm does not drift.
            t--;
            while (t < 1.0f)
            {
                pulseObject.localScale = Vector3.Lerp(pulseAmount, initialScale, AnimationCurves.EaseInOut(t, EasingType.Quadratic));
                t += fps * RealTime.deltaTime;
                yield return null;
            }
            t--;
            t += fps * RealTime.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Only going from zero to one entry starts the coroutine, after stopping any earlier handle;
    /// later additions join the running loop. A transform added twice is listed twice.
    /// </summary>
    public static void AddToPulsateList(Transform pulseObject)
    {
        GUIHelper.TransformsToPulse.Add(pulseObject);

        if (GUIHelper.TransformsToPulse.Count == 1)
        {
            if (GUIHelper.PulsateUpdate != null)
            {
                Singleton<StateManager>.Instance.StopCoroutine(GUIHelper.PulsateUpdate);
            }

            GUIHelper.PulsateUpdate = GUIHelper.Pulsate();
            Singleton<StateManager>.Instance.StartCoroutine(GUIHelper.PulsateUpdate);
        }
    }

    /// <summary>
    /// Remove drops one matching entry, so a transform added twice stays until it is removed twice.
    /// The loop stops only when the list is empty.
    /// </summary>
    public static void RemoveFromPulsateList(Transform pulseObject)
    {
        GUIHelper.TransformsToPulse.Remove(pulseObject);

        if (GUIHelper.TransformsToPulse.Count == 0)
        {
            if (GUIHelper.PulsateUpdate != null)
            {
                Singleton<StateManager>.Instance.StopCoroutine(GUIHelper.PulsateUpdate);
            }
        }
    }

    /// <summary>
    /// Fixed shared loop: scales x and y from 1 to 1.2 over half a real second, then back, with no
    /// end; only StopCoroutine ends it. The scale is absolute, so each listed transform's own scale
    /// is overwritten.
    /// </summary>
    public static IEnumerator Pulsate()
    {
        var initialScale = Vector3.one;
        var pulseAmount = new Vector3(1.2f, 1.2f, 1f);
        var t = 0f;
        
        while (true)
        {
            while (t < 1.0f)
            {
                PulseValue = Vector3.Lerp(initialScale, pulseAmount, AnimationCurves.EaseInOut(t, EasingType.Quadratic));
                t += 2 * RealTime.deltaTime;

                for (int i = 0; i < GUIHelper.TransformsToPulse.Count; i++)
                {
                    GUIHelper.TransformsToPulse[i].localScale = PulseValue;
                }
                yield return null;
            }
            t--;
            while (t < 1.0f)
            {
                PulseValue = Vector3.Lerp(pulseAmount, initialScale, AnimationCurves.EaseInOut(t, EasingType.Quadratic));
                t += 2 * RealTime.deltaTime;

                for (int i = 0; i < GUIHelper.TransformsToPulse.Count; i++)
                {
                    GUIHelper.TransformsToPulse[i].localScale = PulseValue;
                }

                yield return null;
            }
            t--;
            t += 2 * RealTime.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Positions active objects along one axis, centred on zero, and keeps the other coordinates of
    /// startPos. Inactive objects are skipped and take no slot. The total length is n sprites plus
    /// n-1 gaps; for example, three active objects with spriteSize 10 and spacing 2 give a total of
    /// 34, so LeftToRight sets x to -12, 0 and 12.
    /// </summary>
    public static void OrganiseObjects(List<GameObject> objectList, OrganiseType organiseType, float spriteSize, float spacing, Vector3 startPos)
    {        
        var size = 0;
        var totalSpriteSize = 0f;
        for (int i = 0; i < objectList.Count; i++)
        {
            if (objectList[i].activeInHierarchy)
            {
                size++;
                totalSpriteSize += spriteSize;
            }
        }
        if (size > 1)
        {
            totalSpriteSize += (size - 1) * spacing;
        }
        if (size == 0)
        {
            return;
        }
        else if (size == 1)
        {
            objectList.Find(o => o.activeInHierarchy).transform.localPosition = startPos;
            return;
        }
        
        var objIndex = 0;
        for (int i = 0; i < objectList.Count; i++)
        {
            if (!objectList[i].activeInHierarchy)
            {
                continue;
            }
            var pos = startPos;
            switch (organiseType)
            {
                case GUIHelper.OrganiseType.LeftToRight:
                    pos.x = totalSpriteSize * -0.5f + (spriteSize * objIndex + spriteSize * 0.5f);
                    if (objIndex > 0)
                    {
                        pos.x += spacing * objIndex;
                    }
                    break;
                case GUIHelper.OrganiseType.RightToLeft:
                    // This case and TopToBottom count from the positive end, so index 0 lands at
                    // the right or top.
                    pos.x = totalSpriteSize * 0.5f - (spriteSize * objIndex + spriteSize * 0.5f);
                    if (objIndex > 0)
                    {
                        pos.x -= spacing * objIndex;
                    }
                    break;
                case GUIHelper.OrganiseType.TopToBottom:
                    pos.y = totalSpriteSize * 0.5f - (spriteSize * objIndex + spriteSize * 0.5f);
                    if (objIndex > 0)
                    {
                        pos.y -= spacing * objIndex;
                    }
                    break;
                case GUIHelper.OrganiseType.BottomToTop:
                    pos.y = totalSpriteSize * -0.5f + (spriteSize * objIndex + spriteSize * 0.5f);
                    if (objIndex > 0)
                    {
                        pos.y += spacing * objIndex;
                    }
                    break;
            }
            objectList[i].transform.localPosition = pos;
            objIndex++;
        }
    }
}
