// The editor's part: small helpers that make objects and set serialised fields by reflection, as
// Unity's loader does when it reads a scene.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class Build
    {
        /// <summary>
        /// Creates the object with the given components already added; a null parent leaves it at
        /// the scene root.
        /// </summary>
        public static GameObject Go(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            // SetParent with worldPositionStays false keeps the new object's local position,
            // rotation and scale as they are instead of adjusting them to preserve its world pose.
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Works like the overload above, then places the object at position relative to its
        /// parent, or in world space when parent is null.
        /// </summary>
        public static GameObject Go(string name, Transform parent, Vector3 position, params Type[] components)
        {
            GameObject go = Go(name, parent, components);
            go.transform.localPosition = position;
            return go;
        }

        /// <summary>
        /// Appends RectTransform to the requested types, so every UI object gets one; Concat builds
        /// a new array, so the caller's array is left unchanged.
        /// </summary>
        public static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            return Go(name, parent, components.Concat(new[] { typeof(RectTransform) }).ToArray());
        }

        /// <summary>
        /// Sets a serialised field, private ones and those of base classes too.
        /// </summary>
        public static T Set<T>(T target, string field, object value)
        {
            FieldInfo info = null;
            // Walks from the runtime type up through BaseType and searches one class at a time
            // with DeclaredOnly, because GetField on a derived type does not return private fields
            // declared in a base class. The loop stops at the first class that declares the name,
            // so a field redeclared in a derived class is the one set.
            for (Type t = target.GetType(); info == null && t != null; t = t.BaseType)
                info = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Reached only when no class in the chain declares the field; the exception names the
            // runtime type and the field.
            if (info == null)
                throw new MissingFieldException(target.GetType().Name, field);
            info.SetValue(target, value);
            // Returns the same target, so a call can be chained or stored, as MenuScene does with
            // the CameraRotator.
            return target;
        }

        public static Text Label(string name, Transform parent, string text)
        {
            // Ui adds Text and RectTransform, then the Text is fetched back so its string can be
            // set.
            Text label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent)
        {
            return Ui(name, parent, typeof(Image)).GetComponent<Image>();
        }

        /// <summary>
        /// The Image is added before the Button. Each given action joins onClick in the order
        /// passed, so a tap runs them in that order.
        /// </summary>
        public static Button Button(string name, Transform parent, params UnityAction[] onClick)
        {
            Button button = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
            foreach (UnityAction call in onClick)
                button.onClick.AddListener(call);
            return button;
        }

        public static GameObject Hidden(GameObject go)
        {
            // Deactivates the object and returns it, so the call can wrap a builder inline.
            go.SetActive(false);
            return go;
        }

        public static Sprite Sprite(string name)
        {
            // Makes a blank 64 by 64 texture named after the sprite, covers all of it and puts the
            // pivot at its centre.
            return UnityEngine.Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        }
    }
}
