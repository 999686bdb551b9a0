using UnityEngine;

/// <summary>Chapter 2's map: the way winds from the top right down to the left.</summary>
public class Map2Builder : MapBuilder
{
    public override string Name => "Map 2";

    protected override Vector3[] WayPoints => new[]
    {
        new Vector3(4.5f, 0f, 9.5f), new Vector3(4.5f, 0f, 8f), new Vector3(-4.5f, 0f, 8f), new Vector3(-4.5f, 0f, 5f),
        new Vector3(4.5f, 0f, 5f), new Vector3(4.5f, 0f, 2f), new Vector3(-4.5f, 0f, 2f)
    };
}
