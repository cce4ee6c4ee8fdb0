/// <summary>
/// 幅と高さ
/// </summary>
public class Size {
    public Size(float w, float h) {
        W = w;
        H = h;
    }

    public float W { get; set; }
    public float H { get; set; }

    /// <summary>
    /// Width and Height are read-only aliases, so setting W also changes Width.
    /// </summary>
    public float Width { get { return W; } }
    public float Height { get { return H; } }
}
