/*
 * Loads an effect prefab from the Effects resource folder by name and instantiates it, logging an
 * error and returning null if it is absent.
 */
using UnityEngine;

public class EffectCreator
{
    public static GameObject CreateEffect(string name)
    {
        Object prefab = Resources.Load("Effects/" + name);
        if (prefab == null) {
            Debug.LogError("Effect not found:" + name);
            return null;
        }
        return Object.Instantiate(prefab) as GameObject;
    }

    public static void ScaleEffectAccordingToScreenRatio(GameObject effect)
    {
        if (effect != null) {
            // This multiplies the current scale, so calling it twice applies the ratio twice.
            effect.transform.localScale *= UIAdapter.ScaleRatio;
        }
    }
}
