#region Using Statements

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Holds what Unity keeps as prefab assets: "_UI" with every view, "_Global" with the game's
    /// managers, the hero and the item prefabs, in their plainest working form, put in Resources.
    /// Their data are the files under Data/, embedded in the build.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Fields

        private static readonly Dictionary<Type, Component> prefabs = new Dictionary<Type, Component>();

        private static readonly Dictionary<Type, Type> concreteTypes = new Dictionary<Type, Type>
        {
            { typeof(TMP_Text), typeof(TextMeshProUGUI) },
            { typeof(Graphic), typeof(Image) },
            { typeof(MaskableGraphic), typeof(Image) },
            { typeof(LayoutGroup), typeof(VerticalLayoutGroup) },
            { typeof(Selectable), typeof(Button) },
            { typeof(Collider), typeof(BoxCollider) },
            { typeof(Renderer), typeof(MeshRenderer) },
        };

        #endregion

        #region Methods

        /// <summary>
        /// Builds the prefabs and registers "_Global" and "_UI" in Resources.
        /// </summary>
        public static void Register()
        {
            prefabs.Clear();
            using (Resources.AssetScope())
            {
                Resources.Register("_Global", BuildGlobal());
                Resources.Register("_UI", BuildUi());
            }
        }

        /// <summary>
        /// A data file shipped under Data/, as the TextAsset Unity would hand the game.
        /// </summary>
        public static TextAsset Data(string file)
        {
            Assembly assembly = typeof(GamePrefabs).Assembly;
            using (Stream stream = assembly.GetManifestResourceStream("Data/" + file))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("No data file " + file);
                }
                using (var reader = new StreamReader(stream))
                {
                    return new TextAsset(reader.ReadToEnd()) { name = Path.GetFileNameWithoutExtension(file) };
                }
            }
        }

        /// <summary>
        /// A child object under the parent, with a RectTransform when the parent has one.
        /// </summary>
        public static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            if (parent is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// A child object holding one component, filled like a view's controls.
        /// </summary>
        public static T Child<T>(Transform parent, string name) where T : Component
        {
            return (T)ChildComponent(parent, name, typeof(T));
        }

        /// <summary>
        /// The prefab for a component type that the code copies through the pool or Instantiate.
        /// </summary>
        public static Component Prefab(Type type)
        {
            if (!prefabs.TryGetValue(type, out Component prefab))
            {
                var go = new GameObject(type.Name);
                go.AddComponent<RectTransform>();
                prefabs[type] = prefab = go.AddComponent(type);
                Fill(prefab, go.transform, 1);
            }
            return prefab;
        }

        private static GameObject BuildUi()
        {
            var go = new GameObject("_UI");
            go.AddComponent<RectTransform>();
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
            go.AddComponent<AspectRatioFitter>();
            UI ui = go.AddComponent<UI>();
            Child(go.transform, "UI Camera").AddComponent<Camera>();
            ui.aspectRatios.Add(new UiAspectRatio());

            // Views are matched with "is", so a base view is listed before the views derived from it.
            IEnumerable<Type> viewTypes = typeof(GameView).Assembly.GetTypes()
                .Where(t => typeof(GameView).IsAssignableFrom(t) && !t.IsAbstract)
                .OrderBy(t => Depth(t)).ThenBy(t => t.Name);
            foreach (Type type in viewTypes)
            {
                ui.viewPrefabs.Add(BuildView(type));
            }
            return go;
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (Type t = type; t != null; t = t.BaseType)
            {
                depth++;
            }
            return depth;
        }

        /// <summary>
        /// A view prefab: the view component on an active object, its controls under an inactive
        /// root child that opening the view shows.
        /// </summary>
        private static GameView BuildView(Type type)
        {
            var go = new GameObject(type.Name);
            go.AddComponent<RectTransform>();
            var view = (GameView)go.AddComponent(type);
            GameObject root = Child(go.transform, "Root");
            root.SetActive(false);
            view.root = root;
            Fill(view, root.transform, 0);
            ConfigureView(view);
            return view;
        }

        /// <summary>
        /// Gives every empty inspector field of a component something to point at: controls become
        /// children named after the field, fields named "...prefab" become prefabs of their own.
        /// </summary>
        private static void Fill(Component component, Transform parent, int depth)
        {
            for (Type t = component.GetType(); t != null && t.Assembly == typeof(GamePrefabs).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.GetValue(component) != null)
                    {
                        continue;
                    }
                    if (field.FieldType == typeof(GameObject))
                    {
                        field.SetValue(component, Child(parent, field.Name));
                    }
                    else if (typeof(Component).IsAssignableFrom(field.FieldType))
                    {
                        if (field.Name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase))
                        {
                            field.SetValue(component, Prefab(Concrete(field.FieldType)));
                        }
                        else if (depth < 3 && Concrete(field.FieldType) != null)
                        {
                            field.SetValue(component, ChildComponent(parent, field.Name, field.FieldType, depth + 1));
                        }
                    }
                }
            }
        }

        private static Type Concrete(Type type)
        {
            if (concreteTypes.TryGetValue(type, out Type concrete))
            {
                return concrete;
            }
            return type.IsAbstract ? null : type;
        }

        private static Component ChildComponent(Transform parent, string name, Type type, int depth = 1)
        {
            GameObject go = Child(parent, name);
            if (!(parent is RectTransform) && go.GetComponent<RectTransform>() == null && typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type))
            {
                go.AddComponent<RectTransform>();
            }
            Component component = go.GetComponent(Concrete(type)) ?? go.AddComponent(Concrete(type));
            if (component is Selectable && !(component is TMP_InputField || component is InputField || component is Slider || component is Scrollbar))
            {
                Child<TextMeshProUGUI>(go.transform, "Label");
            }
            Fill(component, go.transform, depth);
            return component;
        }

        #endregion
    }
}
