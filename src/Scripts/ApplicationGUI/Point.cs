/// <summary>
/// 座標
/// </summary>
public class Point {
    /// <summary>
    /// A GUI position, used as the origin of layouts.
    /// </summary>
    public Point(float x, float y) {
        X = x;
        Y = y;
    }

    public float X { get; set; }
    public float Y { get; set; }
}
