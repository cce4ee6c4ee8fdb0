/*
 * Brings the game scene up. On Awake it restores every model class from a save datum when one
 * exists, then sets global state and removes the loading screen, and on Start it draws war
 * position markers over that data. InitializeModelDataFromLoad and InitializeModelDataFromStart
 * fill the model classes in one fixed order, and on any failure they log it, alert the player and
 * rethrow. Helpers also place the camera, write highway constructor lines and walk a route by
 * cost.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

public class Initialization : MonoBehaviour {

    void Awake()
    {
        StoreDatum loadDatum = SaveLoadUtils.GetLoadDatum();
        // Model data must be loaded before Global.Initialize, which looks up the player's clan
        // with Clan.Find.
        if (loadDatum != null) InitializeModelDataFromLoad(loadDatum);

        Global.Initialize(loadDatum);
        this.DestroyNowLoadingGUI();
    }

	void Start () 
    {
        // Start runs after every Awake, so markers are drawn over initialized data, and the prefab
        // is loaded before any mark is rendered.
        RenderWarPositionMarker();
	}

    private void InitializeCameraPosition(StoreDatum datum)
    {
        if (datum != null)
        {
            Camera camera = Camera.mainCamera;
            // Translate moves the camera by the saved values relative to its current place in
            // world space, not to an absolute position.
            camera.transform.Translate(new Vector3(datum.CameraPositionX, datum.CameraPositionY, datum.CameraPositionZ), Space.World);
        }
    }

    private static void RenderWarPositionMarker()
    {
        WarPositionMarker.LoadPrefabForMark();
        WarPositionMarker.RenderMarks();
    }

    public static void InitializeModelDataFromLoad(StoreDatum datum)
    {
        // Both initializers use the same order: technology and specialty, then persons, clans and
        // positions, then trade zones, highways, armies, units and the records that refer to them.
        try
        {
            Technology.InitializeFromLoad(datum);
            Specialty.InitializeFromLoad(datum);
            Person.InitializeFromLoad(datum);
            Clan.InitializeFromLoad(datum);
            Position.InitializeFromLoad(datum);
            TradeZone.InitializeFromLoad(datum);
            Highway.InitializeFromLoad(datum);
            Army.InitializeFromLoad(datum);
            Unit.InitializeFromLoad(datum);
            Siege.InitializeFromLoad(datum);
            FieldOperation.InitializeFromLoad(datum);
            Message.InitializeFromLoad(datum);
            History.InitializeFromLoad(datum);
            TechnologyDevelopment.InitializeFromLoad(datum);
            TechnologyImportation.InitializeFromLoad(datum);
        }
        catch (Exception e)
        {
            // The error is logged and shown to the player, then rethrown so the caller still sees
            // the failure.
            GameLog.ErrorException(e);
            AlertWindow.GetBuilder().SetMessage("データの初期化に失敗しました。").BuildAndRender();
            throw;
        }
    }

    public static void InitializeModelDataFromStart(int scenarioNumber)
    {
        try
        {
            Technology.InitializeFromStart(scenarioNumber);
            Specialty.InitializeFromStart(scenarioNumber);
            Person.InitializeFromStart(scenarioNumber);
            Clan.InitializeFromStart(scenarioNumber);
            Position.InitializeFromStart(scenarioNumber);
            // From TradeZone on, only Highway is given the scenario number.
            TradeZone.InitializeFromStart();
            Highway.InitializeFromStart(scenarioNumber);
            Army.InitializeFromStart();
            Unit.InitializeFromStart();
            Siege.InitializeFromStart();
            FieldOperation.InitializeFromStart();
            Message.InitializeFromStart();
            History.InitializeFromStart();
            TechnologyDevelopment.InitializeFromStart();
            TechnologyImportation.InitializeFromStart();
        }
        catch (Exception e)
        {
            GameLog.ErrorException(e);
            AlertWindow.GetBuilder().SetMessage("データの初期化に失敗しました。").BuildAndRender();
            throw;
        }
    }
    
    private void DestroyNowLoadingGUI()
    {
        // Find returns null when no object has this name, for example in a scene without a loading
        // screen, and then nothing is destroyed.
        GameObject nowLoadingGUIObject = GameObject.Find("NowLoadingGUI");
        if (nowLoadingGUIObject != null) GameObject.Destroy(nowLoadingGUIObject);
    }

    private void CreateHighway()
    {
        // The file is overwritten (append is false) and written as UTF-8, and each line is the
        // constructor text of one highway between the two named positions.
        using (StreamWriter sw = new StreamWriter("コマンド.txt", false, Encoding.UTF8))
        {
            sw.WriteLine(Highway.CreateHighway("Castle_グネッテンバッハ", "City_アルヘイム").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("Castle_グネッテンバッハ", "City_メンスブルク").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_メンスブルク", "City_アルヘイム").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_アルヘイム", "City_ドルハ").ToConstructorString());

            sw.WriteLine(Highway.CreateHighway("Castle_アームタール", "City_ドルハ").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("Castle_ホッヒェン", "City_ムールーム").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ドルハ", "City_ミュルヘルベルク").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ムールーム", "City_ミュルヘルベルク").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ミュルヘルベルク", "Castle_ニーマン").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ミュルヘルベルク", "Castle_ニルケバッハ").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ミュルヘルベルク", "City_ミール").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ムールーム", "City_ウェッティン").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ウェッティン", "Castle_リーヴァー").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("Castle_ニルケバッハ", "Castle_リーヴァー").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ミール", "Castle_デーゼムバッハ").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ミール", "Castle_ニーマン").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ミュルヘルベルク", "City_ヴィッター").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ウェッティン", "City_カーム").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("Castle_デーゼムバッハ", "City_ヴィッター").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("Castle_デーゼムバッハ", "Castle_グルムカ").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_カーム", "City_ヴィッター").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_ヴィッター", "Castle_レム").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("Castle_グルムカ", "Castle_レム").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_カーム", "Castle_ビュールヒェン").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_カーム", "City_フーリア").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("Castle_レム", "City_ギムンベルク").ToConstructorString());
            sw.WriteLine(Highway.CreateHighway("City_カーム", "Castle_リーヴァー").ToConstructorString());

        }
    }

    private void TraceShortestRoot(Position start, Position goal)
    {
        // Positions with Cost -1 are dropped, the rest are sorted by ascending Cost, and the
        // cheapest is taken; the walk recurses until that neighbour's name matches the goal. The
        // int cast truncates the difference, so costs 2.4 and 2.0 compare as equal. First throws
        // when no neighbour is left.
        List<Position> positions = start.NeighboringPositions().FindAll(position => position.Cost != -1);
        positions.Sort((position1, position2) => (int)(position1.Cost - position2.Cost));
        Position nextPosition = positions.First();

        if (nextPosition.Name == goal.Name) return;

        TraceShortestRoot(nextPosition, goal);
    }

}
