/*
 * Builds the scene in code: it makes the ApplicationController, one GameObject for each controller
 * type and one for each view, then sets the references an inspector would have set, and returns
 * the ApplicationController. The controllers are made before the views because build looks up the
 * ViewController, GameController and EffectsController with FindObjectsOfType right after. make
 * creates a GameObject and, unless the type asked for is GameObject itself, adds a component of
 * that type to it. fill walks a new object's public fields and gives each empty GameObject or
 * component reference a fresh object, recursing into single references. ForgetAllCredentials first
 * clears any PlayFab account still logged in from an earlier build.
 */
using System;
using System.Reflection;
using UnityEngine;
using BlendModes;
using PlayFab;

// The engine's part of the start: makes the scene's objects and fills what the inspector would fill.
public static class Scene
{
    public static ApplicationController build()
    {
        Engine.reset();
        PlayFabClientAPI.ForgetAllCredentials();

        ApplicationController application = new GameObject("Application").AddComponent<ApplicationController>();
        // Each controller gets its own GameObject named after its type, and fill then gives that
        // controller's empty reference fields their objects.
        Type[] controllers = { typeof(StateController), typeof(DataController), typeof(GameController), typeof(EntityController),
            typeof(EconomyController), typeof(IAPController), typeof(GameScreen), typeof(TransitionController), typeof(EffectsController), typeof(ViewController) };
        foreach (Type type in controllers)
            fill(make(type, type.Name));

        // the views, in ViewDefinition's order, hidden until opened
        Type[] views = { typeof(SplashScreen), typeof(SettingsScreen), typeof(GenericPopupChoice), typeof(FacebookLoginPopup),
            typeof(SolvavanAccountScreen), typeof(SolvavanAccountSignUpPopup), typeof(SolvavanBoyRecoveryPopup) };
        // Index 0 takes the first ViewController found, and build made exactly one just above.
        ViewController viewController = UnityEngine.Object.FindObjectsOfType<ViewController>()[0];
        // Each made component is cast to View, so every listed type has to derive from View or
        // this throws InvalidCastException; the array position then serves as the ViewDefinition
        // value in open and close.
        viewController.m_views = Array.ConvertAll(views, type => (View)make(type, type.Name));
        foreach (View view in viewController.m_views)
        {
            view.gameObject.SetActive(false);
            fill(view);
        }

        GameController game = UnityEngine.Object.FindObjectsOfType<GameController>()[0];
        // fill has already given currentRoom a new Room, because Room is a Component, but the link
        // to the entity controller made above is set here by hand.
        game.currentRoom.m_entityController = UnityEngine.Object.FindObjectsOfType<EntityController>()[0];

        EffectsController effects = UnityEngine.Object.FindObjectsOfType<EffectsController>()[0];
        // fill handles only GameObject and component references, so numbers and the extra
        // components on the objects it made are set here by hand.
        effects.screenShakeMultiplier = 1;
        effects.flashCanvas.gameObject.AddComponent<Canvas>();
        effects.blendImage.gameObject.AddComponent<BlendModeEffect>();
        effects.blendImageUnderlay.gameObject.AddComponent<BlendModeEffect>();
        return application;
    }

    /// <summary>
    /// AddComponent&lt;T&gt; is called through reflection because the type is known only at run
    /// time; each call makes exactly one new GameObject named p_name.
    /// </summary>
    static object make(Type p_type, string p_name)
    {
        GameObject gameObject = new GameObject(p_name);
        if (p_type == typeof(GameObject)) return gameObject;
        return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(p_type).Invoke(gameObject, null);
    }

    // gives every empty reference to an object, a component or two of them its own new object, as a scene's prefab would
    static void fill(object p_object)
    {
        // GetFields with no binding flags returns only public fields, so private fields are never
        // filled.
        foreach (FieldInfo field in p_object.GetType().GetFields())
        {
            // For an array field the element type decides, so a Button[] field is tested as
            // Button.
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // Skipped: fields already set, fields marked HideInInspector such as Controller's
            // links, fields of any Controller type, which ApplicationController or build link
            // instead, and any type that is neither GameObject nor a Component.
            if (field.GetValue(p_object) != null || field.IsDefined(typeof(HideInInspector)) || typeof(Controller).IsAssignableFrom(type)
                || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                continue;

            if (field.FieldType.IsArray)
            {
                // Arrays always get two elements, named after the field with 0 and 1 appended, so
                // a field m_items gets m_items0 and m_items1; these elements are not filled in
                // turn.
                Array items = Array.CreateInstance(type, 2);
                for (int i = 0; i < 2; i++) items.SetValue(make(type, field.Name + i), i);
                field.SetValue(p_object, items);
            }
            else
            {
                // A single reference is filled recursively, so a nested component's own empty
                // references get objects too.
                object value = make(type, field.Name);
                fill(value);
                field.SetValue(p_object, value);
            }
        }
    }
}
