using UnityEngine;

/// <summary>Chapter 1's map: the way winds from the top left down to the right.</summary>
public class Map1Builder : MapBuilder
{
    public override string Name => "Map 1";

    protected override Vector3[] WayPoints => new[]
    {
        new Vector3(-4.5f, 0f, 9.5f), new Vector3(-4.5f, 0f, 8f), new Vector3(4.5f, 0f, 8f), new Vector3(4.5f, 0f, 5f),
        new Vector3(-4.5f, 0f, 5f), new Vector3(-4.5f, 0f, 2f), new Vector3(4.5f, 0f, 2f)
    };
}
