using UnityEngine;

/// <summary>
/// A material colour property: its shader name and the colour it held when read.
/// </summary>
public class MatProperty
{
    public MatProperty(string propertyName, Color color)
    {
        this.propertyName = propertyName;
        this.color = color;
    }

    public string propertyName { get; private set; }

    public Color color { get; private set; }
}
