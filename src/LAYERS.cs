/// <summary>
/// Layer numbers the triggers compare with; MOTORCYCLE is the car body's layer.
/// </summary>
public enum LAYERS
{
    MOTORCYCLE = 9,
    BRIDGETRIGGER = 10
}
