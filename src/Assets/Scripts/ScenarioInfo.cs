/// <summary>
/// Holds the title shown for a scenario in the scenario list.
/// </summary>
public class ScenarioInfo {
    public string Title { get; set; }
}
