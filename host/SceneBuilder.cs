/*
 * Builds object trees by reflection, starting from one requested component and recursing through
 * its serialized fields. Get records each new component before Fill walks its fields, so a field
 * that leads back to a game component already made gets that one instead of recursing. Fill takes
 * a field's value from the settings table, keeps a value the class already holds, or asks Value,
 * which makes blank assets, child objects, lists or further components through Get. Buttons and
 * the class's setup action follow once the fields are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Does the Unity editor's part for a scene or a prefab: makes an object for each component that a
    /// script's serialized field names and sets the fields as the inspector would. A field of a project
    /// component type points at the one object of that type and field name in the tree (a scene
    /// controller at the scene's only one); other components get a child object named after the field;
    /// art is blank; settings come from the table that the scene gives.
    /// </summary>
    public class SceneBuilder
    {
        /// <summary>A setting that makes the field's object start hidden.</summary>
        public static readonly object Hidden = new object();

        /// <summary>
        /// Only components of this assembly are filled and reused by key; library components are
        /// made anew on each request.
        /// </summary>
        public static readonly Assembly GameAssembly = typeof(MainApplication.Controllers.GameController).Assembly;

        /// <summary>
        /// Keyed by full type name for singletons, else by full type name and object name, so two
        /// fields of one game type with different names get separate objects.
        /// </summary>
        private readonly Dictionary<string, Component> _made = new Dictionary<string, Component>();
        /// <summary>
        /// Set for prefab builders only; Get then returns null for singletons.
        /// </summary>
        private readonly SceneBuilder _scene;
        private readonly Dictionary<string, object> _settings;
        private readonly Dictionary<string, string[]> _buttons;
        /// <summary>
        /// Factories by field name; a GameObject field whose name is a key gets a new instance from
        /// its factory.
        /// </summary>
        private readonly Dictionary<string, Func<GameObject>> _prefabs;

        public SceneBuilder(Dictionary<string, object> settings, Dictionary<string, string[]> buttons,
            Dictionary<string, Func<GameObject>> prefabs, SceneBuilder scene = null)
        {
            _settings = settings;
            _buttons = buttons;
            _prefabs = prefabs;
            _scene = scene;
        }

        /// <summary>Where the scene's controllers live.</summary>
        public Transform Root;

        public T Get<T>(Transform parent) where T : Component
        {
            return (T) Get(typeof(T), parent, typeof(T).Name);
        }

        /// <summary>The component of that type and name in this tree, made under parent the first time.</summary>
        public Component Get(Type type, Transform parent, string name)
        {
            var key = IsSingleton(type) ? type.FullName : type.FullName + "/" + name;
            if (type.Assembly == GameAssembly && _made.TryGetValue(key, out var made))
                return made;
            if (IsSingleton(type) && _scene != null)
                return null; // A prefab cannot point at a scene object; the scripts find those themselves.
            // Singletons go under Root whatever parent was asked for, so the controllers gather
            // under one object.
            if (IsSingleton(type) && Root != null)
                parent = Root;
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            ((RectTransform) go.transform).sizeDelta = new Vector2(800, 800);
            var component = AddComponent(go, type);
            // Recorded before Fill, so fields further down that ask for this same game component
            // get it back.
            _made[key] = component;
            Fill(component);
            return component;
        }

        public static bool IsSingleton(Type type)
        {
            // The whole base chain is checked, so a class two levels below a UnitySingleton
            // generic counts as a singleton too.
            for (var t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition().Name.StartsWith("UnitySingleton"))
                    return true;
            return false;
        }

        private static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return go.transform;
            // Required types are added first; GetComponent below then returns the component if a
            // requirement already added it.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in new[] {require.m_Type0, require.m_Type1, require.m_Type2})
                    if (required != null && !typeof(Transform).IsAssignableFrom(required) && go.GetComponent(required) == null)
                        go.AddComponent(required);
            var component = go.GetComponent(type) ?? go.AddComponent(type);
            if (component is ScrollRect scroll)
            {
                scroll.content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
                scroll.content.SetParent(go.transform, false);
            }
            return component;
        }

        private void Fill(Component component)
        {
            var type = component.GetType();
            if (type.Assembly != GameAssembly)
                return;
            var parent = component.transform;
            // Fields come base class first, and parent may move during the loop to a panel made by
            // an earlier field.
            foreach (var field in Fields(type))
            {
                var key = field.DeclaringType.Name + "." + field.Name;
                if (_settings.TryGetValue(key, out var setting) && setting == Hidden)
                {
                    // Made as usual, then switched off; the check below finds the field set and
                    // moves on.
                    var hidden = Value(field.FieldType, parent, field.Name, component);
                    field.SetValue(component, hidden);
                    (hidden as GameObject ?? ((Component) hidden).gameObject).SetActive(false);
                }
                else if (setting is string under && under.StartsWith("under "))
                {
                    // The named field must be public and filled earlier in the order; the value is
                    // then made under its object instead of parent.
                    var holder = (Component) type.GetField(under.Substring(6)).GetValue(component);
                    field.SetValue(component, Value(field.FieldType, holder.transform, field.Name, component));
                }
                else if (setting != null)
                {
                    // A Func builds the value from the component; any other setting is stored as
                    // given.
                    field.SetValue(component, setting is Func<Component, object> make ? make(component) : setting);
                    continue;
                }
                var current = field.GetValue(component);
                // A held value is kept unless it is null, a destroyed object, an empty list or a
                // float of 0; ints and bools count as set even at 0.
                if (current != null && !(current is Object o && o == null) && !(current is IList l && l.Count == 0) && !(current is float f && f == 0))
                    continue;
                // The editor's value for a duration left at zero here: a short animation.
                var value = field.FieldType == typeof(float) && field.Name.Contains("Duration") ? 0.3f : Value(field.FieldType, parent, field.Name, component);
                if (value != null)
                    field.SetValue(component, value);
                // A screen's views live on its panel (and the panel inside it, if any), so hiding the panel hides them.
                if (value is Component panel && field.FieldType.Name == "ScreenView" || value is GameObject && field.Name.EndsWith("Panel") && parent != component.transform)
                    parent = (value as GameObject)?.transform ?? ((Component) value).transform;
            }
            // Besides the table's specs, each public parameterless void method of a game class
            // whose name contains onclick, in any case, gets a button, unless a spec already names
            // it after "=".
            var buttons = _buttons.Where(b => b.Key == type.Name).SelectMany(b => b.Value).ToList();
            foreach (var method in buttons.Concat(type.GetMethods().Where(m => m.GetParameters().Length == 0 && m.ReturnType == typeof(void)
                    && m.DeclaringType.Assembly == GameAssembly && m.Name.ToLowerInvariant().Contains("onclick")).Select(m => m.Name)
                    .Where(m => !buttons.Any(b => b.EndsWith("=" + m)))))
                MakeButton(component, parent, method);
            if (_settings.TryGetValue(type.Name, out var setup))
                ((Action<Component>) setup)(component);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var fields = new List<FieldInfo>();
            // Each level is inserted in front, so base fields lead; readonly fields, names
            // containing '<' and private fields without SerializeField are skipped.
            for (var t = type; t != null && t.Assembly == GameAssembly; t = t.BaseType)
                fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.Name.Contains("<")));
            return fields;
        }

        /// <summary>A button named after the method; the click reaches the method as the scene's listener does.</summary>
        public static void MakeButton(Component target, Transform parent, string spec)
        {
            // "Language2=OnClickLanguage:2" gives Language2; "=ShowDialog" gives an empty name,
            // which means the target's own object.
            var name = spec.Split('=')[0].Split(':')[0];
            var button = name == "" ? target.GetComponent<Button>() ?? target.gameObject.AddComponent<Button>()
                : target.GetComponentsInChildren<Button>(true).FirstOrDefault(b => b.name == name);
            if (button == null)
            {
                var go = new GameObject(name, typeof(RectTransform));
                go.transform.SetParent(parent, false);
                button = go.AddComponent<Button>();
            }
            // Each call adds one more Wire; Method holds what follows the last "=", argument
            // included, or the whole spec when it has no "=".
            var wire = button.gameObject.AddComponent<Wire>();
            wire.Target = target;
            wire.Method = spec.Split('=').Last();
        }

        private object Value(Type type, Transform parent, string name, Component owner)
        {
            if (type == typeof(GameObject))
                return _prefabs.TryGetValue(name, out var prefab) ? prefab() : Get(typeof(RectTransform), parent, name).gameObject;
            if (type == typeof(Sprite))
                return Blank.Sprite(name);
            if (type == typeof(AudioClip))
                return Runtime.Clip(name, 1f);
            if (type == typeof(Texture) || type == typeof(Texture2D))
                return new Texture2D(1, 1) {name = name};
            // A field named RectTransform or starting with the owner's class name, such as
            // LetterRectTransform on a class Letter, is the owner's own transform.
            if (typeof(RectTransform).IsAssignableFrom(type) && (name == "RectTransform" || name.StartsWith(owner.GetType().Name)))
                return owner.transform;
            if (typeof(Component).IsAssignableFrom(type))
                return type.Assembly != GameAssembly && owner.GetComponent(type) is Component own && own != owner.transform ? own : Get(type, parent, name);
            var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element == null || !typeof(Object).IsAssignableFrom(element) && element != typeof(Color))
                return null;
            // The length comes from "Owner.Field.Count", else 1: Inscription.ListImages.Count at 2
            // makes ListImages0 and ListImages1; other element types gave null above.
            var count = _settings.TryGetValue(owner.GetType().Name + "." + name + ".Count", out var c) ? (int) c : 1;
            var list = (IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            for (var i = 0; i < count; i++)
                list.Add(element == typeof(Color) ? Color.white : Value(element, parent, name + i, owner));
            if (!type.IsArray)
                return list;
            var array = Array.CreateInstance(element, count);
            list.CopyTo(array, 0);
            return array;
        }
    }

    /// <summary>Blank art: what the project's sprites are here.</summary>
    public static class Blank
    {
        public static Sprite Sprite(string name)
        {
            // The sprite's name is what Game's screen text prints in angle brackets.
            var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f);
            sprite.name = name;
            return sprite;
        }
    }
}
