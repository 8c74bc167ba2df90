using System;
using System.Collections.Generic;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Builds each script's scene in code, as the scene file would have it: for each public field of
/// the script a GameObject named after the field with the component that the field's type needs,
/// or a blank placeholder sprite, texture or sound of that name. The screen starts at 1080x1920, a
/// phone held upright.
/// </summary>
public static class Scenes
{
    public static BubblePopMain BubblePopMain()
    {
        BubblePopMain script = Build<BubblePopMain>(new Dictionary<string, int>());
        script.camera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);

        // The bubble prefab waits inactive until the pool clones it.
        script.bubblePrefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "bubble" };
        script.bubblePrefab.AddComponent<BubbleScript>();
        script.bubblePrefab.SetActive(false);
        return script;
    }

    public static OldRCM OldRCM()
    {
        Dictionary<string, int> arraySizes = new Dictionary<string, int>
        {
            { "numbersGreen", 10 }, { "numbersPurple", 10 }, { "numbersBlack", 10 },
            { "swooshes", 7 }, { "meows", 3 }, { "cloudTransforms", 3 }
        };
        OldRCM script = Build<OldRCM>(arraySizes);
        script.mainCamera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
        for (int i = 0; i < script.cloudTransforms.Length; i++)
        {
            script.cloudTransforms[i].position = new Vector3(0.0f, 3.0f + i * 0.5f);
        }

        return script;
    }

    /// <summary>
    /// A fresh engine with the script on its own GameObject and every public field filled. Arrays
    /// keep the size the script gives them, or take the size named here.
    /// </summary>
    static T Build<T>(Dictionary<string, int> arraySizes) where T : MonoBehaviour, new()
    {
        Engine.Reset();
        BannerView.asked.Clear();
        T script = new GameObject(typeof(T).Name).AddComponent<T>();

        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.FieldType.IsArray)
            {
                Array array = (Array)field.GetValue(script);
                int length = array != null ? array.Length : arraySizes[field.Name];
                array = Array.CreateInstance(field.FieldType.GetElementType(), length);
                for (int i = 0; i < length; i++)
                {
                    array.SetValue(Make(field.FieldType.GetElementType(), field.Name + "[" + i + "]"), i);
                }

                field.SetValue(script, array);
            }
            else
            {
                object value = Make(field.FieldType, field.Name);
                if (value != null)
                {
                    field.SetValue(script, value);
                }
            }
        }

        return script;
    }

    static object Make(Type type, string name)
    {
        if (type == typeof(GameObject))
        {
            return new GameObject(name);
        }
        else if (type == typeof(Transform))
        {
            return new GameObject(name).transform;
        }
        else if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject gameObject = new GameObject(name);
            Component component = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(gameObject, null);
            if (component is AudioSource)
            {
                ((AudioSource)component).clip = new AudioClip { name = name };
            }
            else if (component is GoogleMobileAdsScript)
            {
                ((GoogleMobileAdsScript)component).adUnitId = "example-banner-unit";
            }

            return component;
        }
        else if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type == typeof(GUIStyle))
        {
            object value = Activator.CreateInstance(type);
            if (value is UnityEngine.Object)
            {
                ((UnityEngine.Object)value).name = name;
            }

            return value;
        }

        return null;
    }
}
