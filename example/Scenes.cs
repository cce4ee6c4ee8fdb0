// The scenes of the game as the example host builds them: what Unity's scene files hold
// (the objects, their components and the inspector's values; missing art is a blank placeholder).
using System;
using System.Linq;
using UnityEngine;

public static class Scenes {
    /// <summary>
    /// BuildGame creates one scene object per name, each with its own AudioSource, so scripts can
    /// find each sound by the object's name.
    /// </summary>
    public static readonly string[] SoundNames = { "クリック", "交戦", "勝利", "出兵", "市場拡大", "技術開発導入", "開墾" };

    public static void Register() {
        Engine.RegisterScene("title", () => {
            Add<GameLog>("GameLog");
            Add<TitleGUI>("TitleGUI");
        });
        Engine.RegisterScene("Landesherr", BuildGame);
        Engine.RegisterScene("save", () => Add<SaveGUI>("SaveGUI"));
        Engine.RegisterScene("load", () => Add<LoadGUI>("LoadGUI"));
        Engine.RegisterScene("ending", () => Add<EndingGUI>("EndingGUI"));
        Engine.RegisterScene("gameover", () => Add<GameOverGUI>("GameOverGUI"));
    }

    /// <summary>
    /// Objects are created in this order, and the engine runs Start, Update and OnGUI by creation
    /// order. That order also settles ties between GUI behaviours of equal depth.
    /// </summary>
    static void BuildGame() {
        Add<Camera>("Main Camera");
        Add<GameLog>("GameLog");
        Add<GUICloser>("GUICloser");
        Add<PositionChoiceManager>("PositionChoiceManager");
        foreach (var soundName in SoundNames) {
            Add<AudioSource>(soundName);
        }
        Add<Initialization>("Initialization");
        Add<YMGUI>("YMGUI");
        Add<ClanGUI>("ClanGUI");
        Add<ClanInformation>("ClanInformation");
        Add<MessageGUI>("MessageGUI");
        foreach (var position in Position.All) {
            var gameObject = new GameObject(position.GameObjectName);
            // The x coordinate is the position's Id: for example, Id 3 places the object at (3, 0,
            // 0).
            gameObject.transform.position = new Vector3(position.Id, 0, 0);
            // Castles get CastleGUI and other positions get CityGUI. The cast to Component gives
            // both branches of the conditional one type.
            Fill(position is Castle ? (Component)gameObject.AddComponent<CastleGUI>() : gameObject.AddComponent<CityGUI>());
            gameObject.AddComponent<SiegeGUI>();
            gameObject.AddComponent<FieldOperationGUI>();
            Fill(gameObject.AddComponent<PositionChoicer>());
            // The starting colour comes from the position's owning clan. PositionName.都市表示色変更
            // repaints it when a siege changes the owner.
            gameObject.AddComponent<Renderer>().material.color = position.DependentClan().GetClanColor();
        }
    }

    /// <summary>
    /// Creates a new object with that name, adds one component of type T and fills that component's
    /// placeholders.
    /// </summary>
    static T Add<T>(string name) where T : Component {
        return Fill(new GameObject(name).AddComponent<T>());
    }

    /// <summary>The public fields that the inspector fills (textures, skins, prefabs) get placeholders named after the field.</summary>
    static T Fill<T>(T component) where T : Component {
        // Only public fields whose type derives from UnityEngine.Object are filled, and only while
        // they are null, so values a component sets itself are kept. Resources.Load returns null
        // for Component and abstract field types, so those fields stay null.
        foreach (var field in component.GetType().GetFields().Where(field => typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))) {
            if (field.GetValue(component) == null) {
                field.SetValue(component, Resources.Load(field.Name, field.FieldType));
            }
        }
        return component;
    }
}
